/*
 * Visual-scripting condition that reports whether one configured input action is enabled. The
 * class attributes describe it to the node picker, and Run reads the action's enabled flag on each
 * check without changing it.
 */
using System;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;
using UnityEngine.InputSystem;

namespace GameCreator.Runtime.VisualScripting
{
	[Version(1, 0, 1)]

	[Title("Is Input Action Enabled")]
	[Description("Returns true if the Input Action asset with a button behavior is enabled")]

	[Category("DRALETO/Input//Is Input Enabled")]

	[Parameter("Input", "A reference to the Input Action asset with map and action name")]

	[Example("Call Interactions from your Input Actions Button Behavior.")]

	[Keywords("Unity", "Button", "Perform", "Input", "Action", "System", "Map")]
	[Image(typeof(IconBoltOutline), ColorTheme.Type.Yellow, typeof(OverlayArrowRight))]

	[Serializable]
	public class ConditionInputIsInputActionEnabled : Condition
	{
		[SerializeField] 
		private InputMapFromAsset m_Input = new();

		protected override string Summary => $"{this.m_Input} just perform";

		protected override bool Run(Args args)
		{
			// Reads the live flag, so the result follows whatever last enabled or disabled the
			// action. Nothing is cached between checks.
			return this.m_Input.InputMap.enabled;
        }
	}
}
