/*
 * Asks a character to verbalize a callout type. The character is resolved, and if it carries a
 * BaseCharacter component, Verbalize is called with the configured CalloutType; otherwise an info
 * message is printed. The instruction finishes synchronously either way. The two With overloads
 * set the callout type and the character target, and return the instance for chained setup from
 * code.
 */
using System;
using System.Threading.Tasks;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    [Version(0, 1, 1)]

    [Title("Verbalize  ")]
    [Description("Changes how the the character verbalizes")]

    [Category("DRALETO/Characters/Interaction/Verbalize")]

    [Keywords("Character", "Button", "Pick", "Do", "Use", "Pull", "Press", "Push", "Talk")]
    [Image(typeof(IconCharacterGesture), ColorTheme.Type.Blue)]
    public class InstructionVerbalize : TInstructionCharacterProperty
    {
        /// <summary>
        /// Passed unchanged to Verbalize and shown in the Title.
        /// </summary>
        [SerializeField] private TordeLix.ScriptableObjects.Callouts.CalloutType _type;

        // PROPERTIES: ----------------------------------------------------------------

        public override string Title => string.Format("Ask the character {0} to verbalize {1}", this.m_Character, this._type);

        // RUN METHOD: ----------------------------------------------------------------

        protected override Task Run(Args args)
        {
            Character character = this.m_Character.Get<Character>(args);
            // No character resolved: the instruction ends without logging anything.
            if (character == null) return DefaultResult;

            if (character.TryGetComponent(out TordeLix.Characters.BaseCharacter baseCharacter))
            {
                baseCharacter.Verbalize(this._type);
            }
            else
            {
                // Only logs; the instruction list continues normally.
                Printer.Info("Not possible to verbalize");
            }

            return DefaultResult;
        }

        // CUSTOM METHODS: ------------------------------------------------------------

        public InstructionVerbalize With(TordeLix.ScriptableObjects.Callouts.CalloutType calloutType)
        {
            // Returns this so both With calls can be chained.
            this._type = calloutType;
            return this;
        }

        public InstructionVerbalize With(PropertyGetGameObject propertyGetGameObjectCharacter)
        {
            this.m_Character = propertyGetGameObjectCharacter;
            return this;
        }
    }
}
