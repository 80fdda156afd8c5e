/*
 * Collects gameplay, settings and consent events into analytics records and hands them to a
 * dispatcher that sends them in batches. The static AnalyticsDRALETO class holds the shared state:
 * settings read from the game descriptor and optionally overlaid by remote values, environment
 * info, the dispatcher, and a cancellable loop that flushes on a timer while the app has focus.
 * Initialize must run first, because it builds the dispatcher and then touches the
 * AnalyticsDRALETOService singleton, whose OnCreate subscribes to game and UI events. Each handler
 * packs its arguments into a property dictionary and calls TrackEvent. TrackEvent drops any event
 * that the player's consent level or the include/exclude lists filter out and queues the rest.
 */
using GameCreator.Runtime.Common;
using Castle.Core.Internal;
using SydaNex.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using SydaNex.Settings;
using SydaNex.Save;
using SydaNex.Networking;
using TordeLix.ScriptableObjects;
using static SydaNex.Settings.SettingsManager;

namespace SydaNex.Analytics {
    public static class AnalyticsDRALETO {
        /// <summary>
        /// Set only by an Initialize call that gets past the app-key check. TrackEvent and Flush
        /// reach it through ?., so with no dispatcher a built event is simply discarded.
        /// </summary>
        private static IDispatcher _dispatcher;
        private static EnvironmentInfo _env;

        /// <summary>
        /// Replaced on every Initialize before the app-key check. ShouldIgnoreEvent and
        /// GetFlushInterval therefore read the newest include, exclude and interval values even
        /// when the dispatcher is not rebuilt.
        /// </summary>
        private static Settings _settings;
        /// <summary>
        /// Milliseconds between flushes for the running loop. A value of 0 or less is how
        /// StopPolling tells that no loop is running.
        /// </summary>
        private static int _flushTimer;
        /// <summary>
        /// Cancelled and nulled by StopPolling. A waiting loop then leaves its Task.Delay through
        /// TaskCanceledException.
        /// </summary>
        private static CancellationTokenSource _pollingCancellationTokenSource;

        /// <summary>
        /// A null remoteSettings means descriptor values only; otherwise remote include, exclude
        /// and interval overlay the descriptor. A repeat call swaps in a new dispatcher and carries
        /// the old one's queued events across.
        /// </summary>
        public static void Initialize(NetworkServiceDRALETO.SettingsElement remoteSettings = null) {
            string initType = remoteSettings == null ? "default" : "remote";

            Printer.Info($"Initializing analytics service with {initType} data");
            Printer.Info("Initializing Analytics");

            _settings = remoteSettings != null ? LoadRemoteSettings(remoteSettings) : LoadDefaultSettings();

            string appKey = _settings.AppKey;

            // An empty key returns before _env or the dispatcher change. Any previous dispatcher
            // stays in use, and the service singleton is not touched on this path.
            if (appKey.IsNullOrEmpty()) {
                Debug.LogWarning($"The AnalyticsDRALETO App Key {appKey} is invalid. Tracking will be disabled");
                return;
            }

            // Must come before the Dispatcher constructor, which receives _env, and before
            // TrackEvent copies _env into each event.
            _env = Environment.GetEnvironmentInfo(Version.GetVersionInfo(_settings));

            List<Event> pendingEvents = new List<Event>();

            // Takes events the old dispatcher had queued but not yet sent, so replacing it does
            // not silently lose them.
            if (_dispatcher != null)
            {
                pendingEvents = _dispatcher.PendingEvents();
            }

            _dispatcher = new Dispatcher(_settings.AppKey, _settings.SelfHostURL, _settings.EndPoint, _env);

            if (!pendingEvents.IsNullOrEmpty()) {
                Printer.Info("[ANALTYICS] Have several events from old dispatcher, will add them if they bass new criteria");

                // Carried-over events are filtered again against the new include/exclude lists and
                // the current consent. For example, an event queued under Include "*" is dropped
                // if the new Exclude names it.
                pendingEvents.Where(e => !ShouldIgnoreEvent(e.eventName)).ToList().ForEach(e => _dispatcher.Enqueue(e));
            }

            // The value is discarded; the read exists only to touch the service singleton after
            // the dispatcher is ready. Its handlers, including the OnApplicationStart event
            // tracked in OnCreate, then find a dispatcher to queue into.
            _ = Singleton<AnalyticsDRALETOService>.Instance;
        }

