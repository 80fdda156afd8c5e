// Stand-in for Unity's Screen, Resolution, QualitySettings (names from QualitySettings.json), Graphics tier, SystemInfo, Camera, Canvas and CanvasGroup: plain state.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;

        public double value => denominator == 0 ? 0 : (double)numerator / denominator;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public RefreshRate refreshRateRatio => new RefreshRate { numerator = (uint)refreshRate, denominator = 1 };

        public override string ToString()
        {
            return $"{width} x {height} @ {refreshRate}Hz";
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity lists the modes the monitor supports, but this stub always offers these four, each
        /// at 60 Hz.
        /// </summary>
        private static readonly Resolution[] _resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 }
        };

        public static Resolution[] resolutions => _resolutions.ToArray();
        public static Resolution currentResolution { get; private set; }
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; }

        /// <summary>
        /// Unity applies a resolution change when the current frame ends. This stub updates width,
        /// height, mode and currentResolution at once, and always reports 60 Hz.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
            fullScreen = fullscreenMode != FullScreenMode.Windowed;
            currentResolution = new Resolution { width = width, height = height, refreshRate = 60 };
        }

        internal static void ResetState()
        {
            Resolution startResolution = _resolutions[_resolutions.Length - 2];
            SetResolution(startResolution.width, startResolution.height, FullScreenMode.FullScreenWindow);
        }
    }

    public static class QualitySettings
    {
        private static string[] _names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int _level = 3;

        public static string[] names => _names.ToArray();

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            _level = Mathf.Clamp(index, 0, _names.Length - 1);
        }

        internal static void Read()
        {
            string file = Path.Combine(Application.dataPath ?? "", "QualitySettings.json");
            if (!File.Exists(file))
            {
                return;
            }
            JObject json = JObject.Parse(File.ReadAllText(file));
            if (json["names"] is JArray names)
            {
                _names = names.Select(n => (string)n).ToArray();
            }
            _level = Mathf.Clamp((int?)json["current"] ?? _level, 0, _names.Length - 1);
        }

        internal static void ResetState()
        {
            _names = new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
            _level = 3;
        }
    }

    public static class Graphics
    {
        public static GraphicsTier activeTier { get; set; } = GraphicsTier.Tier3;
    }

    // The machine as the stand-in reports it (the device name is settable so a run can pose as another GPU).
    public static class SystemInfo
    {
        /// <summary>
        /// Unity reports the real hardware, but here most values are fixed. Only memory, processor
        /// count and operating system come from the .NET runtime, and processorType gives the
        /// process architecture rather than a processor name.
        /// </summary>
        public static string graphicsDeviceName { get; set; } = "Stand-in GPU";
        public static int graphicsDeviceID => 0;
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
        public static string graphicsDeviceVendor => "Stand-in";
        public static string graphicsDeviceVersion => "Stand-in 1.0";
        public static int graphicsMemorySize => 4096;
        public static bool graphicsMultiThreaded => true;
        public static int graphicsShaderLevel => 50;
        public static long maxGraphicsBufferSize => 2147483648L;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorFrequency => 0;
        public static int processorCount => Environment.ProcessorCount;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor = Color.black;

        // The first enabled camera tagged MainCamera.
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        // A pinhole camera at the transform looking down its forward axis (z of the point = distance in front).
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float scale = 2f * position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Max(1, Screen.height);
            return transform.TransformPoint(new Vector3((position.x - Screen.width / 2f) * scale, (position.y - Screen.height / 2f) * scale, position.z));
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsTier
    {
        Tier1 = 0,
        Tier2 = 1,
        Tier3 = 2
    }

    public enum GraphicsDeviceType
    {
        Direct3D11 = 2,
        Null = 4,
        OpenGLCore = 17,
        Direct3D12 = 18,
        Metal = 16,
        Vulkan = 21
    }
}
