// Stand-in for GameCreator's Melee: Skill assets and the instruction that has a character play a skill on a target (turns to it, lasts the skill's duration).
using System;
using System.Threading.Tasks;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

namespace GameCreator.Runtime.Melee
{
    public class Skill : ScriptableObject
    {
        [SerializeField] private float m_Duration = 0.5f;

        public float Duration => m_Duration;
    }

    [Serializable]
    public abstract class PropertyTypeGetSkill : TPropertyTypeGet<Skill>
    {
    }

    [Serializable]
    public class PropertyGetSkill : TPropertyGet<PropertyTypeGetSkill, Skill>
    {
        public PropertyGetSkill() : base(new GetSkillInstance())
        {
        }

        public PropertyGetSkill(PropertyTypeGetSkill property) : base(property)
        {
        }
    }

    [Serializable]
    public class GetSkillInstance : PropertyTypeGetSkill
    {
        [SerializeField] private Skill m_Skill;

        public override Skill Get(Args args) => m_Skill;

        public override string String => m_Skill != null ? m_Skill.name : "(none)";

        public static PropertyGetSkill Create(Skill skill) => new PropertyGetSkill(new GetSkillInstance { m_Skill = skill });
    }

    [Serializable]
    public class InstructionMeleeSkill : Instruction
    {
        [SerializeField] private PropertyGetGameObject m_Character = GetGameObjectPlayer.Create();
        [SerializeField] private PropertyGetGameObject m_Target = GetGameObjectTarget.Create();
        [SerializeField] private PropertyGetSkill m_Skill = new PropertyGetSkill();

        public override string Title => $"{m_Character} plays {m_Skill} on {m_Target}";

        // The character that played a skill last, and on what (for whoever watches).
        public static event Action<Character, Skill, GameObject> EventSkillPlayed;

        protected override async Task Run(Args args)
        {
            Character character = m_Character.Get<Character>(args);
            GameObject target = m_Target.Get(args);
            Skill skill = m_Skill.Get(args);
            if (character == null || skill == null)
            {
                return;
            }
            if (target != null)
            {
                Vector3 direction = target.transform.position - character.transform.position;
                direction.y = 0f;
                if (direction.sqrMagnitude > 0.000001f)
                {
                    character.transform.rotation = Quaternion.LookRotation(direction);
                }
            }
            EventSkillPlayed?.Invoke(character, skill, target);
            await Time(skill.Duration, new TimeMode(TimeMode.UpdateMode.Update));
        }
    }
}
