/*
 * Rebuilds a list of profile buttons each time the component is enabled, one for each
 * PlayerDescriptor held by ProfileManager, placed before the panel's last child. The first button
 * becomes the MenuScreen's initial navigation element and is force-selected. Clicking a button
 * stores its descriptor as GameManager's LastCeprkanPlayer and opens the ProfileActions screen.
 * PrepareProgressText is static and needs no instance.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using SydaNex.Save;
using TordeLix.Extensions;
using TordeLix.ScriptableObjects;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerSelectProfile : MonoBehaviour
    {
        private MenuScreen _menuScreen;


        [SerializeField] private GameObject _buttonPrefab;
        [SerializeField] private GameObject _contentPanel;


        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
        }

        private void Start()
        {
            if(_contentPanel == null)
            {
                Printer.Warning("No content panel. Please fix");
                return;
            }
        }

        private void OnEnable()
        {        
            if(_contentPanel== null)
            {
                Printer.Warning("Content panel not setup, exiting");
                return;
            }

            // Destroy all players but not CreatePlayer button
            if (_contentPanel.transform.childCount > 1)
            {
                for (int i = 0; i < _contentPanel.transform.childCount - 1; i++)
                {
                    Object.Destroy(_contentPanel.transform.GetChild(i).gameObject);
                }
            }


            var playerDescriptors = ProfileManager.Instance.PlayerDescriptors;
            if (playerDescriptors == null)
            {
                Printer.Warning("NO PLAYER DESCRIPTORS, PROBLEM!");
                return;
            }

            GameObject firstProfileButton = null;

            Printer.Info("NO of player descriptors: " + playerDescriptors.Count);
            for(int i = 0; i < playerDescriptors.Count; i++)
            {
                var player = playerDescriptors[i];
                Printer.Info("Descriptor: " + player);

                GameObject newObject = Instantiate(_buttonPrefab);
                MenuButton newButton = newObject.GetOrAddComponent<MenuButton>();
                newButton.transform.SetParent(_contentPanel.transform, false);
                // On a panel holding only the kept child, two descriptors end up ordered as
                // profile 0, profile 1, then that child.
                newButton.transform.SetSiblingIndex(i);


                // Only the first iteration enters here, because firstProfileButton is assigned
                // inside.
                if(firstProfileButton == null)
                {
                    firstProfileButton = newObject;
                    _menuScreen.RuntimeInitialNavigationElement = newButton;
                    newButton.ForceSelect();
                }            

                string progressText = PrepareProgressText(player);

                newButton.Initialize(player.Name, progressText);

                // The lambda captures this iteration's player, which is declared inside the loop,
                // so each button keeps its own descriptor.
                if (newButton.TryGetComponent<Button>(out var btn))
                {
                    btn.navigation = new Navigation() { mode = Navigation.Mode.Vertical };
                    btn.onClick.AddListener(() =>
                    {
                        GameManager.Instance.GlobalData.LastCeprkanPlayer = player;
                        _menuScreen.OpenOtherScreen(MenuScreen.MenuType.ProfileActions);
                    });
                }
             }

            if (firstProfileButton == null)
            {
                _menuScreen.RuntimeInitialNavigationElement = null;
                _menuScreen.RuntimeInitialNavigationElement?.ForceSelect();

            }

        }

        /// <summary>
        /// Treats the stored progress as a fraction, scales it to a rounded percent and prefers
        /// story over quiz: a story value of 0.456 gives "&lt;TextProgress&gt;: 46%". Quiz progress
        /// shows only when story progress rounds to 0.
        /// </summary>
        public static string PrepareProgressText(PlayerDescriptor player)
        {
            double storyProgress = System.Math.Round(player.StatisticsData.StoryProgress * 100, 0);
            double quizProgress = System.Math.Round(player.StatisticsData.QuizProgress * 100, 0);


            var uiDescriptor = GameManager.Instance.GameDescriptor?.UIDescriptor;
            var progress = storyProgress > 0 ? storyProgress : quizProgress;

            // Without a UIDescriptor the label degrades to text such as ": 46%".
            var progressText = uiDescriptor == null ? "" : uiDescriptor.TextProgress;
            var storyText = uiDescriptor == null ? "" : uiDescriptor.TextStory;
            var quizText = uiDescriptor == null ? "" : uiDescriptor.TextQuiz;

            return $"{progressText}: {progress}%";

        }

        private void Update()
        {
        }
    }
}
