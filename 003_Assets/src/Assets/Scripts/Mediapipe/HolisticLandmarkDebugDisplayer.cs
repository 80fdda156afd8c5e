/*
 * Every frame, writes the tracked head's left ear, nose and right ear coordinates grouped by axis
 * into the attached TextMeshPro label, with three decimals, followed by yaw, roll and pitch with
 * one decimal.
 */
using GameCreator.Runtime.Common;
using TMPro;
using UnityEngine;

namespace SydaNex.AR.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class HolisticLandmarkDebugDisplayer : MonoBehaviour
    {
        private TextMeshProUGUI _label;
        private HolisticLandmarkHeadData _headData;

        void Awake()
        {
            _label = GetComponent<TextMeshProUGUI>();
            // Caches the singleton in Awake, so Update reads the same instance every frame.
            _headData = Singleton<HolisticLandmarkHeadData>.Instance;
        }

        void Update()
        {
            string tekst = "";

            tekst += string.Format("POSITION X={0:F3} {1:F3} {2:F3}, Y={3:F3} {4:F3} {5:F3}, Z={6:F3} {7:F3} {8:F3} --- Y={9:F1}, R={10:F1}, P={11:F1}",
                _headData.LeftEar.x, _headData.Nose.x, _headData.RightEar.x,
                _headData.LeftEar.y, _headData.Nose.y, _headData.RightEar.y,
                _headData.LeftEar.z, _headData.Nose.z, _headData.RightEar.z,
                _headData.Yaw, _headData.Roll, _headData.Pitch);

            _label.text = tekst;
        }
    }
}
