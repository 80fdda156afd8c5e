/*
 * Instruction that moves a chosen camera onto a shot taken from the scene's default camera
 * shortcut, blending linearly over a set duration. Run resolves the target camera from Args and
 * picks the no-clip or the normal shot according to the avoid-clip toggle. If the default camera,
 * the target or the chosen shot is missing, it returns the default result without changing
 * anything.
 */
using System;
using GameCreator.Runtime.Cameras;
using UnityEngine;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Camera;

namespace GameCreator.Runtime.VisualScripting
{
    [Version(0, 1, 1)]

    [Title("DRALETO Revert to Previous Shot")]
    [Description("Reverts the active Shot of a particular camera to the default one")]

    [Category("SydaNex/Cameras/Revert to default Shot")]
    
    [Parameter("Camera", "The target camera component")]
    [Parameter("Duration", "How long it takes to transition to the new Shot, in seconds")]

    [Keywords("Cameras", "Render", "Switch", "Move")]
    [Image(typeof(IconCameraShot), ColorTheme.Type.Blue, typeof(OverlayArrowLeft))]

    [Serializable]
    public class InstructionCameraShotRevertDefault : Instruction
	{
		[SerializeField] 
		private PropertyGetGameObject m_Camera = GetGameObjectCameraMain.Create;
		
		[Space]
		[SerializeField]
		private float m_Duration;
        [SerializeField]
        private bool m_AvoidClip;

        public override string Title => $"Revert to {this.m_Camera}'s default shot";

		//EXECUTABLE -----------------------------------------------------------------------------

		protected override System.Threading.Tasks.Task Run(Args args)
        {
            TCamera targetCamera = this.m_Camera.Get<TCamera>(args);
            DefaultCamera defaultCamera = ShortcutDefaultCamera.Camera;

            if (defaultCamera == null)
			{
				return DefaultResult;
			}

            // When m_AvoidClip is true the no-clip shot is used; otherwise the normal shot is
            // used. A null result ends the instruction below.
            ShotCamera shot = this.m_AvoidClip ? defaultCamera.ShotCameraNoClip : defaultCamera.ShotCamera;
            if (targetCamera == null)
            {
                return DefaultResult;
            }

            if (shot == null)
            {
                return DefaultResult;
            }

            targetCamera.Transition.ChangeToShot(shot, this.m_Duration, Easing.Type.Linear);
			// Completes at once rather than waiting m_Duration seconds, because no task from the
			// transition is awaited.
			return DefaultResult;
		}
	}
}
