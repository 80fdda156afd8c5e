/*
 * Static holder for an HDRP-usage flag and a camera-setup entry point.
 */
using UnityEngine;

namespace CompassNavigatorPro
{
	public static class CNP2HDRPCameraSetup {
		public static bool usesHDRP;
		public static void SetupHDRPCamera(Camera cam, bool renderShadows, Color backgroundColor) {
		}
	}
}
