/*
 * Lists the player's completed quests grouped under their world's topic, and opens the task view
 * for a clicked quest. On enable it collects journals: at most one, pairing the WorldManager found
 * in the scene with the player's Journal. It then rebuilds the content panel with worlds sorted by
 * Seq, a topic header per world that has completed quests, and one button per completed quest.
 * Clicking a quest stores the journal and quest in UIMenuManager.SelectedQuest and opens the tasks
 * screen, which reads that selection.
 */
using Castle.Core.Internal;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Quests;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Managers;
using SydaNex.Networking;
using SydaNex.Util;
using TordeLix.Extensions;
using TordeLix.ScriptableObjects;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerJournalActionCompletedQuests : MonoBehaviour
    {
        [SerializeField]
        private GameObject _buttonPrefab;

        [SerializeField]
        private GameObject _topicSectionPrefab;

        [SerializeField]
        private GameObject _contentPanel;
        [SerializeField]
        private GameObject _backButton;

        private const string HOLDER = "HOLDER";
        private MenuScreen _menuScreen;

        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
        }

        private async void OnEnable()
        {
            if (_contentPanel == null || _buttonPrefab == null || _topicSectionPrefab == null || _backButton == null)
            {
                Printer.Error("Initialize green secret controller!");
                return;
            }



            var journals = ObtainJournals();
            PresentJournals(journals);
        }

        private void PresentJournals(Dictionary<WorldDescriptor, Journal> journals)
        {
            // Clearing everything but the back button and then moving it last keeps the back
            // button below the rebuilt entries each time the screen is enabled.
            _contentPanel.RemoveAllChildrenExcept(_backButton);

            WorldDescriptor[] sortedWorldDescriptors = journals
                .Select(pair => pair.Key)
                .OrderBy(d => d.Seq)
                .ToArray();

            HashSet<string> existingTopics = new HashSet<string>();

            foreach (var wd in sortedWorldDescriptors)
            {
                Journal journal = journals[wd];
                string topic = wd.Topic;

                // A world whose journal has no completed quests gets neither a header nor buttons.
                if (JournalShouldBeShown(journal))
                {
                    if (!existingTopics.Contains(topic))
                    {
                        SpawnTopic(topic, wd.TopicLocalized);
                    }

                    SpawnQuests(journal);
                }
            }

            _backButton.SetAsLastChild();
        }

        private bool JournalShouldBeShown(Journal journal)
        {
            return !ObtainCompletedQuests(journal).IsNullOrEmpty();
        }

        private void SpawnQuests(Journal journal)
        {
            foreach (var quest in ObtainCompletedQuests(journal))
            {
                GameObject go = Instantiate(_buttonPrefab, _contentPanel.transform);
                InitializeComponent(go, quest.GetTitle(Args.EMPTY), quest.GetDescription(Args.EMPTY), null);

                go.GetOrAddComponent<Button>().onClick.AddListener(() =>
                {
                    // The selection is stored before the other screen opens, because the tasks
                    // controller reads SelectedQuest when it is enabled.
                    Singleton<UIMenuManager>.Instance.SelectedQuest = new UIMenuManager.QuestSelection(journal, quest);
                    _menuScreen.OpenOtherScreen(MenuScreen.MenuType.JournalActionCompletedQuestsTasks, true);
                });
            }
        }

        /// <summary>
        /// Maps each task entry in the journal to its quest through the repository's task lookup
        /// and keeps the quests the journal marks completed. Collecting them into a set means a
        /// quest with several task entries appears only once.
        /// </summary>
        private HashSet<Quest> ObtainCompletedQuests(Journal journal)
        {
            QuestsList quests = GameCreator.Runtime.Common.Settings.From<QuestsRepository>().Quests;

            return journal.TaskEntries
                .Select(te => te.Key.TaskId)
                .Select(taskId => quests.GetFromTaskId(taskId))
                .Where(q => journal.IsQuestCompleted(q))
                .ToHashSet();
        }

        /// <summary>
        /// Calls action with each quest and task ID whose task the journal marks completed,
        /// skipping entries whose task ID maps to no quest.
        /// </summary>
        private void IterateCompletedTasks(Journal journal, System.Action<Quest, int> action)
        {
            QuestsList quests = GameCreator.Runtime.Common.Settings.From<QuestsRepository>().Quests;
            foreach (var taskEntry in journal.TaskEntries)
            {
                var quest = quests.GetFromTaskId(taskEntry.Key.TaskId);
                if (quest == null)
                {
                    continue;
                }

                if (journal.IsTaskCompleted(quest, taskEntry.Key.TaskId))
                {
                    action?.Invoke(quest, taskEntry.Key.TaskId);
                }
            }
        }

        private void SpawnTopic(string topic, UnityEngine.Localization.LocalizedString narration)
        {
            GameObject go = Instantiate(_topicSectionPrefab, _contentPanel.transform);
            InitializeComponent(go, topic, "", narration);
        }

        private void InitializeComponent(GameObject go, string topic, string tooltip, UnityEngine.Localization.LocalizedString narration)
        {
            MenuButton button = go.GetComponent<MenuButton>();
            if (button == null)
            {
                Printer.Error("prefab does not have menu button!!!");
                return;
            }

            button.Initialize(topic, tooltip, narration);
        }

        /// <summary>
        /// Returns an empty dictionary when no WorldManager is in the scene, so only the back
        /// button is shown.
        /// </summary>
        private Dictionary<WorldDescriptor, Journal> ObtainJournals()
        {
            Dictionary<WorldDescriptor, Journal> ret = new Dictionary<WorldDescriptor, Journal>();

            WorldManager worldManager = GameObject.FindAnyObjectByType<WorldManager>();
            if (worldManager != null)
            {
                ret.Add(worldManager.WorldDescriptor, ShortcutPlayer.Get<Journal>());
            }

            return ret;
        }

        private void Update()
        {

        }
    }
}
