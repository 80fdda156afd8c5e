#nullable disable

namespace WelbeNor.Database
{
    public partial class Character
    {
    }
}