        /// <summary>
        /// Starts from the descriptor defaults and overrides only include, exclude and flush
        /// interval. App key, endpoint and base URL always come from the descriptor.
        /// </summary>
        private static Settings LoadRemoteSettings(NetworkServiceDRALETO.SettingsElement remoteSettings) {
            Printer.Info("Loading remote analytics settings");

            Settings aSettings = LoadDefaultSettings();

            aSettings.Include = remoteSettings.include;
            aSettings.Exclude = remoteSettings.exclude;
            aSettings.FlushInterval = remoteSettings.flush_interval;

            return aSettings;
        }

        private static Settings LoadDefaultSettings() {
            Printer.Info("Loading default anal settings from descriptor");

            // Every setting comes from GameManager's GameDescriptor, so GameManager.Instance must
            // exist whenever Initialize runs.
            GameDescriptor gameDescriptor = GameManager.Instance.GameDescriptor;

            Settings aSettings = new Settings
            {
                AppKey = gameDescriptor.ApiKey,
                EndPoint = gameDescriptor.AnalyticsEndpoint,
                FlushInterval = gameDescriptor.AnalyticsFlushInterval,
                SelfHostURL = gameDescriptor.BaseUrl,
                Exclude = gameDescriptor.AnalyticsExclude,
                Include = gameDescriptor.AnalyticsInclude
            };

            return aSettings;
        }

        /// <summary>
        /// Declared async void, so callers never wait for it: the loop keeps running in the
        /// background until its token source is cancelled.
        /// </summary>
        private static async void StartPolling(int flushTimer)
        {

            // Stops any loop already running, so repeated focus gains do not stack several loops
            // flushing in parallel.
            StopPolling();

            _flushTimer = flushTimer;
            _pollingCancellationTokenSource = new CancellationTokenSource();

            // Each pass waits _flushTimer milliseconds and then flushes. With 60000 the dispatcher
            // is flushed about once a minute while the app stays focused.
            while (_pollingCancellationTokenSource != null && !_pollingCancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    // The token is read from the field at call time. After StopPolling cancels
                    // that source, this await throws TaskCanceledException and the catch below
                    // ends the loop.
                    await Task.Delay(_flushTimer, _pollingCancellationTokenSource.Token);
                    Flush();
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            }
        }

        private static void StopPolling()
        {
            // When no positive timer is recorded, this returns without touching the token source.
            // That is the state before the first StartPolling and after an earlier stop.
            if (_flushTimer <= 0) {
                return;
            }

            _pollingCancellationTokenSource?.Cancel();
            _pollingCancellationTokenSource = null;
            _flushTimer = 0;
        }

        /// <summary>
        /// Gaining focus restarts the timed flush with GetFlushInterval's value. Losing focus sends
        /// the queue once and stops the timer, so nothing is sent on a timer while unfocused.
        /// </summary>
        public static void OnApplicationFocus(bool hasFocus) {
            if (hasFocus) {
                StartPolling(GetFlushInterval());
            }
            else
            {
                Flush();
                StopPolling();
            }
        }

        public static void Flush()
        {
            _dispatcher?.Flush();
        }

        public static bool IsTrackingEnabled() {
            // Returns true unconditionally, so the first check in TrackEvent never blocks. All
            // filtering happens in ShouldIgnoreEvent.
            return true;
        }

