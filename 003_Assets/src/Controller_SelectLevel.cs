/*
 * Rebuilds a button for each published world from GameManager's GameDescriptor each time the
 * screen is enabled. The last child of the content panel is kept as a fixed element, and new
 * buttons are inserted before it by sibling index. Clicking a button stores its world as
 * UIMenuManager.SelectedWorldDescriptor and loads that world's scene through
 * SceneTransitionManager, using UIMenuManager's GameDescriptor. The first button becomes the
 * MenuScreen's initial navigation element and is selected.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using TordeLix.Extensions;
using TordeLix.ScriptableObjects;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerSelectLevel : MonoBehaviour
    {
        private MenuScreen _menuScreen;
        [SerializeField]
        private GameObject _buttonPrefab;
        [SerializeField]
        private GameObject _contentPanel;

        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
        }
        /// <summary>
        /// Only warns when the panel is missing. OnEnable repeats the check and returns early in
        /// that case.
        /// </summary>
        void Start()
        {
            if (_contentPanel == null)
            {
                Printer.Warning("No content panel. Please fix");
                return;
            }
        }

        private void OnEnable()
        {
            if (_contentPanel == null)
            {
                Printer.Warning("Content panel not setup, exiting");
                return;
            }

            // Remove childs except the last one
            if (_contentPanel.transform.childCount > 1)
            {
                // Destroy takes effect at the end of the frame, so childCount does not shrink
                // during the loop and the indices stay valid. With 4 children, indices 0 to 2 are
                // destroyed and child 3 stays.
                for (int i = 0; i < _contentPanel.transform.childCount - 1; i++)
                {
                    Destroy(_contentPanel.transform.GetChild(i).gameObject);
                }
            }

            GameObject firstChild = null;
            GameDescriptor gameDescriptor = Singleton<GameManager>.Instance.GameDescriptor;
            // With no descriptor the method returns after clearing, leaving only the kept last
            // child.
            if (gameDescriptor == null)
            {
                return;
            }
            var worldDescriptors = gameDescriptor
                .WorldDescriptors
                .Where(w => w.Published)
                .ToArray();
            for (int i = 0; i < worldDescriptors.Length; i++)
            {
                WorldDescriptor world = worldDescriptors[i];
                var buttonObject = Instantiate(_buttonPrefab);
                MenuButton buttonMB = buttonObject.GetOrAddComponent<MenuButton>();
                // SetParent with false keeps the prefab's local layout values. SetSiblingIndex(i)
                // places the button ahead of the old children still waiting to be destroyed and
                // ahead of the kept last child.
                buttonMB.transform.SetParent(_contentPanel.transform, false);
                buttonMB.transform.SetSiblingIndex(i);

                // Only the first published world's button becomes the initial selection.
                if (firstChild == null)
                {
                    firstChild = buttonObject;
                    _menuScreen.RuntimeInitialNavigationElement = buttonMB;
                    buttonMB.ForceSelect();
                }

                buttonMB.Initialize(world.Name, world.Description, world.DescriptionLocalized);

                if(buttonMB.TryGetComponent<Button>(out var button))
                {
                    // Automatic vertical navigation lets the layout order decide up and down
                    // neighbours.
                    button.navigation = new Navigation() { mode = Navigation.Mode.Vertical };
                    button.onClick.AddListener(() =>
                    {
                        // world is declared inside the loop, so each listener captures its own
                        // world.
                        Singleton<UIMenuManager>.Instance.SelectedWorldDescriptor = world;
                        UIMenuManager uiMenuManager = Singleton<UIMenuManager>.Instance;
                        GameDescriptor gameDescriptor = uiMenuManager.GameDescriptor;
                        string scenePath = uiMenuManager.SelectedWorldDescriptor.ScenePath;
                        SceneTransitionManager.LoadSceneWithLoadingScreen(gameDescriptor, scenePath);
                    });
                }
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
