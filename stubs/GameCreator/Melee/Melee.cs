// Stand-in for GameCreator's Melee: the types the game's code names (Skill assets, the skill property, the melee skill instruction); nothing here runs them.
using UnityEngine;

namespace GameCreator.Runtime.Melee
{
    public class Skill : ScriptableObject
    {
    }

    public class PropertyGetSkill
    {
    }

    public static class GetSkillInstance
    {
        public static PropertyGetSkill Create(Skill skill) => new PropertyGetSkill();
    }

    public class InstructionMeleeSkill
    {
    }
}