        /// <summary>
        /// Builds one Event from the name, the current session id, the shared environment info and
        /// player info, then queues it. Nothing is sent here.
        /// </summary>
        public static void TrackEvent(string eventName, SettingsManager.Level level, Dictionary<string, object> props = null)
        {
            if (!IsTrackingEnabled())
            {
                return;
            }

            if (ShouldIgnoreEvent(eventName)) {
                return;
            }

            // A fresh empty dictionary replaces null, so every queued event carries a non-null
            // props map.
            if (props == null)
            {
                props = new Dictionary<string, object>();
            }

            // Global-level events get an empty PlayerInfo, so settings changed at global level are
            // not tied to the current player. Every other level reads the current player's info.
            PlayerInfo playerInfo = level == Level.Global ? new PlayerInfo() : Environment.GetPlayerInfo();

            Event eventValue = new Event()
            {
                timestamp = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
                sessionId = GameManager.Instance.SessionId,
                eventName = eventName,
                systemProps = _env,
                playerInfo = playerInfo,
                props = props,
            };

            // Sending happens later on Flush, which is called from the polling loop, on focus
            // loss, or by the handlers that flush straight after tracking.
            _dispatcher?.Enqueue(eventValue);
        }

        /// <summary>
        /// Returns true when the event must be dropped, checking consent first and the
        /// include/exclude lists only under full consent. For example, with limited consent only,
        /// "OnNewSession" passes and "OnQuizStart" is dropped. With full consent, Include "*" and
        /// Exclude "OnSceneStart, OnSceneFinish", "OnSceneStart" is dropped and "OnQuizStart"
        /// passes.
        /// </summary>
        private static bool ShouldIgnoreEvent(string eventName) {
            GlobalData data = GameManager.Instance.GlobalData;
            SettingsData settings = data.SettingsData;

            // Starts as banned. If neither the limited nor the full consent flag is set, this true
            // value is what gets returned.
            bool attBans = true;

            if (settings.IsNotCompliantWithTOCAtAll()) {
                return true;
            }

            if (settings.CompliantWithTOCLimited) {
                // Under limited consent only the names in BASIC_EVENTS get through, compared
                // exactly.
                attBans = !AnalyticsDRALETOService.BASIC_EVENTS.Contains(eventName);
            }

            // Without full consent the include/exclude lists are never consulted.
            if (!settings.CompliantWithTOCFull) {
                return attBans;
            }
            
            // Include is either "*" or a comma list whose entries are trimmed and compared exactly
            // and case-sensitively, so "OnQuizStart, OnQuizStart2" matches both names. An empty
            // Include matches nothing, so under full consent every event is dropped.
            bool attIncludes = !_settings.Include.IsNullOrEmpty() && (_settings.Include.Equals("*") || _settings.Include.Split(",").Select(e => e.Trim()).Any(e => eventName.Equals(e)));
            bool attExcludes = !_settings.Exclude.IsNullOrEmpty() && (_settings.Exclude.Equals("*") || _settings.Exclude.Split(",").Select(e => e.Trim()).Any(e => eventName.Equals(e)));

            if (settings.CompliantWithTOCFull) {
                // Exclude wins over Include: an event named in both lists is dropped.
                attBans = attExcludes || !attIncludes;
            }

            return attBans;
        }

        private static int GetFlushInterval()
        {
            // A positive configured interval in milliseconds is used as is, e.g. 5000 gives a
            // flush every five seconds.
            if (_settings.FlushInterval > 0)
            {
                return Mathf.Max(0, _settings.FlushInterval);
            }

            // With no positive interval configured, debug builds flush every 2000 ms and others
            // every 60000 ms. The result is therefore always positive.
            if (_env.isDebug)
            {
                return 1000 * 2;
            }

            return 1000 * 60;
        }
    }


    /// <summary>
    /// Singleton that turns game, UI, quiz, consent and input events into TrackEvent calls. The
    /// constants below are the property keys those calls use.
    /// </summary>
    public class AnalyticsDRALETOService : Singleton<AnalyticsDRALETOService>
    {
        private static readonly string EXTRA = "extra";
        private static readonly string ID = "id";

        private static readonly string FROM = "from";
        private static readonly string TO = "to";
        private static readonly string VALUE = "value";

        private static readonly string WIDTH = "width";
        private static readonly string HEIGHT = "height";
        private static readonly string REFRESH_RATE = "refresh_rate";

        private static readonly string LEVEL = "level";

        private static readonly string NAME = "name";
        private static readonly string TYPE = "type";
        private static readonly string URL = "url";

