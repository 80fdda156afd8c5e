#nullable disable

namespace WelbeNor.Database
{
    public partial class CharacterPlayer
    {
        public string Name { get; set; }
    }
}
