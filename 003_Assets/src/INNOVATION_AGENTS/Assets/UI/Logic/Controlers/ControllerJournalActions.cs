/*
 * Routes the journal menu's three buttons to the statistics, green secrets and completed quests
 * screens through MenuScreen.OpenOtherScreen. The listeners are registered once in Start, and an
 * unassigned button gets no listener.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerJournalActions : MonoBehaviour
    {
        [SerializeField]
        private Button _buttonStatistics;

        [SerializeField]
        private Button _buttonGreenSecrets;

        [SerializeField]
        private Button _buttonCompletedTasks;

        private MenuScreen _menuScreen;

        private void Start()
        {
            // The MenuScreen is fetched before the listeners are added because they use it when
            // clicked; RequireComponent makes sure it is present.
            _menuScreen = GetComponent<MenuScreen>();

            _buttonStatistics?.onClick.AddListener(() =>
            {
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.JournalActionStatistics,true);
            });

            _buttonGreenSecrets?.onClick.AddListener(() =>
            {
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.JournalActionGreenSecrets, true);
            });

            _buttonCompletedTasks?.onClick.AddListener(() =>
            {
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.JournalActionCompletedQuests, true);
            });
        }

        private void OnEnable()
        {

        }

        private void Update()
        {

        }
    }
}
