using System;
using UnityEngine;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Hints;
using SydaNex.Managers;
using TordeLix.ScriptableObjects;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace GameCreator.Runtime.VisualScripting
{
#pragma warning disable
    
    [Title("Hint DRALETO")]
    [Image(typeof(IconEye), ColorTheme.Type.Red)]

    [Category("DRALETO/Util/Hint")]

    [Description("Makes the hint visible when it's activatedand removed when it's deactivated. Used for universl design, to know what to press.")]
    
    [Serializable]
    public class SpotHint : Spot
	{
		public HintConstant HintConstant = HintConstant.INTERACT;

        [NonSerialized] private bool m_WasActive;

		public HintInputActionType InputActionType;

        public override string Title => $"Shows a hint {HintConstant} when in range";
		
		public SpotHint Configure(HintConstant hintConstant, HintInputActionType inputActionType)
		{
			HintConstant = hintConstant;
			InputActionType = inputActionType;

			return this;
		}

		public override void OnUpdate(Hotspot hotspot)
		{
			base.OnUpdate(hotspot);
			bool currentActive = this.EnableInstance(hotspot);

			if (!this.m_WasActive && currentActive)
			{
				Singleton<SydaNex.Hints.HintPump>.Instance.Publish(Hint(), -1f);
			}
			
			if (this.m_WasActive && !currentActive)
			{
                Singleton<SydaNex.Hints.HintPump>.Instance.Unpublish(Hint(), 0f);
			}

			this.m_WasActive = currentActive;
		}

		public override void OnDisable(Hotspot hotspot)
		{
			base.OnDisable(hotspot);
			this.m_WasActive = false;

			if (Singleton<SydaNex.Hints.HintPump>.Instance != null)
			{
                Singleton<SydaNex.Hints.HintPump>.Instance.Unpublish(Hint(), 0f);
			}
        }

		public override void OnDestroy(Hotspot hotspot)
		{
			base.OnDestroy(hotspot);
			this.m_WasActive = false;
			
			if (Singleton<SydaNex.Hints.HintPump>.Instance != null)
            {
                Singleton<SydaNex.Hints.HintPump>.Instance.Unpublish(Hint(), 0f);
			}
		}

		protected virtual bool EnableInstance(Hotspot hotspot)
		{
			return hotspot.IsActive;
		}

        private HintHolder Hint() 
		{
            if (Singleton<GameManager>.Instance == null)
			{
                return null;
            }
            GameDescriptor gameDescriptor = Singleton<GameManager>.Instance.GameDescriptor;

            if (gameDescriptor == null)
            {
                $"Game desc not available".Error();
                return null;
            }

            HintsDescriptor hintDescriptor = gameDescriptor.HintsDescriptor;
            if (hintDescriptor == null)
            {
                $"Hint desc not available".Error();
                return null;
            }

            HintHolder holder = hintDescriptor.Get(InputActionType, HintConstant);
            if (holder == null)
            {
                $"Holder not available".Error();
                return null;
            }

            return holder;
        }
	}
}
