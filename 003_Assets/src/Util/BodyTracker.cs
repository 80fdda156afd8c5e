/*
 * Makes a head model follow the tracked head: its rotation comes from the tracked yaw, roll and
 * pitch, its position from the nose, and its scale from the landmark distances. Start finds the
 * model under the ROOT object and locates the UI camera, virtual camera and canvas through their
 * marker components. Update reads the head data singleton each frame, converts the nose position
 * from normalized image coordinates to screen and then world space, and eases rotation, position
 * and scale toward their targets with frame-rate-scaled Lerp.
 */
using GameCreator.Runtime.Common;
using SydaNex.AR.Core;
using SydaNex.AR.UI;
using SydaNex.AR.Util;
using UnityEngine;

namespace SydaNex.AR
{
    public class BodyTracker : MonoBehaviour
    {
        private HolisticLandmarkHeadData headData;
        private Transform headModel; // Reference to your 3D head model

        private UnityEngine.Camera virtualCamera; // Reference to the virtual camera
        private UnityEngine.Camera uiCamera; 
        private Canvas uiCanvas; // Reference to the UI element's canvas


        private void Start()
        {
            headData = Singleton<HolisticLandmarkHeadData>.Instance;

            if (headModel == null)
            {
                // Searched by name: the first descendant of ROOT whose name contains "head",
                // ignoring case.
                headModel =GameObjectHelper.FindDescendant(ROOT_HEAD_NAME, HEAD_MODEL);
            }
            
            // Assign the UI camera
            if (uiCamera == null)
            {
                var uiCameraObject = FindObjectOfType<UICamera>();
                if (uiCameraObject != null)
                {
                    uiCamera = uiCameraObject.Camera;
                }
                else
                {
                    Printer.Warning("No UI camera found, tracker will not work");
                }
            }
            
            // Assign the virtual camera
            if (virtualCamera == null)
            {
                var virtualCameraObject = FindObjectOfType<VirtualCamera>();
                if (virtualCameraObject != null)
                {
                    virtualCamera = virtualCameraObject.Camera;
                }
                else
                {
                    Printer.Warning("No virtual camera found, tracker will not work");
                }
            }

            // Assign the UI canvas
            if (uiCanvas == null)
            {
                var canvasObject = FindObjectOfType<UICanvas>();
                if (canvasObject != null)
                {
                    uiCanvas = canvasObject.Canvas;
                }
                else
                {
                    Printer.Warning("No UI canvas found, tracker will not work");
                }
            }
        }

        public float smoothSpeed = 10f;
        [Header("Head configuration")]
        public float referenceHeadWidth = 0.0004f; 
        public float referenceHeadHeight = 0.0004f;
        public float depthOffset = 100f; // Adjust based on model scale and position
        public Vector3 positionMultiplier = new Vector3(1f, 0.7f, 1f); // Scale factors

        /// <summary>
        /// Distance along the model's rotated up axis, multiplied by scaleFactor, added to the
        /// world position.
        /// </summary>
        public float nabijanjeOcalica = -0.05f;
        /// <summary>
        /// Extra rotation applied before the tracked rotation to turn the model into line with the
        /// tracked head.
        /// </summary>
        public Vector3 deltaRotation = new Vector3(0, 90, 90);
        public Options X = Options.Yaw;
        public Options Y = Options.Roll;
        public bool XInverted = false;
        public bool YInverted = false;
        public const string ROOT_HEAD_NAME = "ROOT";
        public const string HEAD_MODEL = "head";
        public Options Z = Options.Pitch;
        public bool ZInverted = true;
        public float scaleFactor;
        
        private void Update()
        {
            // Nothing moves until all five references are found. A missing camera or canvas only
            // produced a warning in Start.
            if (headData == null || headModel == null || virtualCamera == null || uiCamera == null || uiCanvas == null)
                return;

            // Calculate scale from head landmarks
            float headWidth = Vector3.Distance(headData.LeftEar, headData.RightEar);
            float headHeight = Vector3.Distance(headData.Nose, (headData.LeftEar + headData.RightEar) / 2);
            // Averages the two size ratios. A width of 0.0008 and a height of 0.0004 against
            // references of 0.0004 give (2 + 1) / 2 = 1.5.
            scaleFactor = (headWidth / referenceHeadWidth + headHeight / referenceHeadHeight ) / 2;

            // Compute target rotation based on head orientation
            Quaternion targetRotation = GetTargetRotation();
            // Re-orient model, its default orientation differs from the tracked head.
            targetRotation = Quaternion.Euler(deltaRotation) * targetRotation ;
            // The Lerp factor is deltaTime times smoothSpeed, so at 60 fps and speed 10 the model
            // covers about a sixth of the remaining gap each frame. Lerp clamps factors above 1.
            headModel.rotation = Quaternion.Lerp(headModel.rotation, targetRotation, Time.deltaTime * smoothSpeed);

            // Calculate position based on the nose landmark
            Vector3 normalizedPosition = new Vector3(
                Screen.width * headData.Nose.x * positionMultiplier.x,
                Screen.height * (1 - headData.Nose.y) * positionMultiplier.y,
                depthOffset // Adjust this to match your model's scale and position
            );

            // Convert screen space position to world space
            Vector3 worldPosition = uiCamera.ScreenToWorldPoint(normalizedPosition);
            // With the defaults, -0.05 times a scale of 1.5 shifts the model 0.075 units against
            // its up axis.
            worldPosition += targetRotation * Vector3.up * nabijanjeOcalica * scaleFactor;
            headModel.position = Vector3.Lerp(headModel.position, worldPosition, Time.deltaTime * smoothSpeed);
            
            Vector3 scaleVector = Vector3.one * scaleFactor;
            headModel.localScale = Vector3.Lerp(headModel.localScale, scaleVector, Time.deltaTime * smoothSpeed);
        }

        /// <summary>
        /// Maps the input linearly into 0 to 1 and clamps it. For example, 5 between 0 and 10 gives
        /// 0.5. Equal bounds return 0.
        /// </summary>
        public float Normalize(float inputValue, float minValue, float maxValue)
        {
            // Handle the case where minValue and maxValue are the same to avoid division by zero
            if (Mathf.Approximately(minValue, maxValue))
            {
                return 0f; 
            }

            // Calculate the normalized value and clamp it between 0 and 1
            float normalizedValue = (inputValue - minValue) / (maxValue - minValue);
            return Mathf.Clamp01(normalizedValue);
        }
        
        /// <summary>
        /// Each Euler axis takes whichever tracked angle is configured for it. The defaults give x
        /// from yaw, y from roll and z from negated pitch.
        /// </summary>
        private Quaternion GetTargetRotation()
        {
            float x = GetRotation(headData, X, XInverted);
            float y = GetRotation(headData, Y, YInverted);
            float z = GetRotation(headData, Z, ZInverted);

            return Quaternion.Euler(x, y, z);
        }

        /// <summary>
        /// An inverted axis has its angle negated.
        /// </summary>
        private float GetRotation(HolisticLandmarkHeadData headData, Options option, bool inverted)
        {
            float val = 0;
            switch (option)
            {
                case Options.Pitch:
                    val = headData.Pitch;
                    break;
                case Options.Yaw:
                    val = headData.Yaw;
                    break;
                case Options.Roll:
                    val = headData.Roll;
                    break;
            }

            if (!inverted)
            {
                return val;
            }
            return  -1.0f * val;
        }

        public enum Options
        {
            Pitch,
            Yaw,
            Roll
        }
    }
}
