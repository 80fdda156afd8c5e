// Stand-in for GameCreator's Singleton<T>: finds or creates the one component, OnCreate once, kept across scene loads unless told not to.
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                if (EngineHost.Quitting)
                {
                    return null;
                }

                T instance = FindFirstObjectByType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                _instance = instance;

                Singleton<T> singleton = (Singleton<T>)(object)instance;
                if (singleton.SurviveSceneLoads)
                {
                    Transform root = instance.transform.root;
                    DontDestroyOnLoad(root.gameObject);
                }
                singleton.OnCreate();
                return _instance;
            }
        }

        protected virtual bool SurviveSceneLoads => true;

        protected virtual void OnCreate()
        {
        }
    }
}
