#nullable disable

namespace WelbeNor.Database
{
    public partial class Character
    {
        public string Name { get; set; }
    }
}
