/*
 * Data row describing props for a quest: the prefab, the count, spawn area and radius settings,
 * and health, linked to its quest and prop type.
 */
using System;

#nullable disable

namespace WelbeNor.Database
{
    public partial class TaskProp
    {
        public long Id { get; set; }
        public string Quest { get; set; }
        public string Type { get; set; }
        public string Prefab { get; set; }
        /// <summary>
        /// Count is not nullable and reads 0 when unset, unlike the nullable spawn and health
        /// columns that follow.
        /// </summary>
        public long Count { get; set; }
        public long? SpawnAreas { get; set; }
        public double? SpawnRadius { get; set; }
        public long? IsSpawnRelativeToPlayer { get; set; }
        public long? Health { get; set; }

        public virtual Quest QuestNavigation { get; set; }
        public virtual TaskPropType TypeNavigation { get; set; }
    }
}
