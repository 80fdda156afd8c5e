// Stand-in for Compass Navigator Pro: the compass bar following a transform, the points of interest it shows, and its camera set up
// for the render pipeline when it starts (by the package's private helpers in 001_URPHelper and 002_HDRP).
using UnityEngine;

namespace CompassNavigatorPro
{
    public class CompassPro : MonoBehaviour
    {
        public Transform follow;

        private void Start()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            if (CNP2URPCameraSetup.usesURP)
            {
                CNP2URPCameraSetup.SetupURPCamera(cam, true);
            }
            else if (CNP2HDRPCameraSetup.usesHDRP)
            {
                CNP2HDRPCameraSetup.SetupHDRPCamera(cam, true, cam.backgroundColor);
            }
        }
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