        /// <summary>
        /// Public event names that ShouldIgnoreEvent and the handlers share through BASIC_EVENTS.
        /// </summary>
        public static string ON_NEW_SESSION = "OnNewSession";
        public static string ON_APPLICATION_START = "OnApplicationStart";

        /// <summary>
        /// These fields must stay declared above BASIC_EVENTS: static initializers run in textual
        /// order. If they moved below it, the array would hold nulls and these events would be
        /// dropped under limited consent.
        /// </summary>
        public static string ON_TOC_ACCEPT_LIMITED = "OnTOCAcceptLimited";
        public static string ON_TOC_REJECT = "OnTOCReject";

        // BASIC EVENTS ARE THEY THAT ALLOW CONSENT BASED TRACK
        public static readonly string[] BASIC_EVENTS = new string[] { ON_TOC_ACCEPT_LIMITED, ON_NEW_SESSION, ON_APPLICATION_START, ON_TOC_REJECT };

        /// <summary>
        /// Property keys for scene, session, player, quiz, world, task, fun fact and dialogue
        /// events, as they appear in the sent props.
        /// </summary>
        private const string SCENE_NAME = "scene";
        private const string DURATION = "duration";
        private const string PLAYER_ID = "player_id";
        private const string INSTALL_ID = "install_id";

        private const string QUIZ_ID = "quiz_id";
        private const string QUIZ_LIVES_LEFT = "lives_left";
        private const string QUIZ_DURATION_SECONDS = "duration_seconds";
        private const string QUIZ_POINTS = "points";

        private const string ANSWER_ID = "answer_id";
        private const string QUESTION_ID = "question_id";
        private const string TIME_ELAPSED = "time_elapsed";
        private const string SEQUENCE = "seq";

        private const string WORLD_ID = "world_id";
        private const string TASK_ID = "task_id";
        private const string TASK_ID_ORIGINAL = "task_id_original";

        private const string FUN_FACT_ID = "fun_fact_id";

        private const string QUEST_ID = "quest_id";
        private const string DIALOGUE_ID = "dialogue_id";


        /// <summary>
        /// Subscribes every handler to its static or singleton event source and tracks the
        /// application start right away. InputDeviceSwitcher.Instance must already exist when this
        /// runs.
        /// </summary>
        protected override void OnCreate()
        {
            GameManager.EventOnNewSession += OnNewSession;
            // Runs during creation, which Initialize triggers only after the dispatcher is set, so
            // this first event can be queued.
            OnApplicationStart();

            // Player Profile Validations (Create and Delete Player)
            SydaNex.UI.ProfileManager.EventOnPlayerCreate += OnPlayerCreate;
            SydaNex.UI.ProfileManager.EventOnPlayerDelete += OnPlayerDelete;

            // Game Session Validations
            GameManager.EventOnFinishedSession += OnFinishedSession;

            // Scene Validations
            SydaNex.Scene.SceneLifecycleManager.EventOnSceneStarted += OnSceneStarted;
            SydaNex.Scene.SceneLifecycleManager.EventOnSceneFinished += OnSceneFinished;

            // Settings Validations
            SydaNex.UI.DropdownGraphicsQualityLevel.EventQualityLevelChanged += OnGraphicsQualityLevelChanged;
            SydaNex.UI.DropdownGraphicsResolution.EventGraphicsResolutionChanged += OnGraphicsResolutionChanged;
            SydaNex.UI.DropdownGraphicsTier.EventGraphicsTierChanged += OnGraphicsTierChanged;
            SydaNex.UI.DropdownControllerLanguage.EventLanguageChanged += OnLanguageChanged;
            SydaNex.UI.DropdownControllerPercentage.EventSettingsPercentageChanged += OnSettingsPercentageChanged;
            SydaNex.UI.ToggleControllerBool.EventSettingsToggleChanged += OnSettingsToggleChanged;
            SydaNex.UI.ControllerSettingsReset.EventSettingsReset += OnSettingsReset;

            // World and Task Completions
            SydaNex.Statistics.StatisticsStory.EventOnTaskCompleted += OnTaskCompleted;
            DialogueManager.EventOnAnyEssentialDialogueManagerCompleted += OnAnyEssentialDialogueManagerCompleted;
            SydaNex.Funfact.FunFactProp.EventAnyFunFactFirstTimeConsumed += OnAnyFunFactFirstTimeConsumed;
            SydaNex.Managers.StoryDirector.EventOnStoryDirectorCompleted += OnStoryDirectorCompleted;

            // Trivia Events
            TriviaQuizGame.TQGGameController.EventQuizStarted += OnQuizStarted;
            TriviaQuizGame.TQGGameController.EventQuestionStarted += OnQuestionStarted;
            TriviaQuizGame.TQGGameController.EventCorrectAnswerChosen += OnCorrectAnswerChosen;
            TriviaQuizGame.TQGGameController.EventWrongAnswerChosen += OnWrongAnswerChosen;
            TriviaQuizGame.TQGGameController.EventQuizFinishedGameover += OnQuizFinishedGameover;
            TriviaQuizGame.TQGGameController.EventQuizFinishedVictory += OnQuizFinishedVictory;

            // UI Main Menu Events
            SydaNex.UI.ControllerMainMenu.EventOnManualClicked += OnManualClicked;
            SydaNex.UI.ControllerMainMenu.EventOnProjectClicked += OnProjectClicked;
            SydaNex.UI.ControllerFeedback.EventFeedbackClicked += OnFeedbackClicked;

            // TOC Events
            SydaNex.UI.ControllerTOC.EventTOCAcceptFull += OnTOCAcceptFull;
            SydaNex.UI.ControllerTOC.EventTOCAcceptLimited += OnTOCAcceptLimited;
            SydaNex.UI.ControllerTOC.EventTOCReject += OnTOCReject;

            // INPUT DEVICE SWITCHING EVENTS
            SydaNex.Hints.InputDeviceSwitcher.Instance.EventInputDeviceChange += OnInputDeviceChange;

            //SIDEKICK RELATED EVENTS
            TordeLix.Characters.CharacterSidekick.EventSidekickHelp += OnSidekickHelp;
        }

