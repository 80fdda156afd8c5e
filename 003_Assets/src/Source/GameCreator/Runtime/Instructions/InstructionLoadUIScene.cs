/*
 * Loads a UI scene chosen by an enum. It finds the first GameManager among loaded objects, follows
 * its GameDescriptor to the UIDescriptor, and maps the selected UIScene value to that descriptor's
 * scene name. The scene is then loaded with SceneManager.LoadScene, which by default replaces the
 * currently loaded scenes. A null GameManager, descriptor or scene name ends the instruction
 * quietly, without loading or logging.
 */
using GameCreator.Runtime.Common;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    [Version(0, 1, 1)]

    [Title("Load UI Scene")]
    [Description("Loads an UI scene")]

    [Category("DRALETO/Scenes/Load UI scene")]

    [Keywords("UI", "scene", "load")]
    [Image(typeof(IconCharacterInteract), ColorTheme.Type.Blue)]
    public class InstructionLoadUIScene : Instruction
    {
        /// <summary>
        /// Defaults to the main UI scene.
        /// </summary>
        [SerializeField] private SydaNex.UI.UIScene _uiScene = SydaNex.UI.UIScene.MAIN;
        // PROPERTIES: ----------------------------------------------------------------

        public override string Title => $"Load {this._uiScene} scene";

        // RUN METHOD: ----------------------------------------------------------------

        protected override Task Run(Args args)
        {
            // The GameManager is searched on every run, not cached.
            SydaNex.Managers.GameManager gameManager = UnityEngine.Object.FindFirstObjectByType<SydaNex.Managers.GameManager>();
            if (gameManager == null) return DefaultResult;

            TordeLix.ScriptableObjects.GameDescriptor gameDescriptor = gameManager.GameDescriptor;
            if (gameDescriptor == null) return DefaultResult;

            TordeLix.ScriptableObjects.UIDescriptor uiDescriptor = gameDescriptor.UIDescriptor;
            if (uiDescriptor == null) return DefaultResult;

            // Stays null for any enum value without a matching case below, which results in no
            // load.
            string sceneToBeLoaded = null;
            switch (this._uiScene)
            {
                case SydaNex.UI.UIScene.INTRO_SPLASH:
                    sceneToBeLoaded = uiDescriptor.SplashScene;
                    break;
                case SydaNex.UI.UIScene.LOADING:
                    sceneToBeLoaded = uiDescriptor.LoadingScene;
                    break;
                case SydaNex.UI.UIScene.MAIN:
                    sceneToBeLoaded = uiDescriptor.MainScene;
                    break;
                case SydaNex.UI.UIScene.PROFILE:
                    sceneToBeLoaded = uiDescriptor.ProfileScene;
                    break;
                case SydaNex.UI.UIScene.TOC:
                    sceneToBeLoaded = uiDescriptor.TOCScene;
                    break;
                default:
                    break;
            }

            // Guards against a descriptor field that is unset or a value that has no case.
            if (sceneToBeLoaded == null) return DefaultResult;

            // Loaded by scene name, so the descriptor's string must match a scene name known to
            // the build.
            SceneManager.LoadScene(sceneToBeLoaded);

            return DefaultResult;
        }
    }
}
