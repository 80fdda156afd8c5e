/*
 * Serves as the top-level configuration asset that ties the game's other descriptor assets
 * together: worlds, quizzes, UI, statistics stories, audio and hints. It also holds the minimum
 * loading time, the game version and the networking settings. Most values are serialized private
 * fields exposed through read-only properties, so callers can read them but not reassign them at
 * runtime. The three URL helpers build full addresses by joining the base URL with one endpoint
 * string each.
 */
using SydaNex.Hints;
using UnityEngine;
using UnityEngine.Localization;


namespace TordeLix.ScriptableObjects
{
    public class GameDescriptor : ScriptableObject
    {
        /// <summary>
        /// Public string constant that other code can use to refer to this asset.
        /// </summary>
        public const string ADDRESS = "Game Descriptor";
        
        /// <summary>
        /// The descriptor arrays start as empty arrays rather than null, so an asset created from
        /// code can be enumerated before anything is assigned.
        /// </summary>
        [SerializeField] private WorldDescriptor[] _worldDescriptors = new WorldDescriptor[] {};
        [SerializeField] private QuizDescriptor[] _quizDescriptors = new QuizDescriptor[] {};
        [SerializeField] private UIDescriptor _uiDescriptor;
        [SerializeField] private StatisticsStoryDescriptor[] _statisticsStoryDescriptors = new StatisticsStoryDescriptor[] {};
        /// <summary>
        /// Defaults to 3 seconds when the asset does not override it.
        /// </summary>
        [SerializeField] private float _minimumLoadingTimeSeconds = 3.0f;

        /// <summary>
        /// Unlike the other references, this is a public field, so it is serialized and also
        /// writable by any caller.
        /// </summary>
        public AudioDescriptor AudioDescriptor;
        [SerializeField] private HintsDescriptor _hintsDescriptor;
        [SerializeField] private string _gameVersion;

        /// <summary>
        /// Plain string fields. Their values come only from the serialized asset.
        /// </summary>
        [Header("Networking")]
        [SerializeField] private string _baseUrl;
        [SerializeField] private string _apiKey;
        [SerializeField] private string _analtyicsEndpoint;
        [SerializeField] private string _analtyicsSettingsEndpoint;
        [SerializeField] private string _feedbackEndpoint;
        [SerializeField] private int _analyticsFlushInterval;
        [SerializeField] private string _analyticsInclude;
        [SerializeField] private string _analyticsExclude;

        public WorldDescriptor[] WorldDescriptors => _worldDescriptors;
        public QuizDescriptor[] QuizDescriptors => _quizDescriptors;
        public UIDescriptor UIDescriptor => _uiDescriptor;
        public StatisticsStoryDescriptor[] StatisticsStoryDescriptors => _statisticsStoryDescriptors;
        public float MinimumLoadingTimeSeconds => _minimumLoadingTimeSeconds;
        public HintsDescriptor HintsDescriptor => _hintsDescriptor;
        public string GameVersion => _gameVersion;
        public string BaseUrl => _baseUrl;
        public string ApiKey => _apiKey;
        public string AnalyticsEndpoint => _analtyicsEndpoint;
        public string AnalyticsSettingsEndpoint => _analtyicsSettingsEndpoint;
        public string FeedbackEndpoint => _feedbackEndpoint;
        public int AnalyticsFlushInterval => _analyticsFlushInterval;
        public string AnalyticsInclude => _analyticsInclude;
        public string AnalyticsExclude => _analyticsExclude;

        /// <summary>
        /// Joins the two strings with no separator added. With a base of "a/" and an endpoint of
        /// "b", the result is "a/b". With a base of "a" and an endpoint of "b", the result is "ab",
        /// so the slash must live in one of the two strings.
        /// </summary>
        public string AnalyticsUrl()
        {
            return BaseUrl + AnalyticsEndpoint;
        }

        /// <summary>
        /// Builds its result the same way as AnalyticsUrl, from the settings endpoint instead.
        /// </summary>
        public string AnalyticsSettingsUrl()
        {
            return BaseUrl + AnalyticsSettingsEndpoint;
        }

        /// <summary>
        /// Builds its result the same way, from the feedback endpoint.
        /// </summary>
        public string FeedbackUrl()
        {
            return BaseUrl + FeedbackEndpoint;
        }
    }
}
