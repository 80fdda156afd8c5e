/*
 * Event that executes its trigger when the global dialogue manager reports a started dialogue, but
 * only when that manager's type returns true from ShouldGameplayInputBeDisabled. The handler is
 * added to the static start event in OnEnable and removed in OnDisable, so only an enabled event
 * reacts. Starts of other types are ignored.
 */
using System;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Util;

namespace GameCreator.Runtime.Dialogue
{
    [Title("On Start Any Static Dialogue")]
    [Category("Dialogue/On Start Any static Dialogue")]

    [Description("Executed when any static Dialogue component from dialogue manager starts to play")]
    [Image(typeof(IconDialogue), ColorTheme.Type.Purple, typeof(OverlayArrowRight))]

    [Keywords("Node", "Conversation", "Speech", "Text")]
    [Keywords("Begin", "Play")]

    [Serializable]
    public class EventAnyStaticDialogueOnStart : Event
    {
        /// <summary>
        /// Built once per enable from Self and reused for every execution until the next enable.
        /// </summary>
        private Args Args { get; set; }

        protected override void OnEnable(Trigger trigger)
        {
            base.OnEnable(trigger);
            this.Args = new Args(this.Self);
            global::DialogueManager.EventDialogueOnStart += OnDialogue;
        }

        protected override void OnDisable(Trigger trigger)
        {
            base.OnDisable(trigger);
            global::DialogueManager.EventDialogueOnStart -= OnDialogue;
        }

        private void OnDialogue(global::DialogueManager dialogueManager)
        {
            // The filter applies to the manager passed with the event, not to any stored state.
            if (dialogueManager.Type.ShouldGameplayInputBeDisabled())
            {
                m_Trigger.Execute(this.Args);
            }
        }
    }
}
