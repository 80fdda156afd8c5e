/*
 * Looks up the scene's StoryDirector in Awake, logging a warning when none exists. While enabled,
 * it listens to the static story completion event, but the completion handler has an empty body.
 */
using GameCreator.Runtime.Common;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using TordeLix.ScriptableObjects;
using SydaNex.Save;
using SydaNex.Analytics;
using SydaNex.Networking;

namespace SydaNex.Managers
{
    public class SceneManager : MonoBehaviour
    {
        private StoryDirector _storyDirector;

        private void Awake()
        {
            _storyDirector = FindAnyObjectByType<StoryDirector>();
            if (_storyDirector == null)
            {
                Printer.Warning(gameObject, "cannot find story director, problem!");
            }
        }

        private void OnEnable()
        {
            // The event is static, so the removal in OnDisable keeps a disabled manager from
            // staying referenced by it.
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
        }
    }
}