        /// <summary>
        /// A missing id is stored as null rather than leaving the key out, so the key set is the
        /// same for every sidekick event.
        /// </summary>
        private void OnSidekickHelp(TordeLix.Characters.CharacterSidekick.SidekickHelpType type, Int64? id, string extra)
        {
            Dictionary<string, object> props = new Dictionary<string, object> {
                { TYPE, type.ToString() },
                { ID, id },
                { EXTRA, extra },
            };

            AnalyticsDRALETO.TrackEvent("OnSidekickHelp", SettingsManager.Level.Player, props);
        }

        private void OnInputDeviceChange(SydaNex.Hints.InputDeviceSwitcher.InputDeviceType from, SydaNex.Hints.InputDeviceSwitcher.InputDeviceType to)
        {
            Dictionary<string, object> props = new Dictionary<string, object> {
                { FROM, from.ToString() },
                { TO, to.ToString() }
            };

            AnalyticsDRALETO.TrackEvent("OnInputDeviceChange", SettingsManager.Level.Player, props);
        }

        /// <summary>
        /// The flush sends the consent choice at once instead of waiting for the timer. This event
        /// is not in BASIC_EVENTS, so it is queued only if settings already report full consent
        /// when the handler runs.
        /// </summary>
        private void OnTOCAcceptFull()
        {
            AnalyticsDRALETO.TrackEvent("OnTOCAcceptFull", SettingsManager.Level.Player);
            AnalyticsDRALETO.Flush();
        }

        private void OnTOCAcceptLimited()
        {
            // A basic event, so limited consent lets it through; the flush sends it right away.
            AnalyticsDRALETO.TrackEvent(AnalyticsDRALETOService.ON_TOC_ACCEPT_LIMITED, SettingsManager.Level.Player);
            AnalyticsDRALETO.Flush();
        }

        private void OnTOCReject()
        {
            // Also a basic event, so it passes limited consent and is sent immediately by the
            // flush.
            AnalyticsDRALETO.TrackEvent(AnalyticsDRALETOService.ON_TOC_REJECT, SettingsManager.Level.Player);
            AnalyticsDRALETO.Flush();
        }

