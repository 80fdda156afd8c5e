/*
 * Lookup entity naming a directing style and the dialogues that use it. The constructor starts
 * that set empty.
 */
using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class DialogueDirectingStyle
    {
        public DialogueDirectingStyle()
        {
            Dialogues = new HashSet<Dialogue>();
        }

        public string Name { get; set; }

        public virtual ICollection<Dialogue> Dialogues { get; set; }
    }
}
