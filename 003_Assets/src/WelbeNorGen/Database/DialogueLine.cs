/*
 * Data row for one dialogue line. It holds string values for its dialogue, character, emotion and
 * type, and a Navigation object for each of these.
 */
using System;

#nullable disable

namespace WelbeNor.Database
{
    public partial class DialogueLine
    {
        public long Id { get; set; }
        public string Dialogue { get; set; }
        public string Character { get; set; }
        public string Name { get; set; }
        public string Emotion { get; set; }
        public string Group { get; set; }
        public string Type { get; set; }
        public string GroupParent { get; set; }
        /// <summary>
        /// A nullable double, so code that orders lines by it must handle lines that have no value.
        /// </summary>
        public double? Seq { get; set; }

        public virtual Character CharacterNavigation { get; set; }
        public virtual Dialogue DialogueNavigation { get; set; }
        public virtual EmotionType EmotionNavigation { get; set; }
        public virtual DialogueLineType TypeNavigation { get; set; }
    }
}
