using Castle.Core.Internal;
using GameCreator.Runtime.Common;
using SydaNex.Audio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.UI;
using SydaNex.Dialogues;
using SydaNex.Settings;
using Object = UnityEngine.Object;
using TordeLix.ScriptableObjects;
using SydaNex.Managers;
using SydaNex.GraphicsManagement;

namespace SydaNex.Scene
{
    /// <summary>
    /// Central place that manages scene initialization. Each scene will have its own set of dependencies (like localization) that
    /// need to initialized - since some of them are initialized by monobehaviour components on the game object in scene (Localization
    /// being a good example). Hence, this script subscribes to the scene application life cycle, and some challenges with things that
    /// need to be loaded could be challenging. However, from the engineering standpoint, this script is a first place to subscribe to new
    /// application scenes and handle object initialization for that scene)
    /// </summary>
    public static class SceneLifecycleManager
    {
        /// <summary>
        /// Shared full-screen black overlay, created lazily by ToggleBlackOverlay and reused across
        /// calls.
        /// </summary>
        static GameObject blackOverlayCanvas;

        static string _lastSceneLoaded;
        static string lastSceneLoaded;
        /// <summary>
        /// Real-time timestamp of when each scene became active. The key is the scene name, so
        /// scenes with the same name share one entry.
        /// </summary>
        static Dictionary<string, float> _dictSceneTimestamps = new Dictionary<string, float>();
        
        public static  event Action<string,float> EventOnSceneFinished;
        public static event Action<string> EventOnSceneStarted;

        /// <summary>
        /// Runs once after the first scene has loaded. Localization is completed first so that the
        /// scene handlers can read locales synchronously.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void Subscribe()
        {


            InitializeLocalization();

            Printer.Info("SCENE LIFECYCLE MANAGER: subscribing!");
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
            SceneManager.activeSceneChanged += OnActiveSceneChanged;

            //This will enforce that the audio is properly loaded - especially if events are issued later or timing is critical
            var ai = Singleton<AudioManagerDRALETO>.Instance;
            //This will enforce that the game state is loaded (if previously set).
            var gi = Singleton<GameManager>.Instance;

        }

        public static void InitializeLocalization()
        {
            Debug.Log("Initializing Localization...");
            // WaitForCompletion blocks the main thread until initialization and both preloads
            // finish. LoadLanguage depends on this, because it reads locales without awaiting.
            LocalizationSettings.InitializationOperation.WaitForCompletion();

            LocalizationSettings.AssetDatabase.PreloadOperation.WaitForCompletion();
            LocalizationSettings.StringDatabase.PreloadOperation.WaitForCompletion();

            Debug.Log("Localization Initialized Successfully!");

        }



