/*
 * Gives a camera URP's additional camera data component, adding one when the camera lacks it, then
 * sets whether that camera renders shadows.
 */
using UnityEngine;

namespace CompassNavigatorPro {
    public static class CNP2URPCameraSetup {

        public static bool usesURP = true;

        public static void SetupURPCamera(Camera cam, bool renderShadows) {
            var additionalCameraData = cam.GetComponent<UnityEngine.Rendering.Universal.UniversalAdditionalCameraData>();
            // Unity's overloaded equality also treats a destroyed component as null, so one gets
            // re-added.
            if (additionalCameraData==null) {
                additionalCameraData = cam.gameObject.AddComponent<UnityEngine.Rendering.Universal.UniversalAdditionalCameraData>();
            }
            if (additionalCameraData != null)
            {
                additionalCameraData.renderShadows = renderShadows;
            }
        }
    }
}
