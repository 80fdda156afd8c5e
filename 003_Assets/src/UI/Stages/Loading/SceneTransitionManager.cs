/*
 * Moves to a target scene behind a loading scene and keeps the loading screen up for a minimum
 * time. The static entry creates a throwaway GameObject carrying this component and runs the
 * coroutine on it. The coroutine adds the loading scene additively, then loads the target in
 * Single mode with activation held back. Once the load reaches its held state and the minimum time
 * has passed, it lets the target activate, which replaces all loaded scenes including the loading
 * screen.
 */
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Stats;
using SydaNex.Managers;
using TordeLix.ScriptableObjects;
using System.Collections;
using SydaNex.Scene;
using UnityEngine;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using GameObject = UnityEngine.GameObject;

namespace SydaNex.UI
{
    public class SceneTransitionManager : MonoBehaviour
    {
        public static void LoadSceneWithLoadingScreen(GameDescriptor gameDescriptor, string targetScenePath)
        {
            // A coroutine needs a MonoBehaviour instance to run on, and this static method has
            // none, so it creates one.
            var manager = new GameObject("SceneTransitionManager").AddComponent<SceneTransitionManager>();

            // Both values are read from the descriptor before any loading starts; a null
            // UIDescriptor throws here.
            var loadingScreen = gameDescriptor.UIDescriptor.LoadingScene;
            var minimumTime = gameDescriptor.MinimumLoadingTimeSeconds;
            
            manager.StartCoroutine(manager.LoadSceneSequenceByPath(loadingScreen, targetScenePath, minimumTime));
        }
        
        private IEnumerator LoadSceneSequenceByPath(string loadingScenePath, string targetScenePath, float minimumLoadingTime)
        {
            Printer.Info($"Loading {targetScenePath} with loading screen: {loadingScenePath}");
            // The timer starts before the loading scene loads, so that load time counts toward the
            // minimum.
            var startTime = Time.time;

            // Convert the loading scene path to a build index
            int loadingSceneIndex = SceneUtility.GetBuildIndexByScenePath(loadingScenePath);
            if (loadingSceneIndex < 0)
            {
                Debug.LogError($"Loading scene not found in Build Settings: {loadingScenePath}");
                yield break;
            }

            // Load the loading screen scene
            AsyncOperation loadingScreenOp = SceneManager.LoadSceneAsync(loadingSceneIndex, LoadSceneMode.Additive);
            while (!loadingScreenOp.isDone)
            {
                yield return null; // Wait for the loading screen scene to become active
            }

            Debug.Log("Loading screen is active.");

            // Convert the target scene path to a build index
            int targetSceneIndex = SceneUtility.GetBuildIndexByScenePath(targetScenePath);
            // If either scene is missing, the coroutine stops without destroying the manager
            // object; failing this check leaves the loading scene loaded.
            if (targetSceneIndex < 0)
            {
                Debug.LogError($"Target scene not found in Build Settings: {targetScenePath}");
                yield break;
            }

            // Start loading the target scene asynchronously
            AsyncOperation targetSceneOp = SceneManager.LoadSceneAsync(targetSceneIndex, LoadSceneMode.Single);
            // While activation is held, Unity stops progress at 0.9, so the loop below waits for
            // that value rather than for isDone.
            targetSceneOp.allowSceneActivation = false; // Prevent immediate activation

            // Wait until the target scene is fully loaded
            while (targetSceneOp.progress < 0.9f)
            {
                Debug.Log($"Target scene loading: {targetSceneOp.progress * 100}%");
                yield return null;
            }

            Debug.Log("Target scene is ready. Waiting for minimum loading time.");

            // Wait for the minimum loading time
            var elapsedTime = Time.time - startTime;
            // For example, a 3 s minimum with 1.2 s elapsed gives a 1.8 s wait; elapsed time uses
            // scaled Time.time while the wait itself uses real time.
            if (elapsedTime < minimumLoadingTime)
            {
                yield return new WaitForSecondsRealtime(minimumLoadingTime - elapsedTime);
            }

            Debug.Log("Minimum loading time completed. Proceeding to transition.");

            // Activate the target scene
            targetSceneOp.allowSceneActivation = true;
            // Yielding the operation resumes the coroutine once activation has finished.
            yield return targetSceneOp;

            Debug.Log("Target scene is now active.");

            // Cleanup
            Destroy(gameObject); // Destroy the SceneTransitionManager GameObject
        }
    }
}
