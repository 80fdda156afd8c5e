/*
 * Data row for a dialogue: scalar columns, related single objects exposed as Navigation
 * properties, and collections of its lines and talk tasks.
 */
using System;
using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class Dialogue
    {
        /// <summary>
        /// Starts both collections empty so callers can add items without a null check. Unless
        /// equality is overridden, adding the same object twice keeps a single entry.
        /// </summary>
        public Dialogue()
        {
            DialogueLines = new HashSet<DialogueLine>();
            TaskTalks = new HashSet<TaskTalk>();
        }

        public long Id { get; set; }
        public string World { get; set; }
        /// <summary>
        /// The nullable numeric columns use null for no value, which is distinct from 0.
        /// </summary>
        public long? Cluster { get; set; }
        public double? Seq { get; set; }
        public string Type { get; set; }
        public string DirectingStyle { get; set; }
        public string Name { get; set; }
        public string Character { get; set; }
        public string Quest { get; set; }
        public long? Autostart { get; set; }

        public virtual Character CharacterNavigation { get; set; }
        public virtual DialogueDirectingStyle DirectingStyleNavigation { get; set; }
        public virtual Quest QuestNavigation { get; set; }
        public virtual DialogueType TypeNavigation { get; set; }
        public virtual World WorldNavigation { get; set; }
        public virtual ICollection<DialogueLine> DialogueLines { get; set; }
        public virtual ICollection<TaskTalk> TaskTalks { get; set; }
    }
}
