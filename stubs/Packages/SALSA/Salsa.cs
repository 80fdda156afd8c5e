// Stand-in for Crazy Minnow's SALSA lip-sync suite: Salsa and Emoter as plain markers, Eyes with its head/eye flags and look target.
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    public class Salsa : MonoBehaviour
    {
    }

    public class Emoter : MonoBehaviour
    {
    }

    /// <summary>Head and eye movement: what the character looks at, and whether head and eyes move (and wander) on their own.</summary>
    public class Eyes : MonoBehaviour
    {
        public bool headEnabled = true;
        public bool headRandom = true;
        public bool eyeEnabled = true;
        public bool eyeRandom = true;
        public Transform lookTarget;
    }
}
