/*
 * Event that executes its trigger once when any dialogue starts, detected as a line arriving from
 * a dialogue other than the tracked one. While enabled it listens to the static line-start event
 * and remembers the current dialogue. It clears that dialogue on finish, so the next start fires
 * again, even for the same dialogue.
 */
using System;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;

namespace GameCreator.Runtime.Dialogue
{
	[Title("On Start Any Dialogue")]
	[Category("Dialogue/On Start Any Dialogue")]
	
	[Description("Executed when any Dialogue component starts to play")]
	[Image(typeof(IconDialogue), ColorTheme.Type.Purple, typeof(OverlayArrowRight))]
	
    [Keywords("Node", "Conversation", "Speech", "Text")]
    [Keywords("Begin", "Play")]

	[Serializable]
	public class EventAnyDialogueOnStart : Event
	{
        private Dialogue currentDialogue;

        private Args Args { get; set; }

        protected override void OnEnable(Trigger trigger)
        {
            base.OnEnable(trigger);
            this.Args = new Args(this.Self);
            Dialogue.EventStartLine += OnDialogueLineStart;
        }

        protected override void OnDisable(Trigger trigger)
        {
            base.OnDisable(trigger);
            Dialogue.EventStartLine -= OnDialogueLineStart;
        }

        private void OnDialogueLineStart(Dialogue dialogue)
        {
            if (currentDialogue != dialogue)
            {
                if (currentDialogue != null)
                {
                    currentDialogue.EventFinish -= OnDialogueFinish;
                }

                currentDialogue = dialogue;
                currentDialogue.EventFinish += OnDialogueFinish;
                // Runs only on a switch. The second and later lines of the same dialogue fail the
                // check above and execute nothing.
                m_Trigger.Execute(this.Args);
            }
        }

        private void OnDialogueFinish()
        {
            // Dropping the handler and the reference here lets a replay of this same dialogue
            // count as a new start.
            currentDialogue.EventFinish -= OnDialogueFinish;
            currentDialogue = null;
        }
    }
}