        private void OnSettingsReset()
        {
            AnalyticsDRALETO.TrackEvent("OnSettingsReset", SettingsManager.Level.Player);
        }

        private void OnSettingsToggleChanged(SydaNex.Settings.SettingsManager.SettingTypeToggle toggle, SydaNex.Settings.SettingsManager.Level level, bool value)
        {
            Dictionary<string, object> props = new Dictionary<string, object> {
                { TYPE, toggle.ToString() },
                { VALUE, value },
            };

            // The setting's own level is passed through, so a Global-level toggle is recorded with
            // an empty PlayerInfo.
            AnalyticsDRALETO.TrackEvent("OnSettingsToggleChange", level, props);
        }

        private void OnSettingsPercentageChanged(SydaNex.Settings.SettingsManager.SettingTypePercentage percentage, SydaNex.Settings.SettingsManager.Level level, float value)
        {
            Dictionary<string, object> props = new Dictionary<string, object> {
                { TYPE, percentage.ToString() },
                { VALUE, value },
            };

            // Same as the toggle case: the level chooses whether player info is attached.
            AnalyticsDRALETO.TrackEvent("OnSettingsPercentageChange", level, props);
        }

        private void OnLanguageChanged(string language)
        {
            Dictionary<string, object> props = new Dictionary<string, object> {
                { VALUE, language },
            };

            AnalyticsDRALETO.TrackEvent("OnLanguageChange", SettingsManager.Level.Player, props);
        }

        private void OnGraphicsTierChanged(int tier)
        {
            Dictionary<string, object> props = new Dictionary<string, object> {
                { VALUE, tier },
            };

            AnalyticsDRALETO.TrackEvent("OnGraphicsTierChange", SettingsManager.Level.Player, props);
        }

        private void OnGraphicsResolutionChanged(Resolution resolution)
        {
            // The refresh rate is rounded to a whole number with Math.Round's default midpoint
            // rule, e.g. 59.94 becomes 60.
            Dictionary<string, object> props = new Dictionary<string, object> {
                { WIDTH, resolution.width },
                { HEIGHT, resolution.height },
                { REFRESH_RATE, System.Math.Round(resolution.refreshRateRatio.value, 0) }
            };

            AnalyticsDRALETO.TrackEvent("OnGraphicsResolutionChange", SettingsManager.Level.Player, props);
        }

        private void OnGraphicsQualityLevelChanged(int level)
        {
            Dictionary<string, object> props = new Dictionary<string, object> {
                { LEVEL, level },
            };

            AnalyticsDRALETO.TrackEvent("OnGraphicsQualityLevelChange", SettingsManager.Level.Player, props);
        }

        private void OnFeedbackClicked(NetworkServiceDRALETO.FeedbackElement element)
        {
            // Copies the three feedback fields as given; a null field becomes a null value under
            // its key.
            Dictionary<string, object> props = new Dictionary<string, object> {
                { NAME, element.name },
                { TYPE, element.type },
                { URL, element.url },
            };

            AnalyticsDRALETO.TrackEvent("OnFeedbackClick", SettingsManager.Level.Player, props);
        }

        private void OnProjectClicked()
        {
            AnalyticsDRALETO.TrackEvent("OnProjectClick", SettingsManager.Level.Player);
        }

        private void OnManualClicked()
        {
            AnalyticsDRALETO.TrackEvent("OnManualClick", SettingsManager.Level.Player);
        }

        private void OnSceneFinished(string sceneName, float duration)
        {
            // Duration is recorded exactly as the scene lifecycle reports it.
            Dictionary<string, object> props = new Dictionary<string, object> { { SCENE_NAME, sceneName }, { DURATION, duration } };
            AnalyticsDRALETO.TrackEvent("OnSceneFinish", SettingsManager.Level.Player, props);
        }

        private void OnSceneStarted(string sceneName)
        {
            Dictionary<string, object> props = new Dictionary<string, object> { { SCENE_NAME, sceneName } };
            AnalyticsDRALETO.TrackEvent("OnSceneStart", SettingsManager.Level.Player, props);
        }

