/*
 * Data row for a quest with an id, name, sidekick, order value and description. It links to its
 * sidekick and holds collections of its dialogues, prop tasks and talk tasks.
 */
using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class Quest
    {
        /// <summary>
        /// Starts all three collections empty so callers can add items without a null check.
        /// </summary>
        public Quest()
        {
            Dialogues = new HashSet<Dialogue>();
            TaskProps = new HashSet<TaskProp>();
            TaskTalks = new HashSet<TaskTalk>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string Sidekick { get; set; }
        public double? Seq { get; set; }
        public string Description { get; set; }

        public virtual CharacterSidekick SidekickNavigation { get; set; }
        public virtual ICollection<Dialogue> Dialogues { get; set; }
        public virtual ICollection<TaskProp> TaskProps { get; set; }
        public virtual ICollection<TaskTalk> TaskTalks { get; set; }
    }
}
