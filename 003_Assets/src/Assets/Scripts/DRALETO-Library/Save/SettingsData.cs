/*
 * Holds one set of user settings, either player-level or global, and saves it through
 * SaveManagerDRALETO. Setters store the value and immediately call Save, except the tier and
 * quality setters, which store and save only values that GraphicsService accepts. The graphics
 * setters also ask GraphicsService to reload the matching setting before saving. Save raises
 * EventOnSettingsSaved and then writes to the player slot or the global save, depending on the
 * level. On a player-level instance, the TOC flags fall back to the global settings held by
 * GameManager.
 */
using System;
using System.Collections.Generic;
using SydaNex.Analytics;
using SydaNex.GraphicsManagement;
using SydaNex.Managers;
using SydaNex.Settings;
using UnityEngine;

namespace SydaNex.Save
{
    [Serializable]
    public class SettingsData : IAnalyticable
    {
        public const string SaveKey = "SettingsData";
        
        /// <summary>
        /// Resolution index used when CompleteFirstRun gets no resolution, and the value stored
        /// when an invalid resolution is set.
        /// </summary>
        private const int DEFAULT_RESOLUTION = 0;
        /// <summary>
        /// Quality level used when CompleteFirstRun gets no quality, and the starting value of
        /// _graphicsQuality.
        /// </summary>
        private const int DEFAULT_GRAPHICS = 2;

        [SerializeField] private string _id;
        [SerializeField] private SettingsManager.Level _level;

        /// <summary>
        /// True for a new instance; only CompleteFirstRun sets it to false.
        /// </summary>
        [SerializeField] private bool _firstRun = true;
        /// <summary>
        /// Null until a language is assigned, which is what IsLanguageSet checks.
        /// </summary>
        [SerializeField] private string _language;
        [SerializeField] private bool _sidekickHelp = true;
        [SerializeField] private bool _graphicsOptimizer = true;
        
        [SerializeField] private float _soundBackgroundMusicLevel = 0.3f;
        [SerializeField] private float _soundCharacterVoiceLevel = 1.0f;
        [SerializeField] private float _soundEffectsLevel = 0.8f;
        [SerializeField] private float _soundNarrationLevel = 0.8f;
        
        [SerializeField] private bool _compliantWithTOCFull;
        [SerializeField] private bool _compliantWithTOCLimited;
        
        [SerializeField] private int _graphicsResolution;
        [SerializeField] private int _graphicsTier = GraphicsService.DEFAULT_TIER_INDEX;
        [SerializeField] private int _graphicsQuality = DEFAULT_GRAPHICS;
        [SerializeField] private bool _graphicsPostProcessing;
        
        /// <summary>
        /// The level chosen here decides where every later Save writes this data.
        /// </summary>
        public SettingsData(SettingsManager.Level level, string id)
        {
            _level = level;
            _id = id;
        }

        public bool IsFirstRun => _firstRun;
        
        /// <summary>
        /// Both values are stored without validation and without a graphics reload, unlike the
        /// GraphicsResolution and GraphicsQualityLevel setters.
        /// </summary>
        public void CompleteFirstRun(int resolution = DEFAULT_RESOLUTION, int quality = DEFAULT_GRAPHICS)
        {
            _graphicsResolution = resolution;
            _graphicsQuality = quality;
            _firstRun = false;
            Save();
        }

        public string Id => _id;
        
        public SettingsManager.Level Level => _level;
        
        public string Language
        {
            get => _language;
            // Assigning null makes IsLanguageSet false again.
            set
            {
                _language = value;
                Save();
            }
        }

        public bool IsLanguageSet => _language != null;
        
        public bool SidekickHelp
        {
            get => _sidekickHelp;
            set
            {
                _sidekickHelp = value;
                Save();
            }
        }
        
        public bool GraphicsOptimizer
        {
            get => _graphicsOptimizer;
            set
            {
                _graphicsOptimizer = value;
                Save();
            }
        }

        public float SoundBackgroundMusicLevel
        {
            get => _soundBackgroundMusicLevel;
            set
            {
                _soundBackgroundMusicLevel = value;
                Save();
            }
        }

        public float SoundCharacterVoiceLevel
        {
            get => _soundCharacterVoiceLevel;
            set
            {
                _soundCharacterVoiceLevel = value;
                Save();
            }
        }

        public float SoundEffectsLevel
        {
            get => _soundEffectsLevel;
            set
            {
                _soundEffectsLevel = value;
                Save();
            }
        }

