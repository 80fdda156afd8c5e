/*
 * Plays a fireworks show around the player, and plays level-completed music the first time the
 * story director completes. Fire refuses to start while a show is running; otherwise StartSpawning
 * sets the busy flag and runs a coroutine. The coroutine spawns a random number of firework
 * prefabs in a ring around the player, each with a sound effect, a chance of a camera shake and a
 * random pause. It clears the flag when it ends.
 */
using System.Collections;
using Castle.Core.Internal;
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace SydaNex.Managers
{
    public class EffectsManager : MonoBehaviour
    {
        private StoryDirector _storyDirector;

        [SerializeField] private GameObject[] fireworks;
        [SerializeField] private AudioClip[] soundEffects;

        /// <summary>
        /// Set in Awake, so the most recently awakened instance is the one reachable through this
        /// field.
        /// </summary>
        public static EffectsManager Shortcut;

        [SerializeField] private float shakeDelay;

        [SerializeField] private int minCount = 30;
        [SerializeField] private int maxCount = 40;
        [SerializeField] private float minHeight = 3.5f;
        [SerializeField] private float maxHeight = 10f;
        [SerializeField] private float minRadius = 5f;
        [SerializeField] private float maxRadius = 30f;
        [SerializeField] private float minDelay = 0.1f;
        [SerializeField] private float maxDelay = 0.5f;
        [SerializeField] private float shakeDuration = 0.5f;
        [SerializeField] private float shakeProbability = 0.25f;


        private bool _busy;

        private void Awake()
        {
            _storyDirector = FindAnyObjectByType<StoryDirector>();
            if (_storyDirector == null)
            {
                Printer.Warning(gameObject, "cannot find story director, problem!");
            }

            Shortcut = this;
        }

        public void StartSpawning()
        {
            _busy = true;
            StartCoroutine(SpawnPrefabsWithDelay());
        }

        private IEnumerator SpawnPrefabsWithDelay()
        {
            GameObject targetObject = ShortcutPlayer.Instance;
            TCamera camera = ShortcutMainCamera.Get<TCamera>();
            
            // _busy must be cleared on this early exit, otherwise Fire would never start a show
            // again.
            if (targetObject == null || fireworks.IsNullOrEmpty() || soundEffects.IsNullOrEmpty() || camera == null)
            {
                Debug.LogWarning("Target object or prefab list is missing.");
                _busy = false;
                yield break;
            }

            // Integer Random.Range excludes its maximum, so the +1 makes maxCount reachable: 30
            // and 40 give between 30 and 40 spawns.
            int spawnCount = Random.Range(minCount, maxCount + 1);

            for (int i = 0; i < spawnCount; i++)
            {
                GameObject prefab = fireworks[Random.Range(0, fireworks.Length)];

                Vector3 randomDirection = Random.insideUnitSphere;
                // Zeroing y keeps the offset horizontal. For example, (0.3, 0.8, -0.4) becomes
                // (0.3, 0, -0.4), which normalizes to (0.6, 0, -0.8) and gives (6, 0, -8) with a
                // radius of 10.
                randomDirection.y = 0;
                randomDirection = randomDirection.normalized * Random.Range(minRadius, maxRadius);

                Vector3 spawnPosition = targetObject.transform.position + randomDirection;
                spawnPosition.y += Random.Range(minHeight, maxHeight);

                Instantiate(prefab, spawnPosition, Quaternion.identity);
                Singleton<Audio.AudioManagerDRALETO>.Instance.PlayFx(soundEffects);

                // Random.value lies in [0, 1], so a probability of 0.25 shakes the camera on
                // roughly one spawn in four.
                if (Random.value <= shakeProbability)
                {
                    camera.AddBurstShake(shakeDelay, shakeDuration, ShakeEffect.Create);
                }

                float delay = Random.Range(minDelay, maxDelay);
                yield return new WaitForSeconds(delay);
            }

            _busy = false;
        }

        public bool Fire()
        {
            // Returns true both when a show is already running and when a new one starts.
            if (_busy)
            {
                return _busy;
            }

            StartSpawning();
            return true;
        }

        private void OnEnable()
        {
            StoryDirector.EventOnStoryDirectorCompleted += OnStoryModeCompleted;
        }

        private void OnDisable()
        {
            StoryDirector.EventOnStoryDirectorCompleted -= OnStoryModeCompleted;
        }

        void Update()
        {
        }

        void OnStoryModeCompleted(StoryDirector storyDirector, WorldManager worldManager, bool firstTime)
        {
            if (firstTime)
            {
                // If no GameDescriptor is loaded, the conditional access yields null, and that
                // null is passed to the music player.
                var songs = Singleton<GameManager>.Instance.GameDescriptor?.AudioDescriptor.FXLevelCompleted;
                Singleton<Audio.AudioManagerDRALETO>.Instance.PlayBackgroundMusicOneShot(songs);
            }
        }
    }
}
