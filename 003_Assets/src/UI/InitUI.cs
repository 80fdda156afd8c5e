/*
 * Controls a pause menu and the switch between gameplay and UI input maps. Start may spawn a
 * compass under _hiddenWhileDialogue that follows the player's first child, then hides the pause
 * menu. Opening freezes the game, saves whether each input map was on, and leaves only the UI map
 * active. Closing unfreezes and returns each map to its saved state, so an open must come before a
 * close for the saved flags to mean anything.
 */
using CompassNavigatorPro;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Dialogue;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Managers;
using SydaNex.Scene;
using TordeLix.ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace SydaNex.UI
{
    public class InitUI : MonoBehaviour
    {
        [SerializeField] GameObject _hiddenWhileDialogue;
        [SerializeField] GameObject _compassPrefab;

        [SerializeField] private GameObject _pauseMenu;

        [Header("Gameplay input map")]
        [SerializeField] private InputMapFromAsset _gameplayMap;
        
        [Header("UI input map")]
        [SerializeField] private InputMapFromAsset _uiMap;
        
        /// <summary>
        /// This snapshot is taken in OpenMenu and read in CloseMenu; opening twice without closing
        /// overwrites it with the paused state (gameplay off, UI on).
        /// </summary>
        private bool _wasGameplayMapEnabledBeforePause;
        private bool _wasUIMapEnabledBeforePause;


        private void Start()
        {
            if(_hiddenWhileDialogue != null && _compassPrefab != null)
            {
                Transform itemTransform = _hiddenWhileDialogue.transform;

                GameObject compass = Instantiate(_compassPrefab, itemTransform.position, itemTransform.rotation);
                compass.transform.SetParent(itemTransform);

                // The compass tracks child 0 of the player shortcut's transform, so that hierarchy
                // needs at least one child.
                compass.GetComponent<CompassPro>().follow = ShortcutPlayer.Instance.transform.GetChild(0);
            }
            
            _pauseMenu.SetActive(false);
        }

        
        
        /// <summary>
        /// Uses activeInHierarchy, so a menu whose parent is inactive counts as closed and a toggle
        /// will open it.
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
            _pauseMenu.SetActive(true);
            OpenMenu();
        }
        
        private void OpenMenu()
        {
            SceneLifecycleManager.FreezeGame();

            // Read before the maps are changed below; reversing the order would record the paused
            // state instead.
            _wasGameplayMapEnabledBeforePause = _gameplayMap.InputMap.enabled;
            _wasUIMapEnabledBeforePause = _uiMap.InputMap.enabled;
            
            _gameplayMap.InputMap.Disable();
            _uiMap.InputMap.Enable();
        }

        
        
        public void ClosePauseMenu()
        {
            _pauseMenu.SetActive(false);
            CloseMenu();
        }
        
        private void CloseMenu()
        {
            SceneLifecycleManager.UnfreezeGame();

            if (_wasGameplayMapEnabledBeforePause)
            {
                _gameplayMap.InputMap.Enable();
            }
            else
            {
                _gameplayMap.InputMap.Disable();
            }
            
            if (_wasUIMapEnabledBeforePause)
            {
                _uiMap.InputMap.Enable();
            }
            else
            {
                _uiMap.InputMap.Disable();
            }
        }


        private void Update()
        {
        }
    }
}