        public float SoundNarrationLevel
        {
            get => _soundNarrationLevel;
            set
            {
                _soundNarrationLevel = value;
                Save();
            }
        }
        
        public bool CompliantWithTOCFull
        {
            // A player-level instance reports true if its own flag or the global flag is set, so
            // player false and global true gives true; a global instance reports only its own
            // flag.
            get
            {
                if (_compliantWithTOCFull)
                    return true;

                if (Level == SettingsManager.Level.Player)
                    return GameManager.Instance.GlobalData.SettingsData.CompliantWithTOCFull;

                return false;
            }
            set
            {
                _compliantWithTOCFull = value;
                Save();
            }
        }
        
        /// <summary>
        /// True only when neither the full flag nor the limited flag is set, after the global
        /// fallback has been applied for player-level data.
        /// </summary>
        public bool IsNotCompliantWithTOCAtAll() => !CompliantWithTOCFull && !CompliantWithTOCLimited;

        public bool CompliantWithTOCLimited
        {
            get
            {
                if (_compliantWithTOCLimited)
                    return true;

                if (Level == SettingsManager.Level.Player)
                    return GameManager.Instance.GlobalData.SettingsData.CompliantWithTOCLimited;

                return false;
            }
            set
            {
                _compliantWithTOCLimited = value;
                Save();
            }
        }

        public int GraphicsResolution
        {
            get => _graphicsResolution;
            // An invalid index is not rejected but replaced by DEFAULT_RESOLUTION, so an
            // out-of-range value stores 0; in both cases the resolution is reloaded and saved.
            set
            {
                if (GraphicsService.Instance.IsValidResolution(value))
                {
                    _graphicsResolution = value;
                    GraphicsService.Instance.LoadResolution();
                    Save();
                }
                else
                {
                    _graphicsResolution = DEFAULT_RESOLUTION;
                    GraphicsService.Instance.LoadResolution();
                    Save();
                }
            }
        }
        
        public int GraphicsTier
        {
            get => _graphicsTier;
            // Unlike resolution, an invalid tier is ignored: the old value stays, and nothing is
            // reloaded or saved.
            set
            {
                if (GraphicsService.Instance.IsValidTier(value))
                {
                    _graphicsTier = value;
                    GraphicsService.Instance.LoadTier();
                    Save();
                }
            }
        }
        
        public int GraphicsQualityLevel
        {
            get => _graphicsQuality;
            set
            {
                if (GraphicsService.Instance.IsValidQualityLevel(value))
                {
                    _graphicsQuality = value;
                    GraphicsService.Instance.LoadQualityLevel();
                    Save();
                }
            }
        }

        public bool GraphicsPostProcessing
        {
            get => _graphicsPostProcessing;
            set
            {
                _graphicsPostProcessing = value;
                GraphicsService.Instance.LoadPostProcessing();
                Save();
            }
        }

        public static event Action<SettingsData, SettingsManager.Level> EventOnSettingsSaved;
        /// <summary>
        /// The event fires before the write, so handlers see the new values before the data has
        /// been stored.
        /// </summary>
        private void Save()
        {
            EventOnSettingsSaved?.Invoke(this, _level);

            // Any other level value raises the event but writes nothing.
            switch (_level)
            {
                case SettingsManager.Level.Player:
                    SaveManagerDRALETO.SavePlayerSlot(this);
                    break;
                case SettingsManager.Level.Global:
                    SaveManagerDRALETO.SaveGlobal(this);
                    break;
            }
        }
       /// <summary>
       /// Uses the property getters, so the toc entry includes the global fallback; resolution is
       /// the screen's current resolution as text, not the stored index.
       /// </summary>
       public Dictionary<string, object> AnalyticsData()
{
    return new Dictionary<string, object>
    {
        {"language", Language},
        {"sidekickHelp", SidekickHelp},
        {"graphicsOptimizer", GraphicsOptimizer},
        {"soundBGM", SoundBackgroundMusicLevel},
        {"soundEffects", SoundEffectsLevel},
        {"soundNarration", SoundNarrationLevel},
        {"toc", CompliantWithTOCFull},
        {"resolution", Screen.currentResolution.ToString()},
        {"graphicsTier", GraphicsTier},
        {"graphicsQuality", GraphicsQualityLevel},
        {"graphicsPostProcessing", GraphicsPostProcessing},
    };
}
    }
}
