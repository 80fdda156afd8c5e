/*
 * Provides extension methods that configure visual-scripting and quest objects by writing their
 * fields through reflection, addressed by string field names. Each method returns the same
 * instance it was given, so calls can be chained. Some methods fill a nested object that must
 * already exist, such as the spot's task or the instruction's value. The string names must match
 * the target types' field names exactly, or the assignment will not reach the intended field.
 */
using GameCreator.Runtime.Quests;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;
using TordeLix.Util;
using SydaNex.Util;

namespace TordeLix.Extensions
{
    public static class Initializators
    {
        /// <summary>
        /// The spot must already hold a PickTask in m_Task. The "as" cast yields null for anything
        /// else, and the following call then throws.
        /// </summary>
        public static SpotQuestsTaskPoi Initialize(this SpotQuestsTaskPoi spot, Quest quest, int taskId)
        {
            (Reflector.Start(spot, null).Field("m_Task") as PickTask).Initialize(quest, taskId);
            return spot;
        }

        public static InstructionQuestTaskValue Initialize(this InstructionQuestTaskValue instruction, PickTask pickTask, float value, string operation = "Add")
        {
            // The task is replaced outright, while m_Value is read back and its existing
            // ChangeDecimal is filled in place.
            Reflector.Start(instruction, null).Field("m_Task", pickTask);
            (Reflector.Start(instruction, null).Field("m_Value") as ChangeDecimal).Initialize(value, operation);
            return instruction;
        }

        public static PickTask Initialize(this PickTask pickTask, Quest quest, int taskId)
        {
            Reflector.Start(pickTask, null).Field("m_Quest", quest);
            Reflector.Start(pickTask, null).Field("m_TaskId", taskId);
            return pickTask;
        }

        /// <summary>
        /// The value is wrapped with GetDecimalDecimal.Create before it is stored. The operation is
        /// passed by name together with the enum type name "Operation", and defaults to "Add".
        /// </summary>
        public static ChangeDecimal Initialize(this ChangeDecimal changeDecimal, float value, string operation = "Add")
        {
            Reflector.Start(changeDecimal, null).Field("m_Value", GetDecimalDecimal.Create(value));
            Reflector.Start(changeDecimal, null).FieldPrivateEnum("m_Operation", "Operation", operation);
            return changeDecimal;
        }

        public static InstructionGameObjectSetActive Initialize(this InstructionGameObjectSetActive instruction, GameObject go, bool active)
        {
            // Both inputs are wrapped in their Create helpers rather than stored raw.
            Reflector.Start(instruction, null).Field("m_Active", GetBoolValue.Create(active));
            Reflector.Start(instruction, null).Field("m_GameObject", GetGameObjectInstance.Create(go));
            return instruction;
        }

        public static TEventOnTask Initialize(this TEventOnTask eventOnTask, PickTask pickTask)
        {
            Reflector.Start(eventOnTask, null).Field("m_Task", pickTask);
            return eventOnTask;
        }

        public static Branch Initialize(this Branch branch, ConditionList conditionList, InstructionList instructionList)
        {
            Reflector.Start(branch, null).Field("m_ConditionList", conditionList);
            Reflector.Start(branch, null).Field("m_InstructionList", instructionList);
            return branch;
        }

        public static ConditionQuestsGroupAllCompleted Initialize(this ConditionQuestsGroupAllCompleted condition, GameObject predecessorsGO, bool value)
        {
            var groupGame = GetGameObjectInstance.Create(predecessorsGO);
            // The Field calls in this method and the next two use the Field extension on the
            // object directly, not Reflector.Start. This one sets m_Sign, then writes m_LocalList
            // on the object held in m_Quests.
            condition.Field("m_Sign", value);
            condition.Field("m_Quests").Field("m_LocalList", groupGame);
            return condition;
        }

        public static ConditionQuestsIsQuestActive Initialize(this ConditionQuestsIsQuestActive condition, Quest quest, bool value)
        {
            condition.Field("m_Quest", GetQuestInstance.Create(quest));
            condition.Field("m_Sign", value);
            return condition;
        }
        
        /// <summary>
        /// Only the condition list is set, so whatever the OR condition does with its conditions
        /// comes from that list.
        /// </summary>
        public static ConditionVisualScriptingConditionsOR Initialize(this ConditionVisualScriptingConditionsOR conditionOR, ConditionList conditionList)
        {
            conditionOR.Field("m_Conditions", conditionList);
            return conditionOR;
        }
    }
}
