using System;
using GameCreator.Runtime.VisualScripting;
using GameCreator.Runtime.Common;
using SydaNex.Managers;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace GameCreator.Runtime.VisualScripting
{
#pragma warning disable
	
	[Title("Is Scene Loaded")]
	[Description("Returns true if the TOC has been accepted")]

	[Category("SydaNex/Conditions/Is TOC accepted")]
	
	[Image(typeof(IconUnity), ColorTheme.Type.TextLight)]

	[Serializable]
	public class ConditionTOCAccepted : Condition
	{
		protected override string Summary => $"is TOC accepted";

		protected override bool Run(Args args)
		{
			return !Singleton<GameManager>.Instance.GlobalData.SettingsData.IsNotCompliantWithTOCAtAll();
		}
	}
}
