/*
 * Data row for a task carrying its own id alongside original quest, id and name values, plus a
 * type, a completion kind, a description and an order value.
 */
using System;

#nullable disable

namespace WelbeNor.Database
{
    public partial class Task
    {
        public long Id { get; set; }
        public string QuestOriginal { get; set; }
        /// <summary>
        /// Not nullable, so a row without a set value reads as 0.
        /// </summary>
        public long IdOriginal { get; set; }
        public string NameOriginal { get; set; }
        public string Type { get; set; }
        public string Completion { get; set; }
        public string Description { get; set; }
        public double? Seq { get; set; }

        public virtual TaskCompletion CompletionNavigation { get; set; }
        public virtual TaskType TypeNavigation { get; set; }
    }
}
