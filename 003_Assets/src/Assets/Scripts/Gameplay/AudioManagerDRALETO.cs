/*
 * Plays background music, narration and sound effects through three AudioSources added to its own
 * GameObject, and mirrors the same volume levels onto the GameCreator audio manager. OnCreate
 * creates the sources and subscribes to typewriter, settings and dialogue events, then calls
 * Reload, which reapplies every volume from the last player's settings. Background music runs as a
 * random playlist that Update restarts whenever a track ends. Narration is started by typewriters
 * as they begin typing, filtered by a per-key cooldown and a priority check.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using UnityEngine;
using SydaNex.Settings;
using System.Collections.Generic;
using System.Linq;
using SydaNex.Save;
using SydaNex.Util;
using TordeLix.Localization;
using Castle.Core.Internal;
using Febucci.UI.Core;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Polyperfect.Common;

namespace SydaNex.Audio
{
    public class AudioManagerDRALETO : Singleton<AudioManagerDRALETO>
    {
        /// <summary>
        /// Keeps the exact delegate added to each typewriter so OnTypewriterDisabled can remove
        /// that same instance later.
        /// </summary>
        Dictionary<TypewriterCore, UnityAction> _narrationListeners = new Dictionary<TypewriterCore, UnityAction>();
        private AudioClip[] _playList = default;
        private AudioSource _backgroundMusic;
        private AudioSource _narration;
        private AudioSource _fx;
        /// <summary>
        /// Seconds left before each translation key may be narrated again. UpdateCooldown counts
        /// them down every frame.
        /// </summary>
        private Dictionary<string, float> cooldowns;
        /// <summary>
        /// Priority of the narration most recently started. PlayNarration compares new requests
        /// against it.
        /// </summary>
        private int lastPriority = 0;

        protected override void OnCreate()
        {
            cooldowns = new Dictionary<string, float>();
            _backgroundMusic = gameObject.AddComponent<AudioSource>();
            _narration = gameObject.AddComponent<AudioSource>();
            _fx = gameObject.AddComponent<AudioSource>();
            DRALETOTranslate.EventOnEnable += OnTypewriterEnabled;
            DRALETOTranslate.EventOnDisable += OnTypewriterDisabled;
            
            SettingsData.EventOnSettingsSaved += OnSettingsChanged;
            DialogueManager.EventDialogueOnStart += OnDialogueStart;
            DialogueManager.EventDialogueOnFinish += OnDialogueEnd;
            Reload();
        }

        private void OnDialogueEnd(DialogueManager manager)
        {
            _backgroundMusic.volume = GetBackgroundVolume();
        }

        private void OnDialogueStart(DialogueManager manager)
        {
            // Ducks the music to a fifth of its normal level while a dialogue runs, for example
            // 0.2 becomes 0.04. OnDialogueEnd restores it.
            _backgroundMusic.volume = GetBackgroundVolume() * 0.2f;
        }

        private void OnSettingsChanged(SettingsData data, SettingsManager.Level level)
        {
            Reload();
        }

        /// <summary>
        /// Volume rules used here: music is 0.2 times the setting, effects 0.8 times, voice 1.2
        /// times, and narration uses the setting unchanged. With every setting at 1, the values are
        /// music 0.2, effects 0.8 and voice 1.2.
        /// </summary>
        public void Reload()
        {
            _backgroundMusic.volume = GetBackgroundVolume();
            _narration.volume = GetMenuNarrationVolume();
            _fx.volume = GetSoundEffectsLevel();
            
            Singleton<AudioManager>.Instance.Volume.Music = GetBackgroundVolume();
            Singleton<AudioManager>.Instance.Volume.Speech = GetCharacterVoiceLevel();
            Singleton<AudioManager>.Instance.Volume.SoundEffects = GetSoundEffectsLevel();

            if (Common_AudioManager.Instance != null)
            {
                // The second 0.8 factor stacks on the one in GetSoundEffectsLevel, so an effects
                // setting of 1 reaches this manager as 0.64.
                Common_AudioManager.Instance.UpdateSoundVolume(GetSoundEffectsLevel() * 0.8f);
            }
        }

        public void PlayBackgroundMusic(AudioClip[] playList)
        {
            _playList = playList;
            PlayBackgroundMusic();
        }

        public void PlayFx(AudioClip[] clips)
        {
            // GetSoundEffectsLevel dereferences LastCeprkanPlayer, so no effect plays until a
            // player exists.
            if (Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer == null) return;
            
            if(!clips.IsNullOrEmpty())
            {
                var clip = clips[Random.Range(0, clips.Length)];
                _fx.volume = GetSoundEffectsLevel();
                _fx.PlayOneShot(clip);
            }
        }

        private static float GetSoundEffectsLevel()
        {
            return Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.SettingsData.SoundEffectsLevel * 0.8f;
        }

        public float GetCharacterVoiceLevel()
        {
            return Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.SettingsData.SoundCharacterVoiceLevel * 1.2f;
        }
        
        public void PlayBackgroundMusicOneShot(AudioClip[] clips)
        {
            var clip = GetRandomClip(clips);
            // The one-shot is louder than the playlist: 1.25 times the music volume, so 0.25 times
            // the setting.
            _backgroundMusic.volume = GetBackgroundVolume() * 1.25f;
            _backgroundMusic.PlayOneShot(clip);
        }
        /// <summary>
        /// Stops the current track, then starts a randomly chosen playlist track. Update calls this
        /// again once the track ends, which gives continuous shuffled playback.
        /// </summary>
        private void PlayBackgroundMusic()
        {
            _backgroundMusic.Stop();
            if (!_playList.IsNullOrEmpty())
            {
                var audioClip = GetRandomClip(_playList);

                _backgroundMusic.clip = audioClip;
                _backgroundMusic.volume = GetBackgroundVolume();
                _backgroundMusic.Play();
            }
        }

        private AudioClip GetRandomClip(AudioClip[] playList)
        {
            // Random.Range with integers excludes the upper bound, so the index runs from 0 to
            // Length - 1.
            var r = Random.Range(0, playList.Length);
            Printer.Info("Choosing music: " + r);
            return playList[r];
        }

        /// <summary>
        /// Captures the typewriter's key, priority and cooldown in a closure, so narration starts
        /// when that typewriter begins showing text.
        /// </summary>
        private void OnTypewriterEnabled(TypewriterCore core, string translationKey, int priority, float cooldown)
        {
            var action = new UnityAction(() =>
            {
                PlayNarration(translationKey, priority, cooldown);
            });
            
            
            
            core.onTypewriterStart.AddListener(action);
            _narrationListeners[core] = action;
        }
        
        /// <summary>
        /// Returns the clip length in seconds, or 0 when nothing played. The 0.25 s start delay is
        /// not included.
        /// </summary>
        public float PlayNarration(string translationKey, int priority = 0, float cooldown = 0)
        {
            if (cooldowns.ContainsKey(translationKey))
            {
                return 0;
            }

            // Higher numbers lose. With a priority 0 line still playing, a priority 1 request is
            // refused, while a new priority 0 request stops the current line and replaces it.
            if(_narration.isPlaying && priority > lastPriority)
            {
               Printer.Info("Narrator is busy, will not play this");
               return 0;
            }
            
            Printer.Info("Playing " + translationKey);
            var clip = AudioUtil.VoiceoverClip(translationKey);
            _narration.Stop();
            _narration.clip = clip;
            _narration.volume = GetMenuNarrationVolume();
            _narration.PlayDelayed(0.25f);
            lastPriority = priority;

            float lengthInSeconds = clip != null ? clip.length : 0f;
            
           // A cooldown of 0 or less is not recorded, so that key can be narrated again
           // immediately.
           if(cooldown > 0)
           {
                cooldowns[translationKey] = cooldown;
           }
           
           return lengthInSeconds;
        }

        public float GetBackgroundVolume()
        {
            return 0.2f * Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.SettingsData.SoundBackgroundMusicLevel;
        }
        
       
        
        public float GetMenuNarrationVolume()
        {
            var soundNarrationLevel = Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.SettingsData.SoundNarrationLevel;
            return soundNarrationLevel;
        }

        /// <summary>
        /// A stopped track is not replaced while AudioListener.pause is set, so pausing does not
        /// skip to another song.
        /// </summary>
        private void Update()
        {
            UpdateCooldown();
            if (!_backgroundMusic.isPlaying && !_playList.IsNullOrEmpty() && !AudioListener.pause)
            {
                PlayBackgroundMusic();
            }
        }

        private void UpdateCooldown()
        {
            var removeable = new List<string>();
            // Iterates over a copy of the keys because assigning to the dictionary while
            // enumerating its live key collection would throw. Expired keys are removed in a
            // second pass. For example, a 3 s cooldown is gone after about 3 s of frames.
            foreach (var cooldown in cooldowns.Keys.ToList())
            {
                cooldowns[cooldown] -= Time.deltaTime;
                if (cooldowns[cooldown] <= 0)
                {
                    removeable.Add(cooldown);
                }
            }

            foreach(var cooldown in removeable)
            {
                cooldowns.Remove(cooldown);
            }
        }

        private void OnTypewriterDisabled(TypewriterCore core)
        { 
            if(core != null && _narrationListeners.ContainsKey(core))
            {
                var action = _narrationListeners[core];
                core.onTypewriterStart.RemoveListener(action);
                _narrationListeners.Remove(core);
            }
        }

        /// <summary>
        /// Silences speech and effects with a 0.1 s fade and leaves music playing. UnfreezeGame
        /// reverses this through Reload.
        /// </summary>
        internal async void FreezeGame()
        {
            Singleton<AudioManager>.Instance.Volume.Speech = 0;
            await Singleton<AudioManager>.Instance.Speech.StopAll(0.1f);

            Singleton<AudioManager>.Instance.Volume.SoundEffects = 0;
            await Singleton<AudioManager>.Instance.SoundEffect.StopAll(0.1f);
        }

        internal void UnfreezeGame()
        {
            Reload();
        }
    }
}