        /// <summary>
        /// Enabling always snaps the alpha to 1, even in the middle of a fade. Disabling never
        /// creates the overlay.
        /// </summary>
        public static void ToggleBlackOverlay(bool enable)
        {
            if (enable)
            {
                // If black overlay does not exist, create it
                if (blackOverlayCanvas == null)
                {
                    CreateBlackOverlay();
                }

                // Enable the black overlay and ensure it's visible
                blackOverlayCanvas.SetActive(true);


                // Check if CanvasGroup exists, and set alpha to 1 instantly.
                if (blackOverlayCanvas.TryGetComponent(out CanvasGroup canvasGroup))
                {

                    canvasGroup.alpha = 1f; // Instantly set to fully black
                }
            }
            else
            {
                // Hide the black overlay when not needed
                if (blackOverlayCanvas != null)
                {
                    blackOverlayCanvas.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Builds an overlay canvas holding a stretched black image. Fade animates its CanvasGroup.
        /// </summary>
        static void CreateBlackOverlay()
        {
            // Create the canvas for the black overlay
            blackOverlayCanvas = new GameObject("BlackOverlayCanvas");


            // Add Canvas component and set its sort order to a high value (to ensure it's on top)
            Canvas canvas = blackOverlayCanvas.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay; // Make sure it's a screen-space overlay


            // Add CanvasScaler component
            blackOverlayCanvas.AddComponent<CanvasScaler>();

            // Add GraphicRaycaster component (necessary for some GUI functionality)
            blackOverlayCanvas.AddComponent<GraphicRaycaster>();

            // Add CanvasGroup component (this is required for controlling alpha)
            blackOverlayCanvas.AddComponent<CanvasGroup>();

            // Create a black Image if it doesn't exist
            GameObject imageGameObject = new GameObject("BlackOverlayImage");


            // With worldPositionStays false, the image takes the canvas-local layout instead of
            // keeping a world position.
            imageGameObject.transform.SetParent(blackOverlayCanvas.transform, false); // Set its parent to the canvas

            // Add Image component to display the black overlay image
            Image image = imageGameObject.AddComponent<Image>();
            image.color = Color.black; // Set the image color to black

            // Stretch the image to cover the whole screen
            RectTransform rectTransform = image.GetComponent<RectTransform>();
            // Anchors from 0 to 1 with zero offsets make the rect match the parent at any
            // resolution.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
        }
        static void OnActiveSceneChanged(UnityEngine.SceneManagement.Scene oldScene, UnityEngine.SceneManagement.Scene newScene)
        {
            string oldSceneName = oldScene.name;
            string newSceneName = newScene.name;
            Printer.Info("NEW ACTIVE SCENE: " + oldSceneName + " -> " + newSceneName);


            // The old name is empty on the first activation, so timing and the events are skipped.
            // Example: A stamped at 10.0 and the change at 70.5 gives EventOnSceneFinished("A",
            // 60.5). If the old scene was never stamped, the default 0 gives the time since
            // startup.
            if (!oldSceneName.IsNullOrEmpty())
            {
                float currentTime = Time.realtimeSinceStartup;
                float oldTime = Time.realtimeSinceStartup - _dictSceneTimestamps.GetValueOrDefault(oldSceneName);
                _dictSceneTimestamps[newSceneName] = currentTime;


                // The start event is raised before the finish event.
                EventOnSceneStarted?.Invoke(newSceneName);
                EventOnSceneFinished?.Invoke(oldSceneName, oldTime);
            }


                // If the game descriptor is not ready yet, initialization waits on the loaded
                // event with this newScene captured.
                if (Singleton<GameManager>.Instance.GameDescriptorAvailable)
                {
                    InitScene(newScene, Singleton<GameManager>.Instance.GameDescriptor);
            }
            else
            {
                // wait for the game descriptor to be loaded to make decisions

                Singleton<Managers.GameManager>.Instance.EventOnGameDescriptorLoaded += (desc) =>
                {
                    InitScene(newScene, desc);
                };
            }
        }


        /// <summary>
        /// Returns a task for player scenes and null otherwise. The caller here discards the
        /// result. Paths are lowercased so that case differences do not matter. Descriptor paths
        /// must be full asset paths like scene.path, e.g. "Assets/.../X.unity".
        /// </summary>
        static Task InitScene(UnityEngine.SceneManagement.Scene scene, GameDescriptor gameDescriptor)
        {
            string path = scene.path.ToLower();
            string name = scene.name.ToLower();

            string profileScenePath = gameDescriptor.UIDescriptor.ProfileScene.ToLower();
            string splashScenePath = gameDescriptor.UIDescriptor.SplashScene.ToLower();
            string mainScenePath = gameDescriptor.UIDescriptor.MainScene.ToLower();
            string tocScenePath = gameDescriptor.UIDescriptor.TOCScene.ToLower();

            Printer.Info("Initializing scene: " + path);
            string folder = Path.GetDirectoryName(path); // Get folder from the path
            folder = folder.ToLower();


            AudioDescriptor audioDesc = gameDescriptor.AudioDescriptor;

            AudioClip[] listToPlay = null;
            // The order of the checks matters because name matching uses substrings. A scene named
            // "MainQuiz" contains "main" and gets menu music before the quiz check is reached.
            if (path.Equals(splashScenePath) || name.Contains("splash"))
            {
                listToPlay = audioDesc.BGMSplash;
            }
            else if (path.Equals(mainScenePath) || path.Equals(profileScenePath) || name.Contains("main") || name.Contains("profile"))
            {
                listToPlay = audioDesc.BGMMenu;
            }
            else if (Singleton<Managers.GameManager>.Instance.GameDescriptor.QuizDescriptors.Select(quiz => quiz.ScenePath.ToLower()).ToList().Contains(path))
            {
                listToPlay = audioDesc.BGMQuiz;
            }
            else if ((folder.Contains("Game".ToLower()) || Singleton<Managers.GameManager>.Instance.GameDescriptor.WorldDescriptors.Select(wd => wd.ScenePath.ToLower()).ToList().Contains(path)))
            {
                listToPlay = audioDesc.BGMInGame;
            }
            // listToPlay is still null when no rule matched, and null is passed on.
            Singleton<AudioManagerDRALETO>.Instance.PlayBackgroundMusic(listToPlay);



            // is this a world scene? 
 

            if (gameDescriptor.WorldDescriptors.Select(wd => wd.ScenePath.ToLower()).ToList().Contains(path))
            {

               return InitPlayerScene();
            }
             if (Singleton<Managers.GameManager>.Instance.GameDescriptor.QuizDescriptors.Select(quiz => quiz.ScenePath.ToLower()).ToList().Contains(path) || path.Equals(mainScenePath))
            {
                // check player
                // its a player scene and quiz scene
                return InitPlayerScene(false);

            }
            else if (path.Equals(profileScenePath) || path.Equals(splashScenePath) || path.Equals(tocScenePath))
            {
                // this is a profile scene - no need to check player
               InitGlobalScene();

            }

   


            return null;
        }


        //-------------------------------------------------
        //  BLOCK to deal with scenes in general things
        //-------------------------------------------------

        static void InitGlobalScene()
        {
            // The overlay is shown fully black first, then faded out over FadeIn's default 3
            // seconds.
            ToggleBlackOverlay(true);
            LoadLanguage(SettingsManager.Level.Global);
            FadeIn(blackOverlayCanvas.GetComponent<CanvasGroup>());
        }

        /// <summary>
        /// The overlay stays black until the save load or restart has been awaited.
        /// </summary>
        static async Task InitPlayerScene(bool loadGameCreatorGame = true)
        {
            ToggleBlackOverlay(true);
            LoadLanguage(SettingsManager.Level.Player);
            // check for the creprkan
            PlayerDescriptor player = Singleton<Managers.GameManager>.Instance.GlobalData.LastCeprkanPlayer;

            if(player == null)
            {
                Printer.Error("Cannot find the last ceprkan player, probably in DEV mode without info saved last ceprkan player, be careful!");
                // After a default player is created, the player is read again. The recursive call
                // then takes the else branch, so the overlay and language steps run a second time.
                Singleton<UI.ProfileManager>.Instance.CreateDefaultPlayer();
                player = Singleton<Managers.GameManager>.Instance.GlobalData.LastCeprkanPlayer;

                
                if(player == null)
                {
                    Printer.Error("cannot operate without current player");
                    // Application.Quit is ignored in the editor, and returning leaves the overlay
                    // black.
                    Application.Quit();
                    return;
                }
                await InitPlayerScene(loadGameCreatorGame);
                return;

            }
            else
            {
                if (loadGameCreatorGame)
                {
                    int slot = player.SaveSlot;
            
                    // An existing save at the player's slot is loaded. Otherwise the active scene
                    // restarts by build index.
                    if (Singleton<SaveLoadManager>.Instance.HasSaveAt(slot))
                    {
                        await LoadGame(slot);
                    }
                    else
                    {

                        await Singleton<SaveLoadManager>.Instance.Restart(SceneManager.GetActiveScene().buildIndex);
                    }

                }
            }


            FadeIn(blackOverlayCanvas.GetComponent<CanvasGroup>());
            Singleton<GraphicsService>.Instance.Reload();

        }


        public static event Action EventFreezeGame;
        public static void FreezeGame()
        {
            
            // Scaled time stops here. Fade uses unscaledDeltaTime, so fades still run while the
            // game is frozen.
            Time.timeScale = 0; 
            Singleton<AudioManagerDRALETO>.Instance.FreezeGame();

            // Raised only on freeze. UnfreezeGame raises no matching event.
            EventFreezeGame?.Invoke();
        }


        public static void UnfreezeGame()
        {
            // Resets to 1, not to the previous value. A scale of 0.5 before freezing becomes 1
            // after unfreezing.
            Time.timeScale = 1; 
            Singleton<AudioManagerDRALETO>.Instance.UnfreezeGame();

        }



        //---------------------------------
        //  LOAD SAVE LOGIC FOR GAME
        //---------------------------------

        static async Task LoadGame(int slot)
        {
            // The name is captured before awaiting, because the load may change the active scene.
            string scene = SceneManager.GetActiveScene().name;
            Printer.Info("Loading game at "  + slot +  " for scene: " + SceneManager.GetActiveScene().name);
            await Singleton<SaveLoadManager>.Instance.Load(slot); 
            Printer.Info("Game loaded at " + slot);

            _lastSceneLoaded = scene;
        }


        static async Task SaveGame(int slot)
        {
            Printer.Info("Initial game saving at " + slot );
            await Singleton<SaveLoadManager>.Instance.Save(slot);
            Printer.Info("Initial game save complete at " + slot);


        }

        //---------------------------------
        //  LANGUAGE LOGIC 
        //---------------------------------
       
        public static void LoadLanguage(SettingsManager.Level level)
        {
            UnityEngine.Localization.Locale locale = SettingsManager.GetCurrentLanguageLocale(level);
            Printer.Info($"Setting the {level} language to: " + locale.LocaleName);
            // On first use the resolved locale is persisted for this level. Afterwards it is only
            // applied.
            if (!SettingsManager.IsLanguageSet(level))
            {
                Printer.Info("Initial language save: " + locale.LocaleName);
                SettingsManager.SetLanguageLocale(locale, level);

            }
            else
            {
                SettingsManager.SetLocale(locale);
            }
            
        }
        static void OnSceneUnloaded(UnityEngine.SceneManagement.Scene scene)
        {
            Printer.Info("SCENE UNLOADED: " + scene.name);
        }
        static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode loadMode)
        {
            Printer.Info($"SCENE LOADED: {scene.name} in mode: {loadMode}");
            // Only single-mode loads count. Loading the same scene twice in a row clears the
            // value: A, B, B gives "B", then null.
            if(loadMode != LoadSceneMode.Additive)
            {
                if (!scene.name.Equals(lastSceneLoaded))
                {
                    lastSceneLoaded = scene.name;
                }
                else
                {
                    lastSceneLoaded = null;
                }
            }
            
          
            
            

        }




        //-----------------------------
        //--------MICS FADE OUT
        //-----------------------------




        public static void ResetBlack()
        {
            // Drops the reference without destroying the object. The next enable creates a fresh
            // overlay.
            blackOverlayCanvas = null;

        }
        /// <summary>
        /// Fades alpha from 1 to 0 over duration seconds of unscaled time.
        /// </summary>
        public static Coroutine FadeIn(CanvasGroup canvas, float duration = 3f)
        {
            string scene = SceneManager.GetActiveScene().name;

            Printer.Info("SCENE FADE IN: " + scene);

            return CoroutineHandler.StartStaticCoroutine(Fade(canvas, 1f, 0f, duration));
          

        }



      
        static IEnumerator Fade(CanvasGroup fadeCanvasGroup, float startAlpha, float endAlpha, float duration)
        {


            float elapsed = 0f;
            // With a duration of 0 or less the loop is skipped and the end state is applied at
            // once. At 3 s and 0.016 s frames this takes about 188 frames. Mathf.Lerp clamps the
            // last t above 1.
            while (elapsed < duration)

            {

                elapsed += Time.unscaledDeltaTime;

                float t = elapsed / duration;

                fadeCanvasGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, t);

                yield return null;

            }

            fadeCanvasGroup.alpha = endAlpha;

            // Deactivates the object holding the group. For the overlay that is its root, which
            // ToggleBlackOverlay(true) reactivates.
            fadeCanvasGroup.gameObject.SetActive(false);
        }







        /// <summary>
        /// Expects t from 0 to 1. Examples: t=0.25 gives 0.125, t=0.75 gives 0.75, and t=1 gives 1.
        /// </summary>
        private static float EaseDominantStart(float t)

        {

            if (t < 0.5f)

            {

                return t * t * 2f; // Fast ease-in

            }

            else

            {

                return 1f - Mathf.Pow(1f - 2f * (t - 0.5f), 2f); // Ease-out

            }

        }

        /// <summary>
        /// Builds a separate fade canvas with the image on the canvas object itself, so it covers
        /// the screen.
        /// </summary>
        static CanvasGroup CreateFadeCanvas()

        {

            GameObject full = new GameObject("Fade");
            GameObject go = new GameObject("FadeCanvas");

            go.transform.parent = full.transform;

            Canvas canvas = go.AddComponent<Canvas>();

            canvas.renderMode = RenderMode.ScreenSpaceOverlay;



            CanvasGroup group = go.AddComponent<CanvasGroup>();

            CanvasScaler scaler = go.AddComponent<CanvasScaler>();

            GraphicRaycaster raycaster = go.AddComponent<GraphicRaycaster>();



            Image image = go.AddComponent<Image>();

            image.color = Color.black;



            group.alpha = 0f;

            // At alpha 0 the group is invisible but still blocks raycasts, so UI clicks under it
            // are caught.
            group.blocksRaycasts = true;



            return group;

        }

    }
}
