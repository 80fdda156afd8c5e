/*
 * Tracks a group of dialogue managers and declares the group complete once every one of them
 * reports completion. While enabled, it listens to each manager's completion event. Each such
 * event calls Step, which starts the first unfinished autostart dialogue if there is one.
 * Otherwise it prompts the first unfinished manager. When none is left, it sets Completed and
 * raises both the instance and the static completion events.
 */
using System;
using System.Linq;
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using UnityEngine;

namespace SydaNex.Managers
{
    public class ClusterManager : MonoBehaviour, IdProvider
    {
        [SerializeField] private long _id;

        /// <summary>
        /// Array order matters here, because Step always picks the first matching manager, so
        /// earlier entries run first.
        /// </summary>
        [SerializeField] private DialogueManager[] _essentialDialogueManagers;

        public bool Completed = false;
        public long Id { get { return _id; } }

        public event Action<ClusterManager> EventOnClusterManagerCompleted;
        public static event Action<ClusterManager> EventOnAnyClusterManagerCompleted;

        /// <summary>
        /// For debug
        /// </summary>
        /// <param name="id"></param>
        public void ConfigureId(long id)
        {
            _id = id;
        }

        /// <summary>
        /// For debug mostly
        /// </summary>
        /// <param name="essentialDialogueManagers"></param>
        public void ImportEssentialDialogueManagers(DialogueManager[] essentialDialogueManagers)
        {
            // Call this before the component is enabled. OnEnable subscribes to whatever array is
            // set at that moment, and OnDisable unsubscribes from whatever array is set then.
            _essentialDialogueManagers = essentialDialogueManagers;
        }

        void Awake()
        {
        }

        void OnEnable()
        {
            foreach (DialogueManager dialogueManager in _essentialDialogueManagers)
            {
                Subscribe(dialogueManager);
            }
        }

        void OnDisable()
        {
            foreach (DialogueManager dialogueManager in _essentialDialogueManagers)
            {
                Unsubscribe(dialogueManager);
            }
        }

        void Subscribe(DialogueManager dialogueManager)
        {
            dialogueManager.EventOnDialogueManagerCompleted += OnDialogueManagerCompleted;
        }

        void Unsubscribe(DialogueManager dialogueManager)
        {
            dialogueManager.EventOnDialogueManagerCompleted -= OnDialogueManagerCompleted;
        }

        void Start()
        {
        }

        public void Step()
        {
            // Example: with managers [A done, B autostart and unfinished, C unfinished], B starts
            // after the 2f delay. If B were not autostart, it would still be the first unfinished
            // manager and would get UpcomingEssentialDialogue.
            if (this.IsCompleted() == false)
            {
                var autostartDm = _essentialDialogueManagers.Where(dm => dm.Autostart && !dm.Completed).FirstOrDefault();
                if (autostartDm != null)
                {
                    autostartDm.StartDialogue(2f);   
                }
                else
                {
                    _essentialDialogueManagers.Where(dm => !dm.Completed).FirstOrDefault().UpcomingEssentialDialogue();
                }
            }
            else
            {
                OnClusterManagerCompleted();
            }
        }

        public bool IsZeroCluster()
        {
            return _id == 0;
        }

        private bool IsCompleted()
        {
            // Returns true for an empty array, and stops scanning at the first unfinished manager.
            bool allCompleted = true;
            foreach (DialogueManager dialogueManager in _essentialDialogueManagers)
            {
                if (dialogueManager.Completed == false)
                {
                    allCompleted = false;
                    break;
                }
            }

            return allCompleted == true;
        }

        void Update()
        {

        }

        void OnClusterManagerCompleted()
        {
            Printer.Info(gameObject, "finished!");
            // Completed is set before the events fire, so listeners already see the cluster as
            // finished. The per-instance event is raised before the static one.
            Completed = true;
            EventOnClusterManagerCompleted?.Invoke(this);
            EventOnAnyClusterManagerCompleted?.Invoke(this);
        }

        public void OnDialogueManagerCompleted(DialogueManager dialogueManager)
        {
            // Which manager finished is ignored; the whole group is re-evaluated.
            Step();
        }
    }
}
