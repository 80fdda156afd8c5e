/*
 * Terms-of-consent screen with three choices, each written to the global settings data and
 * announced through a static event. Full acceptance sets the full flag. Limited acceptance sets
 * the limited flag and clears the full one. Both then load the main scene from the game
 * descriptor's UI descriptor. Quit clears both flags and quits the application.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerTOC : MonoBehaviour
    {
        [SerializeField]
        private Button _buttonAcceptFull; 
        [SerializeField]
        private Button _buttonAcceptLimited;
        [SerializeField]
        private Button _buttonQuit;

        private MenuScreen _menuScreen;
        public static event Action EventTOCAcceptFull;
        public static event Action EventTOCAcceptLimited;
        public static event Action EventTOCReject;

        private void Start()
        {
            _menuScreen = GetComponent<MenuScreen>();
            _buttonAcceptFull.onClick.AddListener(() =>
            {
                // The flag is set before the event fires, so subscribers see the accepted state.
                Singleton<GameManager>.Instance.GlobalData.SettingsData.CompliantWithTOCFull = true;

                EventTOCAcceptFull?.Invoke();
                var descriptor = Singleton<GameManager>.Instance.GameDescriptor;
                SceneTransitionManager.LoadSceneWithLoadingScreen(descriptor, descriptor.UIDescriptor.MainScene);
            });
            _buttonAcceptLimited.onClick.AddListener(() =>
            {
                Singleton<GameManager>.Instance.GlobalData.SettingsData.CompliantWithTOCLimited = true;
                // Limited and full are kept exclusive when limited is chosen. Choosing full does
                // not clear the limited flag.
                Singleton<GameManager>.Instance.GlobalData.SettingsData.CompliantWithTOCFull = false; // In case it was enabled
                EventTOCAcceptLimited?.Invoke();
                var descriptor = Singleton<GameManager>.Instance.GameDescriptor;
                SceneTransitionManager.LoadSceneWithLoadingScreen(descriptor, descriptor.UIDescriptor.MainScene);
            });
            _buttonQuit.onClick.AddListener(() => {
                // Here the event fires before the flags are cleared, so subscribers still see the
                // previous flags.
                EventTOCReject?.Invoke();
                Singleton<GameManager>.Instance.GlobalData.SettingsData.CompliantWithTOCLimited = false;
                Singleton<GameManager>.Instance.GlobalData.SettingsData.CompliantWithTOCFull = false;
                // Application.Quit has no effect when running inside the Unity editor.
                Application.Quit();
            });
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