        private void OnFinishedSession(string sessionId, float duration)
        {
            // The ended session's id is recorded under "id", which is separate from the current
            // session id TrackEvent attaches to the event itself.
            Dictionary<string, object> props = new Dictionary<string, object> { { ID, sessionId }, { DURATION, duration } };
            AnalyticsDRALETO.TrackEvent("OnFinishedSession", SettingsManager.Level.Player, props);
        }

        private void OnNewSession(string sessionId)
        {
            Dictionary<string, object> props = new Dictionary<string, object> { { ID, sessionId } };
            AnalyticsDRALETO.TrackEvent(AnalyticsDRALETOService.ON_NEW_SESSION, SettingsManager.Level.Player, props);
        }

        private void OnApplicationStart()
        {
            AnalyticsDRALETO.TrackEvent(AnalyticsDRALETOService.ON_APPLICATION_START, SettingsManager.Level.Player);
        }

        private void OnApplicationQuit()
        {
            // Duration is Unity's real time since startup, in seconds. The flush then tries to
            // send the queue before the app closes.
            Dictionary<string, object> props = new Dictionary<string, object> { { DURATION, Time.realtimeSinceStartup } };
            AnalyticsDRALETO.TrackEvent("OnApplicationQuit", SettingsManager.Level.Player, props);
            AnalyticsDRALETO.Flush();
        }

        private void OnPlayerDelete(PlayerDescriptor pd)
        {
            AnalyticsDRALETO.TrackEvent("OnPlayerDelete", SettingsManager.Level.Player, ConvertPlayerDescriptor(pd));
        }

        /// <summary>
        /// Only the player's ID is sent, shared by the create and delete events.
        /// </summary>
        private Dictionary<string, object> ConvertPlayerDescriptor(PlayerDescriptor pd)
        {
            Dictionary<string, object> props = new Dictionary<string, object>() {
                { PLAYER_ID, pd.ID },
            };

            return props;
        }

        private void OnPlayerCreate(PlayerDescriptor pd)
        {
            AnalyticsDRALETO.TrackEvent("OnPlayerCreate", SettingsManager.Level.Player, ConvertPlayerDescriptor(pd));
        }

        /// <summary>
        /// Shared by the victory and game-over handlers, so both outcomes carry the same four keys.
        /// </summary>
        private Dictionary<string, object> ConvertQuizFinished(TordeLix.ScriptableObjects.QuizDescriptor descriptor, float livesLeft, double durationSeconds, float points)
        {
            Dictionary<string, object> props = new Dictionary<string, object>() {
                    { QUIZ_ID, descriptor.Id },
                    { QUIZ_LIVES_LEFT, livesLeft },
                    { QUIZ_DURATION_SECONDS, durationSeconds },
                    { QUIZ_POINTS, points },
                };

            return props;
        }

        private void OnQuizFinishedVictory(TordeLix.ScriptableObjects.QuizDescriptor descriptor, float livesLeft, double durationSeconds, float points)
        {
            Dictionary<string, object> props = ConvertQuizFinished(descriptor, livesLeft, durationSeconds, points);
            AnalyticsDRALETO.TrackEvent("OnQuizFinishedVictory", SettingsManager.Level.Player, props);
        }

        private void OnQuizFinishedGameover(TordeLix.ScriptableObjects.QuizDescriptor descriptor, float livesLeft, double durationSeconds, float points)
        {
            Dictionary<string, object> props = ConvertQuizFinished(descriptor, livesLeft, durationSeconds, points);
            AnalyticsDRALETO.TrackEvent("OnQuizFinishedGameover", SettingsManager.Level.Player, props);
        }

        /// <summary>
        /// Shared by the correct and wrong answer handlers. Time elapsed is counted from quiz
        /// start, as passed in.
        /// </summary>
        private Dictionary<string, object> ConvertQuizAnswer(TordeLix.ScriptableObjects.QuizDescriptor descriptor, TriviaQuizGame.Types.Question question, TriviaQuizGame.Types.Answer answer, float timeElapsedFromStart)
        {
            Dictionary<string, object> props = new Dictionary<string, object>() {
                    { QUIZ_ID, descriptor.Id },
                    { QUESTION_ID, question.Id },
                    { ANSWER_ID, answer.Id },
                    { TIME_ELAPSED, timeElapsedFromStart },
                };

            return props;
        }

