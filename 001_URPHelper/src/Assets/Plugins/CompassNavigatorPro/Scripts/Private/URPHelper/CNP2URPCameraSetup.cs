using UnityEngine;

namespace CompassNavigatorPro {
    public static class CNP2URPCameraSetup {

        public static bool usesURP = true;

        public static void SetupURPCamera(Camera cam, bool renderShadows) {
            var additinalLightData = cam.GetComponent<UnityEngine.Rendering.Universal.UniversalAdditionalCameraData>();
            if (additinalLightData==null) {
                additinalLightData = cam.gameObject.AddComponent<UnityEngine.Rendering.Universal.UniversalAdditionalCameraData>();
            }
            if (additinalLightData != null)
            {
                additinalLightData.renderShadows = renderShadows;
            }
        }
    }
}
