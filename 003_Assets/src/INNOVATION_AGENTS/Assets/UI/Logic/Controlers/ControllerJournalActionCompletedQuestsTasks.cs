/*
 * Shows the completed root tasks of the quest chosen on the completed-quests screen. On enable it
 * reads UIMenuManager.SelectedQuest, sets the title from the quest and rebuilds the content panel
 * with one bullet per root task the journal marks completed. The back button is kept as the last
 * child. Without a selection it logs and leaves the panel as it was.
 */
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Quests;
using SydaNex.Util;
using SydaNex.Funfact;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerJournalActionCompletedQuestsTasks : MonoBehaviour
    {
        [SerializeField]
        private GameObject _bulletPrefab;

        [SerializeField]
        private TextMeshProUGUI _title;

        [SerializeField]
        private GameObject _contentPanel;

        [SerializeField]
        private GameObject _backButton;
        private MenuScreen _menuScreen;

        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
        }

        private void OnEnable()
        {
            if (_contentPanel == null || _bulletPrefab == null || _title == null)
            {
                Printer.Error("Initialize green secret controller!");
                return;
            }

            var questSelection = Singleton<UIMenuManager>.Instance.SelectedQuest;

            if (questSelection == null)
            {
                Printer.Info("No selected quest, should not happen!");
                return;
            }

            _title.text = questSelection.quest.GetTitle(Args.EMPTY);

            PresentTasks(questSelection);
        }

        private void PresentTasks(UIMenuManager.QuestSelection questSelection)
        {
            _contentPanel.RemoveAllChildrenExcept(_backButton);

            Quest quest = questSelection.quest;
            Journal journal = questSelection.journal;

            // Only root task IDs are checked, so completed subtasks are not listed on their own.
            // The query is evaluated lazily, during the foreach below.
            IEnumerable<GameCreator.Runtime.Quests.Task> rootTasks = quest.Tasks.RootIds
                .Where(id => journal.IsTaskCompleted(quest, id))
                .Select(id => quest.GetTask(id));

            HashSet<string> existingTopics = new HashSet<string>();

            foreach (var task in rootTasks)
            {
                SpawnTask(task);
            }

            _backButton.SetAsLastChild();
        }

        private void SpawnTask(GameCreator.Runtime.Quests.Task task)
        {
            string name = task.GetName(Args.EMPTY);
            string description = task.GetDescription(Args.EMPTY);

            // Instantiating under the content panel appends the bullet after existing children;
            // PresentTasks moves the back button last afterwards.
            GameObject go = Instantiate(_bulletPrefab, _contentPanel.transform);
            InitializeComponent(go, name, description);
        }


        /// <summary>
        /// When the prefab lacks a MenuButton, this logs an error and the instance stays in the
        /// panel without text.
        /// </summary>
        private void InitializeComponent(GameObject go, string topic, string tooltip)
        {
            MenuButton button = go.GetComponent<MenuButton>();
            if (button == null)
            {
                Printer.Error("prefab does not have menu button!!!");
                return;
            }

            button.Initialize(topic, tooltip, null);
        }

        private void Update()
        {

        }
    }
}