        private void OnWrongAnswerChosen(TordeLix.ScriptableObjects.QuizDescriptor descriptor, TriviaQuizGame.Types.Question question, TriviaQuizGame.Types.Answer answer, float timeElapsedFromStart)
        {
            Dictionary<string, object> props = ConvertQuizAnswer(descriptor, question, answer, timeElapsedFromStart);
            AnalyticsDRALETO.TrackEvent("OnWrongAnswer", SettingsManager.Level.Player, props);
        }

        private void OnCorrectAnswerChosen(TordeLix.ScriptableObjects.QuizDescriptor descriptor, TriviaQuizGame.Types.Question question, TriviaQuizGame.Types.Answer answer, float timeElapsedFromStart)
        {
            Dictionary<string, object> props = ConvertQuizAnswer(descriptor, question, answer, timeElapsedFromStart);
            AnalyticsDRALETO.TrackEvent("OnCorrectAnswer", SettingsManager.Level.Player, props);
        }

        private void OnQuestionStarted(TordeLix.ScriptableObjects.QuizDescriptor descriptor, TriviaQuizGame.Types.Question question, int sequence)
        {
            // The seq value is the question's position as reported by the quiz controller.
            Dictionary<string, object> props = new Dictionary<string, object>() {
                    { QUIZ_ID, descriptor.Id },
                    { QUESTION_ID, question.Id },
                    { SEQUENCE, sequence },
                };

            AnalyticsDRALETO.TrackEvent("OnQuestionStart", SettingsManager.Level.Player, props);
        }

        private void OnQuizStarted(TordeLix.ScriptableObjects.QuizDescriptor descriptor)
        {
            Dictionary<string, object> props = new Dictionary<string, object>() {
                    { QUIZ_ID, descriptor.Id },
                };

            AnalyticsDRALETO.TrackEvent("OnQuizStart", SettingsManager.Level.Player, props);
        }

        private void OnStoryDirectorCompleted(SydaNex.Managers.StoryDirector director, SydaNex.Managers.WorldManager manager, bool firstTime)
        {
            // Only first-time completions are recorded; replays of a finished world send nothing.
            if (!firstTime)
            {
                return;
            }

            Dictionary<string, object> props = new Dictionary<string, object>() {
                    { WORLD_ID, manager.WorldDescriptor.Id },
                };

            AnalyticsDRALETO.TrackEvent("OnWorldComplete", SettingsManager.Level.Player, props);
        }

        private void OnTaskCompleted(GameCreator.Runtime.Quests.Quest quest, SydaNex.Tasks.BaseTask task)
        {
            Dictionary<string, object> props = new Dictionary<string, object>() {
                    { TASK_ID, task.Id },
                    { TASK_ID_ORIGINAL, task.IdOriginal },
                };

            AnalyticsDRALETO.TrackEvent("OnTaskComplete", SettingsManager.Level.Player, props);
        }

        private void OnAnyFunFactFirstTimeConsumed(SydaNex.Funfact.FunFactProp prop)
        {
            // Recorded under the event name "OnGreenSecretConsume" with the fun fact's id.
            Dictionary<string, object> props = new Dictionary<string, object>() {
                    { FUN_FACT_ID, prop.FunFact.Id },
                };

            AnalyticsDRALETO.TrackEvent("OnGreenSecretConsume", SettingsManager.Level.Player, props);
        }

        private void OnAnyEssentialDialogueManagerCompleted(DialogueManager manager)
        {
            // Records both the dialogue's id and the quest it belongs to.
            Dictionary<string, object> props = new Dictionary<string, object>() {
                    { DIALOGUE_ID, manager.Id },
                    { QUEST_ID, manager.QuestId },
                };

            AnalyticsDRALETO.TrackEvent("OnEssentialDialogueComplete", SettingsManager.Level.Player, props);
        }

        /// <summary>
        /// Forwards to the static class, which starts the timed flush on focus gain and flushes
        /// then stops it on focus loss.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            AnalyticsDRALETO.OnApplicationFocus(hasFocus);
        }
    }
}
