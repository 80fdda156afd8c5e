/*
 * Hotspot spot that points the SALSA Eyes under the hotspot's target at the hotspot while the
 * hotspot is active. It clears the look target when the hotspot stops being active, is disabled or
 * is destroyed. OnUpdate compares the current activity with the previous update's value and acts
 * only on changes, so the target is written once per change. Eyes is looked up again at each
 * change.
 */
using System;
using UnityEngine;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Characters;
using CrazyMinnow.SALSA;

namespace GameCreator.Runtime.VisualScripting
{
#pragma warning disable
    [Title("Look At")]
    [Image(typeof(IconEye), ColorTheme.Type.Red)]

    [Category("DRALETO/Characters/Look At (SALSA)")]

    [Description("SALSA VERISON: Makes the Character look at the center of the Hotspot when it's activatedand smoothly look away when it's deactivated")]
    
    [Serializable]
    public class SpotLookSALSA : Spot
	{
        [SerializeField] 
        protected PropertyGetDirection m_Offset = GetDirectionVector3Zero.Create();
		[SerializeField] 
        protected int m_Priority;

		/// <summary>
		/// Activity seen on the previous update. It is not serialized, so it starts false and an
		/// already-active hotspot sets the look target on its first update.
		/// </summary>
		[NonSerialized] 
        private bool m_WasActive;

		public override string Title => "Character look when near (SALSA)";

		public override void OnUpdate(Hotspot hotspot)
		{
			base.OnUpdate(hotspot);
            bool currentActive = this.EnableInstance(hotspot);

			// Rising edge. Example: updates reporting inactive, active, active set the target only
			// on the second update.
			if (!this.m_WasActive && currentActive)
			{
				Eyes eyes = this.GetCharacterLook(hotspot);
				if (eyes != null) eyes.lookTarget = hotspot.transform;
			}

			// Falling edge, which releases the look target as soon as the hotspot turns inactive.
			if (this.m_WasActive && !currentActive)
			{
				Eyes eyes = this.GetCharacterLook(hotspot);
				if (eyes != null) eyes.lookTarget = null;
			}

			this.m_WasActive = currentActive;
		}

		public override void OnDisable(Hotspot hotspot)
		{
			base.OnDisable(hotspot);
			this.m_WasActive = false;
			
			var eyes = this.GetCharacterLook(hotspot);
			if (eyes != null) eyes.lookTarget = null;
		}

		public override void OnDestroy(Hotspot hotspot)
		{
			base.OnDestroy(hotspot);
			this.m_WasActive = false;
			
			var eyes = this.GetCharacterLook(hotspot);
			if (eyes != null) eyes.lookTarget = null;
		}

		protected virtual bool EnableInstance(Hotspot hotspot)
		{
			return hotspot.IsActive;
		}
		
		private Eyes GetCharacterLook(Hotspot hotspot)
		{
			// A hotspot without a target yields null, and each caller then skips the assignment.
			if (hotspot.Target == null) return null;
			return hotspot.Target.GetComponentInChildren<Eyes>();
		}
	}
}
