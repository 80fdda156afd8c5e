// Stand-in for Unity's UnityEngine.Assertions: the game imports the namespace and uses nothing from it.
namespace UnityEngine.Assertions
{
    /// <summary>
    /// Unity's namespace holds the Assert class; this stub holds none of it.
    /// </summary>
    internal static class AssertionsNamespace
    {
    }
}
