/*
 * Single scene-wide holder of the player's sidekicks that AskForHelp uses to nudge the player
 * forward. It first lets each sidekick try to help with the active quest. Next, a random sidekick
 * points at a quest, forces the latest announced essential dialogue, or points at or explains a
 * fun fact. If none of that works, there is a one-in-four chance of firing a world effect, and
 * otherwise the sidekick says the world is finished. The upcoming essential dialogue is captured
 * from a static DialogueManager event while this component is enabled.
 */
using Castle.Core.Internal;
using TordeLix.Characters;
using SydaNex.Funfact;
using SydaNex.Managers;
using SydaNex.POI;
using SydaNex.Settings;
using static TordeLix.ScriptableObjects.Callouts;
using SydaNex.Util;
using UnityEngine;

namespace SydaNex.Runtime.Common
{
    public class ShortcutSidekicks : MonoBehaviour
    {
        [SerializeField]
        private CharacterSidekick[] _sidekicks;

        public static ShortcutSidekicks Instance { get; private set; }

        public CharacterSidekick[] Sidekicks => _sidekicks;

        private void Awake()
        {
            // The first instance becomes Instance; any later instance destroys its whole
            // GameObject.
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Only the most recent announcement is kept; it is checked for Completed before being
        /// triggered.
        /// </summary>
        private DialogueManager _upcomingEssentialDialogueManager;
        public void OnEnable()
        {
            DialogueManager.EventUpcomingEssentialDialogue += OnUpcomingEssentialDialogue;
        }
        public void OnDisable()
        {
            DialogueManager.EventUpcomingEssentialDialogue -= OnUpcomingEssentialDialogue;
        }

        private void OnUpcomingEssentialDialogue(DialogueManager manager)
        {
            _upcomingEssentialDialogueManager = manager;
        }

        /// <summary>
        /// Returns the first non-null sidekick in array order, or null when every entry is null or
        /// the array is empty.
        /// </summary>
        public GameObject Sidekick()
        {
            foreach (CharacterSidekick sidekick in _sidekicks)
            {
                if (sidekick != null)
                {
                    return sidekick.gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the array reference as given; later calls read the new array.
        /// </summary>
        public void Import(CharacterSidekick[] sidekicks)
        {
            _sidekicks = sidekicks;
        }

        /// <summary>
        /// Force some sidekick to do something crazy to help user :P
        /// </summary>
        /// <returns>true if some sidekick does it something</returns>
        public bool AskForHelp()
        {
            // With the player-level SidekickHelp setting off, nothing happens and false is
            // returned.
            if (!SettingsManager.GetBool(SettingsManager.SettingTypeToggle.SidekickHelp, SettingsManager.Level.Player)) return false;
            // Quest help is tried on each sidekick in order, stopping at the first that succeeds.
            foreach (var sidekick in _sidekicks)
            {
                if (sidekick != null && AskForQuestHelp(sidekick))
                {
                    return true;
                }
            }

            var result = ExecuteUpcomingEssentialDialogue();
            if (!result)
            {
                var shouldTeachOnFunFact = true;
                
                // Picked independently of the sidekick chosen inside
                // ExecuteUpcomingEssentialDialogue, so it may be a different one.
                var sidekick = !Sidekicks.IsNullOrEmpty() ? Sidekicks.GetRandomElement() : null;
                if (sidekick == null) return false;
                
                var effectsManager = EffectsManager.Shortcut;
                // Random.value lies in 0..1, so roughly one call in four tries the effect; when
                // the effect fires, the callout is skipped. This fallback path still returns false
                // either way.
                var isWorldPropBonusTime = Random.value <= 0.25;
                if (isWorldPropBonusTime && effectsManager != null)
                {
                    shouldTeachOnFunFact = !effectsManager.Fire();
                }
                
                if (shouldTeachOnFunFact) {
                    sidekick.Verbalize(CalloutType.WorldFinished);
                }
            }

            return result;
        }

        /// <summary>
        /// Tries, in order, quest visibility, forcing the pending essential dialogue, fun-fact
        /// visibility and fun-fact help, and returns true at the first success.
        /// </summary>
        private bool ExecuteUpcomingEssentialDialogue()
        {
            var sidekick = !Sidekicks.IsNullOrEmpty() ? Sidekicks.GetRandomElement() : null;
            if (sidekick == null)
            {
                return false;
            }

            if (sidekick.AskForVisibilityHelp(POIManager.POIType.QUEST))
            {
                return true;
            }

            if (_upcomingEssentialDialogueManager != null && !_upcomingEssentialDialogueManager.Completed)
            {
                Printer.Info(gameObject, $"GODMODE: automatic invoke of the upcoming essential dialogue {_upcomingEssentialDialogueManager.name}");
                if (sidekick != null)
                {
                    sidekick.Verbalize(CalloutType.StoryMode);
                }

                sidekick.YouHelpEssentialFYI(_upcomingEssentialDialogueManager);
                // Fires the dialogue's trigger with no target object after the sidekick's callout
                // and notice.
                _upcomingEssentialDialogueManager.Trigger.Invoke(null);
                return true;
            }

            Printer.Info(gameObject,
                $"GODMODE: it seems there is no upocming essential dialogues, story mode finished?");
            if (sidekick.AskForVisibilityHelp(POIManager.POIType.FUN_FACT))
            {
                return true;
            }

            return sidekick.AskForFunFactHelp();
        }

        private bool AskForQuestHelp(CharacterSidekick sidekick)
        {
            return sidekick.HelpActiveQuest();
        }

        /// <summary>
        /// Looks up a component on the singleton's object through Game Creator's cache; it is null
        /// before any instance has registered.
        /// </summary>
        public static TComponent Get<TComponent>() where TComponent : Component
        {
            return Instance == null ? null : GameCreator.Runtime.Common.CacheUtils.Get<TComponent>(Instance);
        }
    }
}
