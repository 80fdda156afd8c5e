/*
 * Character component that finds lip-sync, eye and emote components on a child object, tracks
 * whether the character is standing still, and speaks random callouts. Each frame Update compares
 * the absolute world move direction with a per-axis threshold. It raises EventOnBecomingStill or
 * EventOnStartMoving only when that state flips. Verbalize rolls a per-type chance, asks the
 * assigned Callouts asset for a line and passes it to Emotion. While enabled, the component
 * listens for any dialogue start and cuts off its bark talk. CharacterNPC turns head and eye
 * motion on while still and off while moving; CharacterPlayer adds nothing beyond initialization.
 */
using System;
using CrazyMinnow.SALSA;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Dialogue;
using SydaNex.Behavior;
using TordeLix.ScriptableObjects;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace TordeLix.Characters {
    [RequireComponent(typeof(Character), typeof(Emotion))]
    public class BaseCharacter : MonoBehaviour, IdProvider {
        public const string EMOTION_GO_NAME = "EMOTION";

        [SerializeField] private Actor m_Actor;

        /// <summary>
        /// Per-axis limit on the absolute world move direction, below which the character counts as
        /// still.
        /// </summary>
        private Vector3 _stillThreshold = new(0.07f, 0.07f, 0.07f);
        public long Id { get; private set; }
        public long IdOriginal { get; private set; }

        private Character m_Character;
        private Salsa _salsa;
        private Eyes _eyes;
        private Emoter _emoter;
        private Emotion _emotion;

        [SerializeField] private Callouts _callouts;
        /// <summary>
        /// Starts false, so a character that is already still on its first Update raises
        /// EventOnBecomingStill once.
        /// </summary>
        private bool _isStill = false;
        public event Action EventOnBecomingStill;
        public event Action EventOnStartMoving;

        public Actor Actor => m_Actor;
        public Character Character => m_Character;

        public Salsa Salsa => _salsa;

        public Eyes Eyes => _eyes;

        public Emoter Emoter => _emoter;

        public Emotion Emotion => _emotion;

        public Callouts Callouts => _callouts;

        /// <summary>
        /// Overwrites the serialized actor and callouts; Verbalize needs a callouts asset set here
        /// or in the inspector.
        /// </summary>
        public void InitializeBase(long id, long idOriginal, Actor actor, Callouts callouts) {
            Id = id;
            IdOriginal = idOriginal;
            m_Actor = actor;
            _callouts = callouts;
        }

        protected virtual void OnEnable() {
            Subscribe();
        }

        protected virtual void OnDisable() {
            Unsubscribe();
        }

        #region AnyDialogueStart

        private void Subscribe() {
            DialogueManager.EventDialogueOnStart += OnAnyDialogueStart;
        }

        private void Unsubscribe() {
            DialogueManager.EventDialogueOnStart -= OnAnyDialogueStart;
        }

        /// <summary>
        /// Any dialogue starting anywhere stops this character's bark so the two do not overlap.
        /// </summary>
        private void OnAnyDialogueStart(DialogueManager manager) {
            _emotion.StopTalking(Emotion.TalkType.BARK);
        }

        #endregion

        protected virtual void Start() {
            m_Character = GetComponent<Character>();
            // Transform.Find looks only below this object's own transform; if no "EMOTION" child
            // exists, Salsa, Eyes and Emoter stay null.
            var emotionGo = gameObject.transform.Find(EMOTION_GO_NAME);
            if (emotionGo != null) {
                _salsa = emotionGo.GetComponent<Salsa>();
                _eyes = emotionGo.GetComponent<Eyes>();
                _emoter = emotionGo.GetComponent<Emoter>();
            }

            _emotion = GetComponent<Emotion>();
            // Eye and head motion starts off; CharacterNPC turns it back on right after this.
            UpdateEyes(false);
        }

        protected virtual void Update() {
            // Skips frames until Start has cached the Character.
            if (m_Character == null) return;
            var moveDirection = m_Character.Driver.WorldMoveDirection;
            // Only magnitude matters: a direction of (0.05, 0, -0.1) becomes (0.05, 0, 0.1), and z
            // exceeds 0.07, so the character counts as moving.
            moveDirection.x = Math.Abs(moveDirection.x);
            moveDirection.y = Math.Abs(moveDirection.y);
            moveDirection.z = Math.Abs(moveDirection.z);
            var prevIsStill = _isStill;
            _isStill = Mathf.Abs(moveDirection.x) <= _stillThreshold.x && Mathf.Abs(moveDirection.y) <= _stillThreshold.y &&
                       Mathf.Abs(moveDirection.z) <= _stillThreshold.z;
            // Events fire only on transitions, not on every still or moving frame.
            if (prevIsStill == _isStill) return;
            if (_isStill) {
                EventOnBecomingStill?.Invoke();
            }
            else {
                EventOnStartMoving?.Invoke();
            }
        }

        public void UpdateEyes(bool isStill) {
            // Unity's bool conversion is false both when no Eyes component was found and when it
            // has been destroyed.
            if (Eyes) {
                Eyes.headEnabled = isStill;
                Eyes.headRandom = isStill;
                Eyes.eyeEnabled = isStill;
                Eyes.eyeRandom = isStill;
            }
        }

        /// <summary>
        /// Random.value lies in [0, 1], so a chance of 1 always passes.
        /// </summary>
        private bool ShouldVerbalize(float prob) {
            return Random.value <= prob;
        }

        public void Verbalize(Callouts.CalloutType calloutType) {
            var prob = 1f;
            // Types not listed keep the default chance of 1. SkillDestroyed speaks about one time
            // in three and SkillGrabed about one in five.
            switch (calloutType) {
                case Callouts.CalloutType.FunFact:
                    prob = 1f;
                    break;
                case Callouts.CalloutType.RevealPoi:
                    prob = 1f;
                    break;
                case Callouts.CalloutType.SkillCrafted:
                    prob = 1f;
                    break;
                case Callouts.CalloutType.SkillDestroyed:
                    prob = 0.33f;
                    break;
                case Callouts.CalloutType.SkillGrabed:
                    prob = 0.2f;
                    break;
                case Callouts.CalloutType.SomethingCompleted:
                    prob = 1f;
                    break;
                case Callouts.CalloutType.StoryMode:
                    prob = 1f;
                    break;
                case Callouts.CalloutType.TalkTask:
                    prob = 1f;
                    break;
                case Callouts.CalloutType.Unknown:
                    prob = 0f;
                    break;
                case Callouts.CalloutType.WorldFinished:
                    prob = 1f;
                    break;
                case Callouts.CalloutType.SkillFunFacted:
                    prob = 1f;
                    break;
                case Callouts.CalloutType.HeroHelp:
                    prob = 1f;
                    break;
            }

            prob = Math.Clamp(prob, 0, 1);
            if (!ShouldVerbalize(prob)) {
                return;
            }

            // GetRandomCallout returns null when no line exists for the type; nothing is said in
            // that case.
            var callout = Callouts.GetRandomCallout(calloutType);
            if (callout is not null) {
                // The single line is wrapped in a one-element array for Emotion.Talk.
                _emotion.Talk(new[] { callout }, 0.5f);
            }
        }
    }

    /// <summary>
    /// NPC variant whose eyes and head move randomly only while it stands still.
    /// </summary>
    public class CharacterNPC : BaseCharacter {
        public void Initialize(long id, long idOriginal, Actor actor, Callouts callouts) {
            InitializeBase(id, idOriginal, actor, callouts);
        }

        protected override void Start() {
            base.Start();
            // Runs after the base Start has switched eye motion off, so an NPC begins with it on.
            UpdateEyes(true);
        }

        protected override void Update() {
            base.Update();
        }

        protected override void OnEnable() {
            base.OnEnable();
            // Added after the base dialogue subscription; OnDisable removes the same handlers, so
            // re-enabling does not stack them.
            EventOnBecomingStill += OnBecomingStill;
            EventOnStartMoving += OnStartMoving;
        }

        protected override void OnDisable() {
            base.OnDisable();
            EventOnBecomingStill -= OnBecomingStill;
            EventOnStartMoving -= OnStartMoving;
        }

        private void OnBecomingStill() {
            UpdateEyes(true);
        }

        private void OnStartMoving() {
            UpdateEyes(false);
        }
    }

    /// <summary>
    /// Player variant: its eye and head motion stays off from the base Start, since it has no
    /// movement handlers.
    /// </summary>
    public class CharacterPlayer : BaseCharacter {
        public void Initialize(long id, long idOriginal, Actor actor, Callouts callouts) {
            InitializeBase(id, idOriginal, actor, callouts);
        }

        protected override void Start() {
            base.Start();
        }

        protected override void Update() {
            base.Update();
        }

        protected override void OnEnable() {
            base.OnEnable();
        }

        protected override void OnDisable() {
            base.OnDisable();
        }
    }
}
