/*
 * Data row for a world with an id, cluster, name, player, order value, description, topic and
 * published value, linked to its player and topic.
 */
using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class World
    {
        /// <summary>
        /// Starts the dialogue set empty so callers can add dialogues without a null check.
        /// </summary>
        public World()
        {
            Dialogues = new HashSet<Dialogue>();
        }

        public long Id { get; set; }
        public long? Cluster { get; set; }
        public string Name { get; set; }
        public string Player { get; set; }
        public double? Seq { get; set; }
        public string Description { get; set; }
        public string Topic { get; set; }
        public long? Published { get; set; }

        public virtual CharacterPlayer PlayerNavigation { get; set; }
        public virtual Topic TopicNavigation { get; set; }
        public virtual ICollection<Dialogue> Dialogues { get; set; }
    }
}
