/*
 * Holds the scene names used for navigation and the localized labels shown by the UI. Most labels
 * come in two forms: a string property that resolves the text on every read, and a "Local"
 * property that returns the LocalizedString itself. GraphicsQualityLabel maps a quality index to
 * its label and returns an empty string for anything it cannot map.
 */
using Castle.Core.Internal;
using UnityEngine;
using UnityEngine.Localization;

namespace TordeLix.ScriptableObjects
{
    public class UIDescriptor: ScriptableObject
    {
        
        /// <summary>
        /// Plain scene identifiers, read as entered on the asset.
        /// </summary>
        public string SplashScene;
        public string ProfileScene;
        public string MainScene;
        public string LoadingScene;
        public string TOCScene;

        [SerializeField] private LocalizedString _textStatistics;
        [SerializeField] private LocalizedString _textProgress;
        [SerializeField] private LocalizedString _textQuiz;
        [SerializeField] private LocalizedString _textStory;
        [SerializeField] private LocalizedString _textFunfacts;
        [SerializeField] private LocalizedString _textDidYouKnow;
        [SerializeField] private LocalizedString _textSelfDestructMessage;
        [SerializeField] private LocalizedString _textStoryComplete;  
        [SerializeField] private LocalizedString[] _graphicsQualityLabels;
        
        /// <summary>
        /// These resolve the text on every access and call the LocalizedString directly, so each
        /// one must be assigned on the asset.
        /// </summary>
        public string TextStatistics => _textStatistics.GetLocalizedString();
        public string TextProgress => _textProgress.GetLocalizedString();
        public string TextQuiz => _textQuiz.GetLocalizedString();
        public string TextStory => _textStory.GetLocalizedString();
        public string TextFunfacts => _textFunfacts.GetLocalizedString();
        public LocalizedString TextFunFactsLocal => _textFunfacts;
        public string TextDidYouKnow => _textDidYouKnow.GetLocalizedString();
        public LocalizedString TextDidYouKnowLocal => _textDidYouKnow;
        public string TextSelfDestructMessage => _textSelfDestructMessage.GetLocalizedString();
        public LocalizedString TextSelfDestructMessageLocal => _textSelfDestructMessage;

        public string TextStoryComplete => _textStoryComplete.GetLocalizedString();
        public LocalizedString TextStoryCompleteLocal => _textStoryComplete;

        /// <summary>
        /// With three labels, quality 2 returns the third label. Quality 3 or -1 returns "". A null
        /// or empty label array also returns "".
        /// </summary>
        public string GraphicsQualityLabel(int quality)
        {
            if (_graphicsQualityLabels.IsNullOrEmpty())
                return "";
            int max = _graphicsQualityLabels.Length;
            if (quality < 0 || quality >= max)
                return "";
            return _graphicsQualityLabels[quality].GetLocalizedString();
        }

    }
}
