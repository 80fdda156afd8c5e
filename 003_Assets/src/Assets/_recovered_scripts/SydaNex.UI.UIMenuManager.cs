/*
 * Holds the menu's current selections of world, quiz and quest in a singleton that does not
 * survive scene loads. The game descriptor is not stored here but is read from the game manager on
 * every access.
 */
using UnityEngine;
using TordeLix.ScriptableObjects;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Quests;

namespace SydaNex.UI
{
    public class UIMenuManager : Singleton<UIMenuManager>
    {


        /// <summary>
        /// With false, the instance and its selections are not kept across scene loads.
        /// </summary>
        protected override bool SurviveSceneLoads => false;
        /// <summary>
        /// Reads through to the game manager each time, so this value always matches the game
        /// manager's current descriptor.
        /// </summary>
        public TordeLix.ScriptableObjects.GameDescriptor GameDescriptor => Singleton<SydaNex.Managers.GameManager>.Instance.GameDescriptor;
        public TordeLix.ScriptableObjects.WorldDescriptor SelectedWorldDescriptor;
        public TordeLix.ScriptableObjects.QuizDescriptor SelectedQuizDescriptor;

        /// <summary>
        /// Holds the selected quest together with its journal as a single object.
        /// </summary>
        public QuestSelection SelectedQuest;
        /// <summary>
        /// Pairs a quest with a journal, and the constructor sets both fields.
        /// </summary>
        public class QuestSelection
        {    
            public GameCreator.Runtime.Quests.Quest quest;
            public GameCreator.Runtime.Quests.Journal journal;

            public QuestSelection(GameCreator.Runtime.Quests.Journal journal, GameCreator.Runtime.Quests.Quest quest)
            {
                this.journal = journal;
                this.quest = quest;
            }

            
        }

        
    }
}
