using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class CharacterSidekick
    {
        public CharacterSidekick()
        {
            Quests = new HashSet<Quest>();
        }

        public string Name { get; set; }

        public virtual ICollection<Quest> Quests { get; set; }
    }
}
