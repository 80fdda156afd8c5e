/*
 * Sets a character's linear speed, acceleration and animator playback speed from a value read from
 * an input action. Each run computes a multiplier of 1 plus deltaIncreasePercentage times the
 * input value, and applies it to the resolved baseline speed and acceleration. Because the
 * baselines are read fresh each time rather than taken from the current motion values, repeated
 * runs do not compound. Every run logs the multiplier.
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

    [Title("Change Movement Speed based on Input value")]
    [Description("Changes the Character's maximum speed over time")]

    [Category("Characters/Properties/Change Movement Speed (Instant)")]

    [Keywords("Linear", "Walk", "Run", "Jog", "Sprint", "Velocity", "Throttle")]
    [Image(typeof(IconBust), ColorTheme.Type.TextNormal)]
    public class InstructionCharacterPropertyMoveSpeedInstant : TInstructionCharacterProperty
    {
        [SerializeField]
        private PropertyGetDecimal m_BaselineSpeed = Variables.GetDecimalLocalName.Create;

        [SerializeField]
        private PropertyGetDecimal m_BaselineAcceleration = Variables.GetDecimalLocalName.Create;

        /// <summary>
        /// Weight of the input value. At 0.5 (shown as 50% in the Title), an input of 1 gives a
        /// multiplier of 1.5.
        /// </summary>
        [SerializeField]
        private float deltaIncreasePercentage = 0.5f;

        [SerializeField]
        private GetDecimalInputAction m_InputDecimal = new GetDecimalInputAction();

        // PROPERTIES: ----------------------------------------------------------------

        public override string Title => $"Change Move Speed {this.m_Character} based on input, delta percentage: {this.deltaIncreasePercentage * 100f}%";

        // RUN METHOD: ----------------------------------------------------------------

        protected override Task Run(Args args)
        {
            Character character = this.m_Character.Get<Character>(args);
            if (character == null) return DefaultResult;

            float baseLineSpeed = (float)this.m_BaselineSpeed.Get(args);
            float baseLineAcceleration = (float)this.m_BaselineAcceleration.Get(args);
            // The input value is read at the moment this instruction runs, not tracked afterwards.
            float inputValue = (float)this.m_InputDecimal.Get(args);

            // Compute scaled input
            float scaledInput = this.deltaIncreasePercentage * inputValue;

            // Compute dynamic multiplier
            float multiplier = 1f + scaledInput;

            // Apply to character
            character.Motion.LinearSpeed = baseLineSpeed * multiplier;
            // Example: baseline speed 4, acceleration 10, input 1 and weight 0.5 give a multiplier
            // of 1.5, so speed becomes 6 and acceleration 15. An input of 0 restores the baselines
            // exactly.
            character.Motion.Acceleration = baseLineAcceleration * multiplier;
            // Animations play at the same rate factor as the movement.
            character.Animim.Animator.speed = multiplier;

            // Logs on every run.
            Printer.Info("Increase multiplier: " + multiplier.ToString());

            return DefaultResult;
        }
    }
}
