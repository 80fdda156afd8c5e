#nullable disable

namespace WelbeNor.Database
{
    public partial class CharacterSidekick
    {
        public string Name { get; set; }
    }
}
