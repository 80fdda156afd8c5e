/*
 * Wires the profile action screen. Play loads the GameDescriptor's main scene through the loading
 * screen, and Rename and Delete open their MenuScreen screens. On each enable, the screen shows
 * the name of the profile stored in GameManager's LastCeprkanPlayer.
 */
using SydaNex.Managers;
using SydaNex.Save;
using TordeLix.ScriptableObjects;
using UnityEngine;
using UnityEngine.UI;
using GameCreator.Runtime.Common;
using TMPro;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerSelectProfileAction : MonoBehaviour
    {
        private MenuScreen _menuScreen;



        [SerializeField] private GameObject _buttonPrefab;
        [SerializeField] private TextMeshProUGUI _textPlayerName;

        [SerializeField] private Button _buttonPlay;
        [SerializeField] private Button _buttonRename;
        [SerializeField] private Button _buttonDelete;


        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();

            // Listeners are added once in Awake rather than in OnEnable, so re-enabling the screen
            // does not stack duplicate handlers.
            _buttonPlay?.onClick.AddListener(() => 
            {
                GameDescriptor gameDescriptor = GameManager.Instance.GameDescriptor;
                // With no GameDescriptor there is no scene to load, so the click does nothing.
                if(gameDescriptor == null)
                {
                    return;
                }
                SceneTransitionManager.LoadSceneWithLoadingScreen(gameDescriptor, gameDescriptor.UIDescriptor.MainScene);
            });
            _buttonRename?.onClick.AddListener(() => 
            {
                _menuScreen?.OpenOtherScreen(MenuScreen.MenuType.RenameProfile);
            });
            _buttonDelete?.onClick.AddListener(() => 
            {
                _menuScreen?.OpenOtherScreen(MenuScreen.MenuType.DeleteConfirm);
            });
        }

        private void Start()
        {
        }

        private void OnEnable()
        {
            if(_textPlayerName == null)
            {
                Printer.Warning("Text player label or profile manager not setup, exiting");
                return;
            }

            // Requires a player to be stored beforehand, either by a list click or by
            // CreatePlayer; only the label is null-checked.
            _textPlayerName.text = GameManager.Instance.GlobalData.LastCeprkanPlayer.Name;
        }

        private void Update()
        {

        }
    }
}
