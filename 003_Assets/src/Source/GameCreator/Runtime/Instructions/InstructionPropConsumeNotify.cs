/*
 * Reports a prop consumption event to the PropConsumePump singleton. The public type field selects
 * one of Collected, Destroyed or Crafted, and any other value does nothing. The instruction
 * finishes synchronously and does not read its args.
 */
using GameCreator.Runtime.Common;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    [Version(0, 1, 1)]

    [Title("Prop consume notify")]
    [Description("Notification when some prop is consumed")]

    [Category("DRALETO/Props/Notify")]

    [Keywords("Prop", "consume", "Notify")]
    [Image(typeof(IconAimTarget), ColorTheme.Type.Blue)]
    public class InstructionPropConsumeNotify : Instruction
    {
        /// <summary>
        /// Public, so it is serialized and editable directly; it defaults to Collected.
        /// </summary>
        public SydaNex.Props.PropConsumePump.Type type = SydaNex.Props.PropConsumePump.Type.Collected;

        // PROPERTIES: ----------------------------------------------------------------

        public override string Title => $"Notify that the prop is {this.type}";

        // RUN METHOD: ----------------------------------------------------------------

        protected override Task Run(Args args)
        {
            // Each case calls the matching method on the singleton's Instance.
            switch (this.type)
            {
                case SydaNex.Props.PropConsumePump.Type.Collected:
                    Singleton<SydaNex.Props.PropConsumePump>.Instance.Collected();
                    break;
                case SydaNex.Props.PropConsumePump.Type.Destroyed:
                    Singleton<SydaNex.Props.PropConsumePump>.Instance.Destroyed();
                    break;
                case SydaNex.Props.PropConsumePump.Type.Crafted:
                    Singleton<SydaNex.Props.PropConsumePump>.Instance.Crafted();
                    break;
                // Unmatched values are ignored without logging.
                default:
                    break;
            }

            return DefaultResult;
        }
    }
}
