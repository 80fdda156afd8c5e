// Stand-in for Compass Navigator Pro: the compass bar following a transform, and the points of interest it shows.
using UnityEngine;

namespace CompassNavigatorPro
{
    public class CompassPro : MonoBehaviour
    {
        public Transform follow;
    }

    public class CompassProPOI : MonoBehaviour
    {
        public int id;
        public bool canBeVisited = true;
        // The icons are sprites in the package; no art here, so any asset.
        public Object iconNonVisited;
        public Object iconVisited;
    }
}
