/*
 * Waits a random number of seconds. The minimum and maximum are resolved, clamped to be
 * non-negative, and put in ascending order. A duration is then drawn with UnityEngine.Random.Range
 * and awaited through the base Time helper, using the chosen TimeMode. With is available to set
 * both bounds from code as constants.
 */
using System;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    [Version(0, 1, 1)]

    [Title("[DRALETO] Wait Random Seconds")]
    [Description("Waits a certain amount of random seconds")]

    [Category("SydaNex/Time/SydaNex Wait Random Seconds")]

    [Parameter("Seconds", "The amount of seconds to wait")]
    [Parameter("Mode", "Whether to use the time scale or not")]

    [Keywords("Wait", "Time", "Seconds", "Minutes", "Cooldown", "Timeout", "Yield", "Random")]
    [Image(typeof(IconTimer), ColorTheme.Type.TextLighter)]
    public class InstructionCommonTimeWaitRandom : Instruction
    {
        /// <summary>
        /// Defaults give a wait between 0.5 and 1 second.
        /// </summary>
        [SerializeField]
        private PropertyGetDecimal m_MinSeconds = new PropertyGetDecimal(0.5f);
        [SerializeField]
        private PropertyGetDecimal m_MaxSeconds = new PropertyGetDecimal(1f);
        /// <summary>
        /// Passed to Time to choose which update timing the wait follows.
        /// </summary>
        [SerializeField]
        private TimeMode m_Mode = new TimeMode(TimeMode.UpdateMode.Update);

        // PROPERTIES: ----------------------------------------------------------------

        public override string Title => $"Wait random between {this.m_MinSeconds} and {this.m_MaxSeconds} seconds";

        // RUN METHOD: ----------------------------------------------------------------

        protected override async Task Run(Args args)
        {
            float minSeconds = (float)this.m_MinSeconds.Get(args);
            float maxSeconds = (float)this.m_MaxSeconds.Get(args);

            // ensure non-negative and valid range
            minSeconds = minSeconds < 0f ? 0f : minSeconds;
            // A negative bound is raised to 0. For example, min -2 and max 1 becomes a range of 0
            // to 1.
            maxSeconds = maxSeconds < 0f ? 0f : maxSeconds;

            // Reversed bounds are swapped, so min 3 and max 1 yields a wait drawn between 1 and 3.
            if (minSeconds > maxSeconds)
            {
                float temp = minSeconds;
                minSeconds = maxSeconds;
                maxSeconds = temp;
            }

            // 🔽 Random wait duration
            float waitTime = UnityEngine.Random.Range(minSeconds, maxSeconds);

            // The instruction list resumes only after this wait completes.
            await this.Time(waitTime, this.m_Mode);
        }

        // CUSTOM METHODS: ------------------------------------------------------------

        public InstructionCommonTimeWaitRandom With(float min, float max)
        {
            // Replaces both bounds with constant properties.
            this.m_MinSeconds = new PropertyGetDecimal(min);
            this.m_MaxSeconds = new PropertyGetDecimal(max);
            return this;
        }
    }
}
