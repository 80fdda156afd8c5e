/*
 * Shows the name of the world selected in UIMenuManager and offers two actions. Start loads that
 * world's scene with a loading screen. Journal opens the JournalActions menu screen.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using TordeLix.ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerSelectLevelAction : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _title;
        [SerializeField]
        private Button _buttonStart;
        [SerializeField]
        private Button _buttonJournal;

        private MenuScreen _menuScreen;

        void Start()
        {
            _menuScreen = GetComponent<MenuScreen>();
            _buttonStart?.onClick.AddListener(() => LoadLevel());
            // The listeners are added once in Start, while the title is refreshed on every
            // OnEnable.
            _buttonJournal?.onClick.AddListener(() => { _menuScreen.OpenOtherScreen(MenuScreen.MenuType.JournalActions, true); });
        }

        private void OnEnable()
        {
            // If nothing is selected, the title keeps its previous text.
            if(Singleton<UIMenuManager>.Instance.SelectedWorldDescriptor != null)
            {
                _title.text = Singleton<UIMenuManager>.Instance.SelectedWorldDescriptor.Name;
            }
        }

        private void LoadLevel()
        {
            UIMenuManager uiMenuManager = Singleton<UIMenuManager>.Instance;
            GameDescriptor gameDescriptor = uiMenuManager.GameDescriptor;
            // There is no null check on SelectedWorldDescriptor, so a world must be selected
            // before Start is clicked.
            string scenePath = uiMenuManager.SelectedWorldDescriptor.ScenePath;
            SceneTransitionManager.LoadSceneWithLoadingScreen(gameDescriptor, scenePath);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
