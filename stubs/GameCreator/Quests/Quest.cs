// Stand-in for GameCreator's Quest assets: title, description and a tree of tasks by id (the project's BaseTask/TalkTask/PropTask among them).
using System;
using System.Collections.Generic;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.Quests
{
    public enum State
    {
        Inactive,
        Active,
        Completed,
        Abandoned,
        Failed
    }

    // A task of a quest; it completes through Journal.CompleteTask or when its value reaches m_MaxValue (when that is above 0).
    [Serializable]
    public class Task
    {
        [SerializeField] private PropertyGetString m_Name = new PropertyGetString();
        [SerializeField] private PropertyGetString m_Description = new PropertyGetString();
        [SerializeField] private double m_MaxValue;

        public Task()
        {
        }

        public double MaxValue => m_MaxValue;

        public string GetName(Args args) => m_Name != null ? m_Name.Get(args) : null;

        public string GetDescription(Args args) => m_Description != null ? m_Description.Get(args) : null;
    }

    // One task in the tree: its id (not 0) and its parent's id (0 at the root); siblings are done in order.
    [Serializable]
    public class TaskNode
    {
        [SerializeField] private int m_Id;
        [SerializeField] private int m_Parent;
        [SerializeReference] private Task m_Value;

        public TaskNode()
        {
        }

        public TaskNode(int id, int parent, Task value)
        {
            m_Id = id;
            m_Parent = parent;
            m_Value = value;
        }

        public int Id => m_Id;
        public int Parent => m_Parent;
        public Task Value => m_Value;
    }

    [Serializable]
    public class TasksTree
    {
        [SerializeField] private List<TaskNode> m_Nodes = new List<TaskNode>();

        private List<TaskNode> Nodes => m_Nodes ??= new List<TaskNode>();

        public IEnumerable<int> RootIds => Children(0);

        public IEnumerable<int> AllIds
        {
            get
            {
                foreach (TaskNode node in Nodes)
                {
                    yield return node.Id;
                }
            }
        }

        public bool Contains(int id) => Find(id) != null;

        public Task Get(int id) => Find(id)?.Value;

        public int Parent(int id) => Find(id)?.Parent ?? 0;

        public List<int> Children(int id)
        {
            List<int> children = new List<int>();
            foreach (TaskNode node in Nodes)
            {
                if (node.Parent == id && node.Id != 0)
                {
                    children.Add(node.Id);
                }
            }
            return children;
        }

        public void Add(int id, int parent, Task task)
        {
            Nodes.Add(new TaskNode(id, parent, task));
        }

        private TaskNode Find(int id)
        {
            foreach (TaskNode node in Nodes)
            {
                if (node.Id == id)
                {
                    return node;
                }
            }
            return null;
        }
    }

    public class Quest : ScriptableObject
    {
        [SerializeField] private string m_ID;
        [SerializeField] private PropertyGetString m_Title = new PropertyGetString();
        [SerializeField] private PropertyGetString m_Description = new PropertyGetString();
        [SerializeField] private TasksTree m_Tasks = new TasksTree();

        // Identifies the quest in the journal and the save: m_ID, else the asset's name.
        public string Id => !string.IsNullOrEmpty(m_ID) ? m_ID : name;

        public TasksTree Tasks => m_Tasks ??= new TasksTree();

        public Task GetTask(int taskId) => Tasks.Get(taskId);

        public string GetTitle(Args args) => m_Title != null ? m_Title.Get(args) : Id;

        public string GetDescription(Args args) => m_Description != null ? m_Description.Get(args) : "";

        private void OnEnable()
        {
            QuestsList.Register(this);
        }
    }

    // Picks a task of a quest (for the nodes that work on one task; Initializators writes its fields).
    [Serializable]
    public class PickTask
    {
        [SerializeField] private Quest m_Quest;
        [SerializeField] private int m_TaskId;
    }

    // Every quest known to the game (each registers itself when it is loaded).
    public class QuestsList
    {
        private static readonly List<Quest> _quests = new List<Quest>();

        internal static void Register(Quest quest)
        {
            _quests.RemoveAll(q => q == null);
            if (quest != null && !_quests.Contains(quest))
            {
                _quests.Add(quest);
            }
        }

        public IReadOnlyList<Quest> All
        {
            get
            {
                _quests.RemoveAll(q => q == null);
                return _quests;
            }
        }

        public Quest Get(string id)
        {
            foreach (Quest quest in All)
            {
                if (quest.Id == id)
                {
                    return quest;
                }
            }
            return null;
        }

        // The first quest that has a task with this id (task ids are meant to be unique across quests).
        public Quest GetFromTaskId(int taskId)
        {
            foreach (Quest quest in All)
            {
                if (quest.Tasks.Contains(taskId))
                {
                    return quest;
                }
            }
            return null;
        }
    }

    public class QuestsRepository
    {
        private readonly QuestsList _quests = new QuestsList();

        public QuestsList Quests => _quests;
    }

    [Serializable]
    public abstract class PropertyTypeGetQuest : TPropertyTypeGet<Quest>
    {
    }

    [Serializable]
    public class PropertyGetQuest : TPropertyGet<PropertyTypeGetQuest, Quest>
    {
        public PropertyGetQuest() : base(new GetQuestInstance())
        {
        }

        public PropertyGetQuest(PropertyTypeGetQuest property) : base(property)
        {
        }
    }

    [Serializable]
    public class GetQuestInstance : PropertyTypeGetQuest
    {
        [SerializeField] private Quest m_Quest;

        public override Quest Get(Args args) => m_Quest;

        public override string String => m_Quest != null ? m_Quest.Id : "(none)";

        public static PropertyGetQuest Create(Quest quest) => new PropertyGetQuest(new GetQuestInstance { m_Quest = quest });
    }
}

namespace GameCreator.Runtime.Common
{
    // The framework's settings repositories, one instance per type.
    public static class Settings
    {
        private static readonly System.Collections.Generic.Dictionary<System.Type, object> _repositories = new System.Collections.Generic.Dictionary<System.Type, object>();

        public static T From<T>() where T : class, new()
        {
            if (!_repositories.TryGetValue(typeof(T), out object repository))
            {
                repository = new T();
                _repositories[typeof(T)] = repository;
            }
            return (T)repository;
        }
    }
}
