/*
 * Calls AskForHelp on the ShortcutSidekicks instance and finishes immediately, without waiting for
 * any response. It ignores its args, so no character or target needs to be set.
 */
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    [Version(0, 1, 1)]

    [Title("Sidekick help")]
    [Description("Changes how the Player Character reacts to input commands")]

    [Category("DRALETO/Characters/Interaction/Sidekick help")]

    [Keywords("Character", "Button", "Pick", "Do", "Use", "Pull", "Press", "Push", "Talk")]
    [Image(typeof(IconCharacterInteract), ColorTheme.Type.Blue)]
    public class InstructionSidekickhelp : Instruction
    {
        public override string Title => "Ask any sidekick for help";

        protected override Task Run(Args args)
        {
            // The call goes to one shared instance, so every use of this instruction reaches the
            // same object.
            SydaNex.Runtime.Common.ShortcutSidekicks.Instance.AskForHelp();
            return DefaultResult;
        }
    }
}
