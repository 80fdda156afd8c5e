/*
 * Turns a transform to face a target only around the vertical axis. The height difference is
 * dropped from the direction, so the transform stays upright instead of tilting up or down.
 */
using System;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.VisualScripting
{
    [Title("Look At")]
    [Description("Rotates the transform towards the chosen target")]

    [Image(typeof(IconEye), ColorTheme.Type.TextNormal, typeof(OverlayArrowRight))]
    [Category("DRALETO/Transforms/Look At fixed")]

    [Parameter("Target", "The desired targeted object to look at")]

    [Keywords("Rotate", "Rotation", "See")]
    [Serializable]
    public class InstructionTransformLookAtFixed : TInstructionTransform
    {
        [SerializeField]
        private PropertyGetGameObject m_Target = GetGameObjectTransform.Create();

        // PROPERTIES: ----------------------------------------------------------------

        public override string Title => $"{m_Transform} look at {m_Target} (FIXED)";

        // RUN METHOD: ----------------------------------------------------------------

        protected override Task Run(Args args)
        {
            var t = m_Transform.Get<Transform>(args);
            // A missing transform or target ends the instruction without rotating anything.
            if (t == null) return DefaultResult;

            var target = m_Target.Get<Transform>(args);
            if (target == null) return DefaultResult;

            Vector3 dir = (target.position - t.position);
            // Zeroing y keeps only the horizontal heading. For example, a target offset of (3, 5,
            // 4) becomes (3, 0, 4), turning the transform toward it without pitch.
            dir.y = 0f;

            // A target at the same position, or straight above or below, leaves a zero vector, so
            // the current rotation is kept.
            if (dir != Vector3.zero)
            {
                t.rotation = Quaternion.LookRotation(dir);
            }

            return DefaultResult;
        }
    }
}
