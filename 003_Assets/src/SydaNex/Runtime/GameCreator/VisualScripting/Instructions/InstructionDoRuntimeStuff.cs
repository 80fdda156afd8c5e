using System;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;
using UnityEngine.Events;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace GameCreator.Runtime.Melee
{
	[Version(0, 0, 1)]
	
	[Title("Runtime stuff")]
	[Description("Instruction to execute runtime stuff")]

	[Category("DRALETO/Melee/Skills/Runtime stuff")]
	
	[Keywords("Melee", "Combat")]
	[Image(typeof(IconMeleeSkill), ColorTheme.Type.Red)]
	
	[Serializable]
	public class InstructionDoRuntimeStuff : Instruction
	{
		public override string Title
		{
			get
			{
				return $"Invoke Methods with target";
			}
		}

		[SerializeField]
		private PropertyGetGameObject m_InteractingCharacter = GetGameObjectTarget.Create();

		[SerializeField]
		private UnityEvent<GameObject> m_Method = null;

		//EXECUTABLE -----------------------------------------------------------------------------

		protected override Task Run(Args args)
		{
			GameObject arg = this.m_InteractingCharacter.Get(args);
            Printer.Info("INOVKING");
            this.m_Method?.Invoke(arg);
			
			return DefaultResult;
		}
    }
}
