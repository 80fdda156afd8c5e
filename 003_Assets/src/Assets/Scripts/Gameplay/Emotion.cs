/*
 * Drives a character's mood and talking animation states, voice playback, eye target and bark
 * text. Barks are queued as localized strings. Each one loads its voiceover clip, shows "Name:
 * text" on a typewriter and plays a talking state. A coroutine then waits for the clip length plus
 * a delay before playing the next bark or finishing. Dialogue mode instead mutes this character's
 * AudioSource and plays a random talking animation. Mood states run on one animation layer and
 * talking on another, so they overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Febucci.UI;
using Febucci.UI.Core;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using Castle.Core.Internal;
using CrazyMinnow.SALSA;
using SydaNex.Audio;
using SydaNex.Dialogues;
using SydaNex.Scene;
using SydaNex.Util;
using TordeLix.Characters;
using UnityEngine;
using UnityEngine.Localization;

namespace SydaNex.Behavior
{
    [RequireComponent(typeof(Character), typeof(AudioSource))]
    public class Emotion : MonoBehaviour
    {
        /// <summary>
        /// Pending barks. Talk(LocalizedString[]) enqueues them with priorities 0, 1, 2 in array
        /// order.
        /// </summary>
        private PriorityQueue<LocalizedString> _talkBarkQueue = new PriorityQueue<LocalizedString>();

        [SerializeField] private StateAnimation[] _moods;
        [SerializeField] private StateAnimation[] _talking;
        [SerializeField] private StateAnimation[] _idling;

        public enum TalkType
        {
            BARK, DIALOGUE, ANY
        }

        /// <summary>
        /// Built in Start from each mood StateAnimation's name. TryAdd keeps the first state found
        /// for an emotion and ignores later duplicates.
        /// </summary>
        private Dictionary<EmotionType, StateAnimation> _moodStates;
        private TypewriterByCharacter _barkTextTypewriter;
        /// <summary>
        /// Separate layers let StopState end the talking animation without touching the current
        /// mood.
        /// </summary>
        private const int MOOD_LAYER = 2;
        private const int TALKING_LAYER = 3;

        private Character _character;
        private AudioSource _audioSource;
        private Eyes _eyes;
        private BaseCharacter _baseCharacter;
        private TalkType _talkType;
        private IEnumerator _talkingRoutine;
        /// <summary>
        /// Text of the last bark shown, with the actor name. It is reported through
        /// EventOnBarkFinished when a bark stops.
        /// </summary>
        private string bark;

        public AudioSource AudioSource => _audioSource;

        private void OnEnable()
        {
            // Subscribing only while enabled keeps disabled characters from reacting to a freeze.
            SceneLifecycleManager.EventFreezeGame += OnFreezeGame;
        }

        private void OnDisable()
        {
            SceneLifecycleManager.EventFreezeGame -= OnFreezeGame;
        }

        void Start()
        {
            _moodStates = new Dictionary<EmotionType, StateAnimation>();
            
            foreach (var state in _moods)
            {
                var key = EmotionType.Neutral.TryParseOrReturnMe(state.name);
                _moodStates.TryAdd(key, state);
            }

            _character = GetComponent<Character>();
            _audioSource = GetComponent<AudioSource>();
            // The true flag lets Eyes be found on an inactive child as well.
            _eyes = GetComponentInChildren<Eyes>(true);
            _barkTextTypewriter = gameObject.GetComponentInChildren<TypewriterByCharacter>();
            _baseCharacter = GetComponent<BaseCharacter>();
            
        }

        /// <summary>
        /// Zeroes volume rather than stopping playback. The next Talk sets the volume again from
        /// the voice level.
        /// </summary>
        private void OnFreezeGame()
        {
            if (_audioSource != null)
            {
                _audioSource.volume = 0;
            }
            
        }

        void Update()
        {
        }

        /// <summary>
        /// Any earlier pending barks are dropped, so only this set plays.
        /// </summary>
        public void Talk(LocalizedString[] localizedStrings, float waitSecondsBetweenBarks = 0.5f)
        {
            ClearBarkTalkQueue();
            int priority = 0;
            foreach (var localizedString in localizedStrings)
            {
                _talkBarkQueue.Enqueue(localizedString, priority++);
            }
            Talk(TalkType.BARK, waitSecondsBetweenBarks);
        }

        private void ClearBarkTalkQueue()
        { 
                _talkBarkQueue.Clear();
        }

        public TalkType TalkTypeCurrent => _talkType;
        
        /// <summary>
        /// Always stops the current talk first. ANY only records the type and leaves the character
        /// silent.
        /// </summary>
        public void Talk(TalkType talkType, float delayAfterTalking = 0)
        {
            StopTalking();
            
            _talkType = talkType;
            _audioSource.mute = (talkType == TalkType.DIALOGUE);
            
            switch (talkType)
            {
                case TalkType.BARK:
                    // An empty queue passes null, and that overload returns without playing
                    // anything.
                    var next = _talkBarkQueue.IsEmpty() ? null : _talkBarkQueue.Dequeue();
                    Talk(next, delayAfterTalking);
                    break;
                case TalkType.DIALOGUE:
                    ClearBarkTalkQueue();
                    var anim = _talking.GetRandomElement();
                    // Dialogue talk ignores the requested delay and uses 0.
                    Talk(anim, delayAfterTalking:0);
                    break;
            }
            
        }

        private void Talk(LocalizedString localizedString, float delayAfterTalking)
        {
            if (localizedString == null)
            {
                return;
            }

            // The voiceover clip is found by the table entry key, not by the localized text.
            var clip = AudioUtil.VoiceoverClip(localizedString.TableEntryReference.Key);

            _audioSource.clip = clip;
            
            // Bark runs after the clip is assigned because it reads the clip's length for
            // EventOnBark.
            Bark(localizedString.GetLocalizedString()); 
            Talk(talkAnimation:null, delayAfterTalking);
        }

        /// <summary>
        /// Order matters: stop any earlier talk, reset the mood to neutral, start the talking
        /// layer, face the player, then play audio. The wait covers the clip plus the delay, for
        /// example 2.4 s + 0.5 s gives 2.9 s.
        /// </summary>
        private void Talk(StateAnimation talkAnimation = null, float delayAfterTalking = 0)
        {

            StopTalking();
            Feel(EmotionType.Neutral);
            ExecuteState(talkAnimation, TALKING_LAYER);
            LookPlayer(true);

            _audioSource.volume = Singleton<AudioManagerDRALETO>.Instance.GetCharacterVoiceLevel();
            
            _audioSource.Play();
            var seconds = _audioSource.clip.length;
            _talkingRoutine = WaitForTalkingToFinish(seconds + delayAfterTalking, delayAfterTalking);
            StartCoroutine(_talkingRoutine);
        }

        protected void LookPlayer(bool shouldLook)
        {
            // A character that is the player itself gets no look target.
            var target = (gameObject != ShortcutPlayer.Instance) && shouldLook ? ShortcutPlayer.Instance : null;
            _eyes.lookTarget = target != null ? target.transform : null;
        }

        /// <summary>
        /// After the wait, the next queued bark plays. Otherwise the bark stops, which raises
        /// EventOnBarkFinished, and the eyes are released.
        /// </summary>
        IEnumerator WaitForTalkingToFinish(float seconds, float delayAfterTalking)
        {
            yield return new WaitForSeconds(seconds);
            if (!_talkBarkQueue.IsEmpty())
            {
                Talk(TalkType.BARK, delayAfterTalking);
            }
            else
            {
                StopTalking(TalkType.BARK);
                LookPlayer(false);
            }
        }

        /// <summary>
        /// Stops current talking
        /// </summary>
        /// <param name="talkType">But only if this one is the current one we are talking</param>
        public void StopTalking(TalkType talkType =TalkType.ANY)
        {
            if (talkType != TalkType.ANY && talkType != _talkType)
            {
                return;
            }

            // EventOnBarkFinished is raised only when BARK is passed explicitly, not for the
            // default ANY.
            if (talkType == TalkType.BARK)
            {
                EventOnBarkFinished?.Invoke(bark); 
            }
            
            
            if (_talkingRoutine != null)
            {
                StopCoroutine(_talkingRoutine);
            }
            
            // The talking layer fades out over 0.5 s, and the mood layer keeps playing.
            StopState(TALKING_LAYER);
            AudioSource?.Stop();
        }

        private void StopState(int layer)
        {
            _character.States.Stop(layer, fadeIn: 0, fadeOut: 0.5f);
        }

        public void Feel(EmotionType emotionType)
        {
            // An emotion with no configured state yields null, which ExecuteState passes on to
            // StateData.
            var state = _moodStates.GetValueOrDefault(emotionType);
            ExecuteState(state, layer: MOOD_LAYER);
        }

        private void ExecuteState(StateAnimation state, int layer)
        {
            StateData stateData = new StateData(state);

            // States that do not validate for this character are skipped silently. Valid ones
            // override the layer with a 1 s fade in and out and a 0.25 s transition.
            if (stateData.IsValid(_character))
            {
                const float shortFade = 1f;
                _character.States.SetState(
                    data: stateData,
                    layer: layer,
                    blend: BlendMode.Override,
                    config: new ConfigState(
                        delayTimeIn: 0f,
                        fadeTimeIn: 1f,
                        fadeTimeOut: shortFade,
                        transitionTime: 0.25f,
                        normalizedTime: 0f
                    )
                );
            }
        }

        internal void LookTarget(Transform lookTarget)
        {
            if(_eyes != null)
                _eyes.lookTarget = lookTarget;
        }

        /// <summary>
        /// Passes the bark text and its voice clip length in seconds, so listeners can time how
        /// long to show it.
        /// </summary>
        public static event Action<string, float> EventOnBark;
        public static event Action<string> EventOnBarkFinished;

        public void Bark(string text)
        {
            bark = _baseCharacter.Actor.GetName() + ": " + text;
            _barkTextTypewriter?.ShowText(bark);
            
            EventOnBark?.Invoke(bark, _audioSource.clip.length);
        }
    }
}
