/*
 * Serializable task records that extend the quest library's Task with a numeric id, an original
 * id, a task type and an owning Quest. PropTask adds a prefab name and a health value, and
 * TalkTask adds a dialogue id and title and always uses TaskType.Talk. Every field is a
 * Unity-serialized private field exposed through a read-only property, except Id, which can be
 * reassigned after construction.
 */
using GameCreator.Runtime.Quests;
using System;
using UnityEngine;
using SydaNex.Util;
using TordeLix.Tasks;


namespace SydaNex.Tasks
{
    [Serializable]
    public class BaseTask : Task, IdProvider
    {
        [SerializeField] private long m_Id;

        /// <summary>
        /// Kept apart from m_Id because Id has a public setter, while this value is set only by the
        /// constructor.
        /// </summary>
        [SerializeField] private long m_IdOriginal;

        [SerializeField] private TaskType m_taskType;

        [SerializeField] private Quest m_Quest;

        public Quest Quest => m_Quest;

        public long Id { get { return m_Id; } set { m_Id = value; } }
        public long IdOriginal => m_IdOriginal;
        public TaskType TaskType => m_taskType;

        public BaseTask(long id, long originalId, TaskType taskType, Quest quest)
        {
            m_Id = id;
            m_taskType = taskType;
            m_IdOriginal = originalId;
            this.m_Quest = quest;
        }

        /// <summary>
        /// Yields text such as "Talk - 12 - (no name)" when GetName returns null or its translation
        /// is null or empty.
        /// </summary>
        public override string ToString()
        {
            string name = this.GetName()?.GetTranslationValue();
            return $"{m_taskType} - {Id} - " + (!string.IsNullOrEmpty(name) ? name : "(no name)");
        }

    }

    [Serializable]
    public class PropTask : BaseTask
    {
        [SerializeField]
        private string _prefabName;

        [SerializeField]
        private long _health;

        public string PrefabName => _prefabName;
        public long Health => _health;

        public PropTask(long id, long idOriginal, TaskType type, string prefabName, long health, Quest quest)
            : base(id, idOriginal, type, quest)
        {
            _prefabName = prefabName;
            _health = health;
        }
    }

    [Serializable]
    public class TalkTask : BaseTask
    {
        [SerializeField]
        private long dialogueID;

        [SerializeField]
        private string _dialogueTitle;

        public long DialogueID => dialogueID;
        public string DialogueTitle => _dialogueTitle;

        /// <summary>
        /// Takes no type parameter and passes TaskType.Talk to the base constructor.
        /// </summary>
        public TalkTask(long id, long idOriginal, long idDialogue, string dialogueTitle, Quest quest)
            : base(id, idOriginal, TaskType.Talk, quest)
        {
            dialogueID = idDialogue;
            _dialogueTitle = dialogueTitle;
        }
    }
}
