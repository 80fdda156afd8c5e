/*
 * Serializable record of cross-profile state: the active save slot, lazily loaded global settings
 * and the last used player. Assigning the slot writes the whole object to the global save file. A
 * missing settings entry is created and saved on first access. A missing player causes
 * ProfileManager to create a default player before a second load. Setting a different player also
 * moves the current slot to that player's slot and resets the game's session id.
 */
using System;
using GameCreator.Runtime.Common;
using SydaNex.UI;
using SydaNex.Managers;
using SydaNex.Settings;
using UnityEngine;

namespace SydaNex.Save
{
    [Serializable]
    public class GlobalData
    {
        public const string SaveKey = "GlobalData";

        /// <summary>
        /// Slots start at FIRST_AVAILABLE_SLOT, so this default points at the first real slot.
        /// </summary>
        [SerializeField] private int _currentSaveSlot = SaveManagerDRALETO.FIRST_AVAILABLE_SLOT;
        public int CurrentSaveSlot
        {
            get => _currentSaveSlot;
            // Every assignment rewrites the global file, even when the value is unchanged.
            private set
            {
                _currentSaveSlot = value;
                SaveManagerDRALETO.SaveGlobal(this);
            }
        }

        private SettingsData _settingsData;

        public SettingsData SettingsData
        {
            get
            {
                if (_settingsData != null)
                {
                    return _settingsData;
                }

                // Cached after the first successful load, so later reads do not touch the file.
                _settingsData = SaveManagerDRALETO.LoadGlobal<SettingsData>();
                if (_settingsData == null)
                {
                    Printer.Info("First time access of global settings, we will save it!");
                    var freshSettings =
                        new SettingsData(SettingsManager.Level.Global, PlayerDescriptor.GenerateShortUniqueString());
                    SaveManagerDRALETO.SaveGlobal(freshSettings);
                    _settingsData = freshSettings;
                }

                return _settingsData;
            }
        }

        public void ResetSettingsData()
        {
            // Removes the stored entry and the cache; the next SettingsData read creates and saves
            // fresh global settings with a newly generated id.
            SaveManagerDRALETO.DeleteKeyFromGlobal<SettingsData>();
            _settingsData = null;
        }

        private PlayerDescriptor _lastCeprkanPlayer;
        public PlayerDescriptor LastCeprkanPlayer
        {
            get
            {
                if (_lastCeprkanPlayer == null)
                {
                    Printer.Info("First time loading of last ceprkan player");
                    // Reads from the slot CurrentSaveSlot points at.
                    _lastCeprkanPlayer = SaveManagerDRALETO.LoadPlayerSlot<PlayerDescriptor>();

                    if (_lastCeprkanPlayer == null)
                    {
                        Printer.Info("Still nothing, prolly no players yet, create some players! Creating test. and you try once more");
                        Singleton<ProfileManager>.Instance.CreateDefaultPlayer();
                        Printer.Info("Tryin to load once more");
                        // If this second load still finds nothing, null is returned and the next
                        // access repeats the whole attempt.
                        _lastCeprkanPlayer = SaveManagerDRALETO.LoadPlayerSlot<PlayerDescriptor>();
                        Singleton<GameManager>.Instance.ResetSessionId();
                    }
                }

                return _lastCeprkanPlayer;
            }
            // Null resets the slot to the first one. The session id is reset only when the
            // reference actually changes.
            set
            {
                var current = _lastCeprkanPlayer;
                _lastCeprkanPlayer = value;
                if (_lastCeprkanPlayer != null)
                {
                    CurrentSaveSlot = _lastCeprkanPlayer.SaveSlot;
                } else {
                    CurrentSaveSlot = SaveManagerDRALETO.FIRST_AVAILABLE_SLOT;
                }
                
                if (current != _lastCeprkanPlayer)
                {
                    Singleton<GameManager>.Instance.ResetSessionId();
                }
            }
        }
    }
}
