// Stand-in for MediaPipe Unity Plugin: landmark result types and the holistic landmarker runner, the tracking device that the host feeds with landmarks and that raises EventLandmarksDetected.
using System;
using System.Collections.Generic;
using Mediapipe.Tasks.Components.Containers;
using Mediapipe.Tasks.Vision.HolisticLandmarker;
using UnityEngine;

namespace Mediapipe.Tasks.Components.Containers
{
    /// <summary>A landmark in image coordinates: x and y in 0..1 of the image, z depth at about the same scale.</summary>
    public struct NormalizedLandmark
    {
        public float x;
        public float y;
        public float z;

        public NormalizedLandmark(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct NormalizedLandmarks
    {
        public List<NormalizedLandmark> landmarks;

        public NormalizedLandmarks(List<NormalizedLandmark> landmarks)
        {
            this.landmarks = landmarks;
        }
    }
}

namespace Mediapipe.Tasks.Vision.HolisticLandmarker
{
    /// <summary>One detection; faceLandmarks holds the 478 points of the face mesh (none when no face was found).</summary>
    public struct HolisticLandmarkerResult
    {
        public NormalizedLandmarks faceLandmarks;

        public HolisticLandmarkerResult(NormalizedLandmarks faceLandmarks)
        {
            this.faceLandmarks = faceLandmarks;
        }
    }
}

namespace Mediapipe.Unity.Sample.FaceLandmarkDetection
{
    /// <summary>
    /// The camera tracker. Here the host plays the camera: each Feed is one detection, raised to the listeners
    /// while the runner is enabled.
    /// </summary>
    public class HolisticLandmarkerRunner : MonoBehaviour
    {
        public static event Action<HolisticLandmarkerResult> EventLandmarksDetected;

        public void Feed(List<NormalizedLandmark> faceLandmarks)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            EventLandmarksDetected?.Invoke(new HolisticLandmarkerResult(new NormalizedLandmarks(faceLandmarks)));
        }
    }
}
