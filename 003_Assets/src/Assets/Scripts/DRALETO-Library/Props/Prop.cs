/*
 * Links a spawned world object to a quest task and lets it advance that task's counter in the
 * player's journal. Awake looks up the player's Journal. Initialize, called afterwards by a
 * spawner, stores the quest, the task id and the PropTask, and then configures the object.
 * Configuration copies the quest and task id into local name variables when that component is
 * present, sets the max_health base stat from the task's health, and raises
 * EventAnyPropConfigured. It stops early with a warning if the task or the journal is missing, and
 * in that case the configured event is not raised.
 */
using System;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Quests;
using GameCreator.Runtime.Stats;
using GameCreator.Runtime.Variables;
using GameCreator.Runtime.VisualScripting;
using SydaNex.GraphicsManagement;
using SydaNex.Tasks;
using UnityEngine;
using Marker = GameCreator.Runtime.Common.Marker;

namespace SydaNex.Props
{
    public class Prop : MonoBehaviour
    {
        private Quest _quest;
        private int _taskIdGameCreator;
        private PropTask _propTask;

        public static event Action<Prop> EventAnyPropConfigured;
        public static event Action<Prop> EventAnyPropDestroyed;

        [SerializeField] private Trigger _onInteract;
        [SerializeField] private Marker _marker;

        private Journal _journal;

        public Quest Quest => _quest;
        public int TaskIdGameCreator => _taskIdGameCreator;
        public PropTask PropTask => _propTask;

        public Trigger OnInteract => _onInteract;

        public Marker Marker => _marker;
        
        public void Initialize(Quest quest, int taskIdGameCreator, PropTask propTask)
        {
            _quest = quest;
            _taskIdGameCreator = taskIdGameCreator;
            _propTask = propTask;
            // Relies on Awake having already set _journal; if Initialize ran first, configuration
            // would stop with the journal warning.
            ConfigureInteraction();
        }

        private void Awake()
        {
            _journal = ShortcutPlayer.Get<Journal>();
        }

        // Start is called once before the first execution of Update after the MonoBehaviour is created
        void Start()
        {
        }

        private void ConfigureInteraction()
        {
            if (_propTask == null)
            {
                Printer.Warning(gameObject, "Prop task cannot be found, will not configure the logic of this prop");
                return;
            }

            if (_journal == null)
            {
                Printer.Warning(gameObject, "Journal not found, will not configure the prop");
                return;
            }

            var localVariables = GetComponent<LocalNameVariables>();
            if (localVariables != null)
            {
                localVariables.Set("quest", _quest);
                localVariables.Set("taskId", _taskIdGameCreator);
            }

            if (TryGetComponent<Traits>(out var traits))
            {
                try
                {
                    // Any failure while looking up or setting the stat, such as a missing
                    // max_health entry, is caught and only logged, so the configured event still
                    // fires.
                    traits.RuntimeStats.Get("max_health").Base = _propTask.Health;
                }
                catch (Exception)
                {
                    Printer.Warning(gameObject, "Cannot obtain max health stat, whatever");
                }
            }

            EventAnyPropConfigured?.Invoke(this);
        }

        public async void IncrementTask()
        {
            // Reads the current value and writes it plus one, so a value of 2 becomes 3; because
            // the method is async void, it can return to the caller before the write completes.
            var current = _journal.GetTaskValue(_quest, _taskIdGameCreator);
            var incremented = current + 1;
            await _journal.SetTaskValue(_quest, _taskIdGameCreator, incremented);
        }

        // Update is called once per frame
        void Update()
        {
        }

        private void OnDestroy()
        {
            EventAnyPropDestroyed?.Invoke(this);
        }
    }
}
