/*
 * Global game singleton that Unity creates before the first scene loads; it blocks until the game
 * descriptor asset arrives through Addressables and then starts analytics. It owns the current
 * session id, which is created lazily on first read. ResetSessionId closes the session and reports
 * its length. It also owns the global save data, loaded in OnCreate or on first access, and
 * created and saved fresh when no save exists.
 */
using System;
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
    public class GameManager : Singleton<GameManager>
    {
        /// <summary>
        /// Assigned only by OnGameDescriptor on a successful load; it stays null before that or
        /// after a failure.
        /// </summary>
        private GameDescriptor _gameDescriptor;
        public GameDescriptor GameDescriptor
        {
            get { return _gameDescriptor; }
        }

        public bool GameDescriptorAvailable
        {
            get
            {
                return this._gameDescriptor != null;
            }
        }

        // This runs before any scene has even loaded
        // autoinstantiates analytics and gets all necessery configs
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void InitializeSingleton()
        {
            Printer.Info($"Initializing GameManager before the first scene has loaded...");
            Printer.Info($"Available gamdescriptor? {Instance.GameDescriptorAvailable}");
            // WaitForCompletion blocks the main thread until the load ends, so the outcome of the
            // descriptor load is known before analytics start and before any scene loads.
            Instance.LoadGameDescriptor().WaitForCompletion();
            Printer.Info($"Available gamdescriptor? {Instance.GameDescriptorAvailable}");
            Printer.Info($"Initialize analytics first time with default");
            AnalyticsDRALETO.Initialize(null);
            // The discard only reads Instance, so that the service singleton gets created.
            _ = Singleton<AnalyticsDRALETOService>.Instance;
            Singleton<NetworkServiceDRALETO>.Instance.RefreshAnalyticsSettings();
        }

        public event Action<GameDescriptor> EventOnGameDescriptorLoaded;

        void Awake()
        {
        }

        String _sessionId;

        public String SessionId
        {
            get
            {
                // Example: a first read at 12.0 s realtime stamps the start. ResetSessionId at
                // 72.5 s then reports 60.5 s, and the next read starts a new session.
                if (_sessionId == null)
                {
                    _sessionId = PlayerDescriptor.GenerateShortUniqueString();
                    Printer.Info($"Starting a new session: {_sessionId}");
                    // realtimeSinceStartup ignores Time.timeScale, so paused time counts toward
                    // the session length.
                    _sessionStartTime = Time.realtimeSinceStartup;
                    EventOnNewSession?.Invoke(_sessionId);
                }
                return _sessionId;
            }
        }

        float _sessionStartTime;
        public static event Action<string> EventOnNewSession;
        public static event Action<string,float> EventOnFinishedSession;

        public void ResetSessionId()
        {
            float sessionLengthSeconds = 0;
            // With no open session nothing is reported, and clearing the id below changes nothing.
            if (_sessionId != null)
            {
                sessionLengthSeconds = Time.realtimeSinceStartup - _sessionStartTime;
                EventOnFinishedSession?.Invoke(_sessionId, sessionLengthSeconds);

            }
            _sessionId = null;
        }

        private Save.GlobalData _globalData;
        public Save.GlobalData GlobalData
        {
            get
            {
                // Uses the same load-or-create steps as OnCreate, as a fallback when the field is
                // still null at first access.
                if (_globalData == null)
                {
                    _globalData = SaveManagerDRALETO.LoadGlobal<Save.GlobalData>();
                    if (_globalData == null)
                    {
                        // first time starting game!
                        Printer.Info("No global data, prolly first time running");
                        _globalData = new Save.GlobalData();
                        // Saving the new object at once means the next LoadGlobal finds data
                        // instead of creating it again.
                        SaveManagerDRALETO.SaveGlobal<Save.GlobalData>(_globalData);
                    }
                }
                return _globalData;
            }
        }

        protected override void OnCreate()
        {
            _globalData = SaveManagerDRALETO.LoadGlobal<Save.GlobalData>();
            if (_globalData == null)
            {
                // first time starting game!
                Printer.Info("No saved global data, probably first time running?");
                _globalData = new Save.GlobalData();
                SaveManagerDRALETO.SaveGlobal<Save.GlobalData>(_globalData);
            }
        }

        private AsyncOperationHandle<GameDescriptor> LoadGameDescriptor()
        {
            // The string is the Addressables key, so the asset must be registered under exactly
            // this address.
            var op = Addressables.LoadAssetAsync<GameDescriptor>("Game Descriptor");
            op.Completed += OnGameDescriptor;

            return op;
        }

        private void OnGameDescriptor(AsyncOperationHandle<GameDescriptor> handle)
        {
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                _gameDescriptor = handle.Result;
                Printer.Info("Game Descriptor loaded!");
                EventOnGameDescriptorLoaded?.Invoke(_gameDescriptor);
            }
            else
            {
                // On failure the descriptor stays null and EventOnGameDescriptorLoaded is not
                // raised.
                Printer.Error("Game Descriptor failed to load, game will not work! FIX");
            }
        }
    }
}
