using GameCreator.Runtime.Common;
using SydaNex.Dialogues;
using UnityEngine;
using UnityEngine.InputSystem;

namespace SydaNex.Input
{
    /// <summary>
    /// This monobehavior will contain and manage (enable/disable) all application input event systems on a central place in
    /// the application. This system will be used to control player gaining control over the character etc.
    /// </summary>
    public class InputManager : Singleton<InputManager>
    {
        //Gameplay input map, containing all the input maps for the game.
        InputActionMap _gameplayInputMap;
        //UI input map, containing all the input maps for the UI in the game.
        InputActionMap _uiInputMap;

        public const string INPUT_PATH = "InputAction";

        System.Type type = typeof(InputManager);

        /// <summary>
        /// Runs when the singleton is created, so the asset is loaded only once per instance.
        /// </summary>
        protected override void OnCreate()
        {
            // The path is relative to any Resources folder and has no file extension, so the asset
            // must be named InputAction.
            InputActionAsset asset = Resources.Load<InputActionAsset>(INPUT_PATH);
            //see if found by load - must be in "Resources" folder
            if (asset == null)
            {
                Printer.Warning(type, "Input action asset 'InputAction' cannot be found in any of Resources folder under Assets. Will not be able to control the game!");
                // Returning here leaves both maps null. Every Enable and Disable call below then
                // does nothing, because of the null-conditional operator.
                return;
            }
            // The map names must match the asset. A missing map is only logged, and its calls
            // below become no-ops.
            _gameplayInputMap = asset.FindActionMap("Gameplay"); 
            _uiInputMap = asset.FindActionMap("UI");

            if (_uiInputMap == null)
                Printer.Warning("Cannot find UI input map!");

            if (_gameplayInputMap== null)
                Printer.Warning("Cannot find gameplay input map");

        }

        //will enable the UI actions
        public void EnableUIInput()
        {
            _uiInputMap?.Enable();
        }
        //will disable the UI actions

        public void DisableUIInput()
        {
            _uiInputMap?.Disable();
        }

        //will enable the game actions

        public void EnableGameplayInput()
        {
            _gameplayInputMap?.Enable();
        }

        //will disable the game action
        public void DisableGameplayInput()
        {
            _gameplayInputMap?.Disable();
        }
        /// <summary>
        /// Will disable the controls coming from game so the player dont walk around during the dialogues
        /// </summary>
        /// 
        public void OnStaticDialogueStarted()
        {
            Printer.Info("Configuring input for dialogue");
            // Only the gameplay map is disabled. The UI map is left as it is during the dialogue.
            DisableGameplayInput();
        }

        /// <summary>
        /// This will enable back the control over the gameplay after the dialogue is completed
        /// </summary>
        public void OnStaticDialogueFinished()
        {
            Printer.Info("Configuring input for gameplay after dialogue is finished");

            EnableGameplayInput();

        }
    }
}
