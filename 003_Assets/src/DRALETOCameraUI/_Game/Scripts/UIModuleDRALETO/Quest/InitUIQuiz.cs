using GameCreator.Runtime.Common;
using SydaNex.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    /// <summary>
    /// Monobehaviour to be used for initiallizing everything on the game scene
    /// - this will set up everything on start
    /// </summary>
    public class InitUIQuiz : MonoBehaviour
    {
        [SerializeField] private GameObject _pauseMenu;
        [Header("Gameplay input map")]
        [SerializeField] private InputMapFromAsset _gameplayMap;
        [Header("UI input map")]
        [SerializeField] private InputMapFromAsset _uiMap;

        private bool _wasGameplayMapEnabledBeforePause;
        private bool _wasUIMapEnabledBeforePause;

        /// <summary>
        /// _pauseMenu and _uiMap must be assigned. Only the UI map is enabled here, and the
        /// gameplay map is left in its current state.
        /// </summary>
        private void Start()
        {
            // initially close the PauseMenu
            _pauseMenu.SetActive(false);
            _uiMap.InputMap.Enable();
        }

        /// <summary>
        /// activeInHierarchy is also false when a parent is inactive, so the toggle then opens the
        /// menu.
        /// </summary>
        private bool IsPauseMenuOpen => _pauseMenu.activeInHierarchy;

        public void TogglePauseMenu()
        {
            if (IsPauseMenuOpen)
            {
                ClosePauseMenu();
            }
            else
            {
                OpenPauseMenu();
            }
        }

        public void OpenPauseMenu()
        {
            // store the state for input actions
            _wasGameplayMapEnabledBeforePause = _gameplayMap.InputMap.enabled;
            _wasUIMapEnabledBeforePause = _uiMap.InputMap.enabled;
            
            // disable the Time
            SceneLifecycleManager.FreezeGame();
            
            // show the PauseMenu
            _pauseMenu.SetActive(true);
        }
        /// <summary>
        /// Calls UnfreezeGame even if the menu is already closed.
        /// </summary>
        public void ClosePauseMenu()
        {
            // re-enable the time
            SceneLifecycleManager.UnfreezeGame();
            
            // hide the PauseMenu
            _pauseMenu.SetActive(false);
        }

        private void Update()
        {
        }
    }
}
