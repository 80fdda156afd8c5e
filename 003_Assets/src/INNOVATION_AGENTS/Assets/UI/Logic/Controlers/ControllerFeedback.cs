/*
 * Builds a feedback list from elements delivered by the network service and opens feedback URLs
 * with the player's ID put into them. On enable it subscribes to the service's received-elements
 * event, clears old buttons and asks for a refresh. The handler then rebuilds the list, keeping
 * only elements in the player's language or marked "*". A fixed feedback button opens a form URL
 * the same way, and clicking a list entry also raises EventFeedbackClicked.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using SydaNex.Networking;
using SydaNex.Settings;
using TordeLix.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerFeedback : MonoBehaviour
    {

        private MenuScreen _menuScreen;

        [SerializeField]
        GameObject _buttonPrefab;

        [SerializeField]
        Button _buttonFeedback;

        [SerializeField]
        GameObject _contentPanel;

        /// <summary>
        /// Static, so subscribers hear clicks from every instance; it is raised with the clicked
        /// element just before its URL is opened.
        /// </summary>
        public static event Action<NetworkServiceDRALETO.FeedbackElement> EventFeedbackClicked;

        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
        }

        private void Start()
        {

            if (_contentPanel == null)
            {
                Printer.Warning("No content panel. Please fix");
                return;
            }

            _buttonFeedback?.onClick.AddListener(() =>
            {
                // The placeholder text in the URL is replaced by the last player's ID, escaped
                // with Uri.EscapeDataString so characters such as spaces or '&' keep the query
                // intact. With no player, the placeholder becomes an empty string.
                string key = "GREEN_SIESTA_GAME_ID";

                string link = "https://feedback.example/forms/game-feedback?usp=pp_url&entry.0=GREEN_SIESTA_GAME_ID";

                var player = Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer;
                string playerId = player == null ? "" : player.ID;

                playerId = Uri.EscapeDataString(playerId);

                link = link.Replace(key, playerId);

                Printer.Info("Opening feedback form " + link);

                Application.OpenURL(link);
            });

        }

        private void OnEnable()
        {
            Singleton<NetworkServiceDRALETO>.Instance.EventFeedbackElementsReceived += OnFeedbackElementsReceived;

            if (_contentPanel == null)
            {
                Printer.Warning("Content panel not setup, exiting");
                return;
            }

            Clean();

            Singleton<NetworkServiceDRALETO>.Instance.RefreshFeedback();
        }

        /// <summary>
        /// Destroys every child of the content panel except the last two. Destroy takes effect at
        /// the end of the frame, so childCount stays the same during the loop. With 5 children,
        /// indices 0 to 2 are destroyed and 3 and 4 remain.
        /// </summary>
        private void Clean()
        {
            if (_contentPanel.transform.childCount > 2)
            {
                for (int i = 0; i < _contentPanel.transform.childCount - 2; i++)
                {
                    Destroy(_contentPanel.transform.GetChild(i).gameObject);
                }
            }
        }

        private void OnDisable()
        {
            Singleton<NetworkServiceDRALETO>.Instance.EventFeedbackElementsReceived -= OnFeedbackElementsReceived;
        }


        private void OnFeedbackElementsReceived(NetworkServiceDRALETO.FeedbackElement[] elements)
        {
            Clean();

            GameObject gameObjectToSelect = null;
            int index = 0;

            foreach (var element in elements)
            {
                if (ShouldSkipFeedbackElement(element))
                {
                    continue;
                }


                GameObject go = Instantiate(_buttonPrefab);

                MenuButton button = go.GetOrAddComponent<MenuButton>();
                button.transform.SetParent(_contentPanel.transform, false);
                // Each accepted element's button goes in at the next index from the top, so the
                // buttons keep the order of the element array and sit before the children Clean
                // keeps.
                button.transform.SetSiblingIndex(index++);

                // The first accepted button becomes the screen's initial navigation target and is
                // selected at once; later buttons are left unselected.
                if (gameObjectToSelect == null)
                {
                    gameObjectToSelect = go;
                    _menuScreen.RuntimeInitialNavigationElement = button;
                    button.ForceSelect();
                }

                button.Initialize(element.name, element.description, null);
                if (button.TryGetComponent<Button>(out var buttonComponent))
                {
                    buttonComponent.navigation = new Navigation { mode = Navigation.Mode.Vertical };

                    buttonComponent.onClick.AddListener(() =>
                    {
                        string key = "GREEN_SIESTA_GAME_ID";

                        var url = element.url;

                        var player = Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer;
                        string playerId = player == null ? "" : player.ID;

                        playerId = Uri.EscapeDataString(playerId);

                        url = url.Replace(key, playerId);

                        Printer.Info("Opening feedback " + url);

                        EventFeedbackClicked?.Invoke(element);
                        Application.OpenURL(url);
                    });
                }
            }
        }

        private bool ShouldSkipFeedbackElement(NetworkServiceDRALETO.FeedbackElement element)
        {
            var player = Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer;
            var language = player == null ? SettingsManager.GetCurrentLanguageCode(SettingsManager.Level.Global) : player.SettingsData.Language;
            var elementLanguage = element.language;

            // "*" means the element is shown in every language. Otherwise its code must equal the
            // player's language, or the global setting when there is no player.
            if (elementLanguage.Equals("*"))
            {
                return false;
            }

            return !elementLanguage.Equals(language);
        }

        private void Update()
        {

        }
    }
}
