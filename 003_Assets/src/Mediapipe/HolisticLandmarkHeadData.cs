/*
 * Stores the latest holistic landmarker result delivered by the runner's event. Each frame it
 * takes three face mesh landmarks, assigned here to the left ear, nose and right ear, and derives
 * head yaw, roll and pitch in degrees from them. Frames without the full face mesh leave the
 * previous values in place.
 */
using System;
using GameCreator.Runtime.Common;
using Mediapipe.Tasks.Vision.HolisticLandmarker;
using Mediapipe.Unity.Sample.FaceLandmarkDetection;
using TMPro;
using UnityEngine;

namespace SydaNex.AR.UI
{
    public class HolisticLandmarkHeadData : Singleton<HolisticLandmarkHeadData>
    {
        private HolisticLandmarkerResult current;
        
        private Vector3 _leftEar;
        private Vector3 _rightEar;
        private Vector3 _nose;
        public Vector3 LeftEar => _leftEar;
        public Vector3 RightEar => _rightEar;
        public Vector3 Nose => _nose;

        public float Pitch;
        public float Yaw;
        public float Roll;

        private void Awake()
        {
        }

        private void Update()
        {
            // Anything short of the full 478-point face mesh is skipped, so the fixed indices
            // below stay in range.
            if (current.faceLandmarks.landmarks == null || current.faceLandmarks.landmarks.Count < 478)
            {
                return;
            }

            var leftEarLandmark = current.faceLandmarks.landmarks[234];
            var noseLandmark = current.faceLandmarks.landmarks[1];
            var rightEarLandmark = current.faceLandmarks.landmarks[454];

            UpdateVector(ref _leftEar, leftEarLandmark);
            UpdateVector(ref _nose, noseLandmark);
            UpdateVector(ref _rightEar, rightEarLandmark);
            
            // Compute direction vectors
            Vector3 horizontalVector = _rightEar - _leftEar;

            // Calculate angles in degrees
            Yaw = Mathf.Atan2(horizontalVector.z, horizontalVector.x) * Mathf.Rad2Deg;
            // Roll is how far the ear-to-ear vector rises out of the x-z plane. Ears at equal
            // height give 0.
            Roll = Mathf.Atan2(horizontalVector.y, new Vector2(horizontalVector.x, horizontalVector.z).magnitude) * Mathf.Rad2Deg;

            // Calculate pitch from the nose relative to the point between the ears
            var midpointBetweenEars = (_leftEar + _rightEar) / 2;
            Vector3 forwardVector = _nose - midpointBetweenEars; // Forward vector
            // Pitch is the elevation of the vector from the ear midpoint to the nose. A forward
            // vector of (0, 0.1, -0.1) gives atan2(0.1, 0.1) = 45 degrees.
            Pitch = Mathf.Atan2(forwardVector.y, new Vector2(forwardVector.x, forwardVector.z).magnitude) * Mathf.Rad2Deg;
            
            // The Pitch, Roll, and Yaw values can now be used to control the rotation of your 3D head model
        }

        /// <summary>
        /// Copies the landmark's normalized coordinates unchanged, with no conversion to world
        /// units.
        /// </summary>
        private void UpdateVector(ref Vector3 what, Mediapipe.Tasks.Components.Containers.NormalizedLandmark landmark)
        {
            what.x = landmark.x;
            what.y = landmark.y;
            what.z = landmark.z;
        }

        private void OnEnable()
        {
            
            // Results arrive through this event, and Update does the processing each frame.
            HolisticLandmarkerRunner.EventLandmarksDetected += OnLandmarksDetected;
        }
        
        private void OnDisable()
        {
            HolisticLandmarkerRunner.EventLandmarksDetected -= OnLandmarksDetected;
        }

        private void OnLandmarksDetected(HolisticLandmarkerResult result)
        {
            current = result;
        }
    }
}
