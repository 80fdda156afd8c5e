/*
 * Lookup entity naming an emotion, with the lines using it in a set the constructor starts empty.
 */
using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class EmotionType
    {
        public EmotionType()
        {
            DialogueLines = new HashSet<DialogueLine>();
        }

        public string Name { get; set; }

        public virtual ICollection<DialogueLine> DialogueLines { get; set; }
    }
}
