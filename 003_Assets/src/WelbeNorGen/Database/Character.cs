using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class Character
    {
        public Character()
        {
            DialogueLines = new HashSet<DialogueLine>();
            Dialogues = new HashSet<Dialogue>();
        }

        public string Name { get; set; }

        public virtual ICollection<DialogueLine> DialogueLines { get; set; }
        public virtual ICollection<Dialogue> Dialogues { get; set; }
    }
}
