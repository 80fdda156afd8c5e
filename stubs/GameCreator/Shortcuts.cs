// Stand-in for GameCreator's ShortcutPlayer, ShortcutMainCamera and CacheUtils: the player character, the main camera, cached components.
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Characters;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    // The player is the Character marked as player (it registers itself when it wakes up).
    public static class ShortcutPlayer
    {
        private static GameObject _instance;

        public static GameObject Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = null;
                    foreach (Character character in Object.FindObjectsOfType<Character>(true))
                    {
                        if (character.IsPlayer)
                        {
                            _instance = character.gameObject;
                            break;
                        }
                    }
                }
                return _instance;
            }
        }

        public static Transform Transform => Instance != null ? Instance.transform : null;

        public static T Get<T>() where T : Component => CacheUtils.Get<T>(Instance);

        public static void Change(GameObject player)
        {
            _instance = player;
        }
    }

    // The main camera is the object with the MainCamera component.
    public static class ShortcutMainCamera
    {
        private static GameObject _instance;

        public static GameObject Instance
        {
            get
            {
                if (_instance == null)
                {
                    MainCamera mainCamera = Object.FindFirstObjectByType<MainCamera>();
                    _instance = mainCamera != null ? mainCamera.gameObject : null;
                }
                return _instance;
            }
        }

        public static T Get<T>() where T : Component => CacheUtils.Get<T>(Instance);

        public static void Change(GameObject mainCamera)
        {
            _instance = mainCamera;
        }
    }

    public static class CacheUtils
    {
        public static T Get<T>(GameObject gameObject) where T : Component
        {
            if (gameObject == null)
            {
                return null;
            }
            T component = gameObject.GetComponent<T>();
            return component != null ? component : null;
        }

        public static T Get<T>(Component component) where T : Component
        {
            return component == null ? null : Get<T>(component.gameObject);
        }
    }
}
