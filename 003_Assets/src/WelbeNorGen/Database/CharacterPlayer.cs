using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class CharacterPlayer
    {
        public CharacterPlayer()
        {
            Worlds = new HashSet<World>();
        }

        public string Name { get; set; }

        public virtual ICollection<World> Worlds { get; set; }
    }
}
