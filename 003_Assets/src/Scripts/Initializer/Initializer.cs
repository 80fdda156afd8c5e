/*
 * Sets up the scene camera's post-processing when the scene starts. On Awake it finds the first
 * active MainCamera, records whether an object named by GAIA_TERRAINS exists, and then sets the
 * camera's PostProcessLayer from the GraphicsService PostProcessing flag. UpdateAdvancedSettings
 * can be called again later to re-apply a new flag, and it does nothing if Awake found no camera.
 * The class also has standalone helpers: one reloads audio, one points a compass at the player,
 * and three log hardware details through Printer.
 */
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Common;
using SydaNex.Audio;
using SydaNex.GraphicsManagement;
using TordeLix.Extensions;
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

using Object = UnityEngine.Object;


namespace SydaNex.Initializer
{ 
    /// <summary>
    /// Various initializers that need to be enforced on scenes should live here. Awkward place for this class is in gerenal,
    /// but some specific base game settings (like game descriptor asset) should be included via prefab on scenes. In those cases should be
    /// handled here.
    /// </summary>
    public class Initializer : MonoBehaviour
    {
        private const string GAIA_TERRAINS = "Gaia Terrains";
        MainCamera _mainCamera;

        bool _gaiaFound;

        void Awake()
        {
            ConfigureCamera();
        }
        void ConfigureCamera()
        {
            // FindFirstObjectByType skips inactive objects and returns null when nothing matches.
            // The lookup runs only once, in Awake, so a camera added later is never picked up.
            _mainCamera = UnityEngine.Object.FindFirstObjectByType<MainCamera>();
            if(_mainCamera == null)
            {
                Printer.Error("Cannot find a main camera by GC, problem");
                // Returning early skips the Gaia check and the post-processing setup and leaves
                // _mainCamera null, so every later UpdateAdvancedSettings call returns at once.
                return;
                
            }


            // This line runs only after a camera was found, so _gaiaFound stays at its default
            // false whenever the camera lookup failed.
            _gaiaFound = GameObject.Find(GAIA_TERRAINS) != null;


            // This is the first sync: the PostProcessing flag on the GraphicsService singleton
            // decides whether the camera starts with post-processing on.
            UpdateAdvancedSettings(Singleton<GraphicsService>.Instance.PostProcessing);
        }


        /// <summary>
        /// Can be called any time after Awake to switch post-processing; a true or false value
        /// passes straight through to the camera's GameObject.
        /// </summary>
        public void UpdateAdvancedSettings(bool enable)
        {
            if (_mainCamera == null)
            {
                return;  
            }

            SetEnabledCameraComponents(_mainCamera.gameObject, enable);


        }




        /// <summary>
        /// Works on the camera's GameObject rather than the MainCamera component, so it acts on the
        /// PostProcessLayer that TrySetActiveComponent finds on that object.
        /// </summary>
        void SetEnabledCameraComponents(GameObject go, bool enabled)
        {
            go.TrySetActiveComponent<PostProcessLayer>(enabled);
        }


        // Start is called before the first frame update
        void Start()
        {

        }
        /// <summary>
        /// Static, so callers need no Initializer instance; it only forwards to the Reload of the
        /// audio manager singleton.
        /// </summary>
        public static void ReloadAudio()
        {

            Singleton<AudioManagerDRALETO>.Instance.Reload();

        }



        // Update is called once per frame
        void Update()
        {

        }
        private void OnDestroy()
        {
           
        }






        void Load()
        {
            
        }



        //--------------
        // Reusable MISC things

        public void InitializeCompass(CompassNavigatorPro.CompassPro compass)
        {


            // Assigns the player transform that ShortcutPlayer holds at the moment of the call;
            // the compass keeps that reference and is not updated by this class afterwards.
            compass.follow = ShortcutPlayer.Transform;
        }



        //----------
        // REPORTING block

        public void GraphicsReport()
        {
            // Each report prints one header line and then one Printer.Info line per value, all
            // read from Unity's SystemInfo.
            Printer.Info("-----GRAPHICS REPORT:");

            Printer.Info(string.Format("ID: {0}", SystemInfo.graphicsDeviceID));
            Printer.Info(string.Format("NAME : {0}", SystemInfo.graphicsDeviceName));
            Printer.Info(string.Format("TYPE : {0}", SystemInfo.graphicsDeviceType));
            Printer.Info(string.Format("VENDOR : {0}", SystemInfo.graphicsDeviceVendor));
            Printer.Info(string.Format("VERSION : {0}", SystemInfo.graphicsDeviceVersion));
            // SystemInfo gives graphicsMemorySize in megabytes.
            Printer.Info(string.Format("MEMORY SIZE : {0}", SystemInfo.graphicsMemorySize));
            Printer.Info(string.Format("MULTI THREADED : {0}", SystemInfo.graphicsMultiThreaded));
            Printer.Info(string.Format("SHADER LEVEL : {0}", SystemInfo.graphicsShaderLevel));
            Printer.Info(string.Format("MAX GRAPHICS BUFFER SIZE : {0}", SystemInfo.maxGraphicsBufferSize));

        }

        public void RAMReport()
        {
            Printer.Info("-----RAM REPORT:");

            // systemMemorySize is in megabytes; processorFrequency below is in MHz.
            Printer.Info(string.Format("SYSTEM MEMORY: {0}", SystemInfo.systemMemorySize));
        }
        public void ProcessorReport()
        {
            Printer.Info("-----PROCESSOR REPORT:");

            Printer.Info(string.Format("TYPE: {0}", SystemInfo.processorType));
            Printer.Info(string.Format("FREQUENCY: {0}", SystemInfo.processorFrequency));
            Printer.Info(string.Format("COUNT: {0}", SystemInfo.processorCount));
        }
    }
}
