/*
 * Fills a scrolling panel with the quiz questions the last player has unlocked, grouped under
 * topic headers, and redoes this every time the screen is enabled. OnEnable asks ObtainDescriptors
 * for the quiz descriptor of the TQGGameController in the scene, then passes it to PopulatePanel.
 * PopulatePanel clears the old rows, keeps the questions whose Id is in the player's
 * QuizQuestionsUnlocked, and sorts them by topic. Each row shows the question with its correct
 * answer and any followup text. It then links the back button and the question rows with explicit
 * up and down navigation so focus wraps, and gives the first row to the MenuScreen as its initial
 * selection.
 */
using Castle.Core.Internal;
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using SydaNex.Util;
using TordeLix.ScriptableObjects;
using System.Collections.Generic;
using System.Linq;
using TriviaQuizGame;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerQuizJournalActionsUnlockedQuestions : MonoBehaviour
    {
		[SerializeField]
		private MenuButton _backButton;

		[SerializeField]
		private GameObject _questionPrefab;

		[SerializeField]
		private GameObject _panel;

        [SerializeField]
        private GameObject _topic;

        /// <summary>
        /// Cached in Awake. PopulatePanel uses it at the end to set and select the initial
        /// navigation element.
        /// </summary>
        private MenuScreen _menuScreen;

        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
        }

        void OnEnable()
        {
            List<QuizDescriptor> descriptors = ObtainDescriptors();
            PopulatePanel(descriptors);
        }

        private void PopulatePanel(List<QuizDescriptor> descriptors)
        {
            // The back button is excluded here so it survives the rebuild. It is moved to the end
            // of the panel further down.
            _panel.RemoveAllChildrenExcept(_backButton.gameObject);
            var unlockedQuestionIds = Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.StatisticsData.QuizQuestionsUnlocked;

            // Sorting by topic places all questions of one topic next to each other, so the
            // HashSet check below adds one header per topic. For example, topics B, A, B become A,
            // B, B, which gives header A, one row, header B, two rows.
            var unlockedQuestions = descriptors.SelectMany(d => d.QuestionDescriptors)
                    .Where(q => unlockedQuestionIds.Contains(q.Id))
                    .OrderBy(d => d.Topic).ToList();

            // These track question rows only. Topic headers are never stored here, so the explicit
            // navigation set below does not include them.
            MenuButton firstChild = null;
            MenuButton secondChild = null;
            HashSet<string> topics = new();
            MenuButton lastChild = null;
            foreach (var questionDescriptor in unlockedQuestions)
            {
                var topic = questionDescriptor.Topic;
                if (!topics.Contains(topic))
                {
                    topics.Add(topic);
                    var topicObject = Instantiate(_topic, _panel.transform);
                    topicObject.GetComponent<MenuButton>().Initialize(topic, "");
                    topicObject.name = topic;
                }

                var questionObject = Instantiate(_questionPrefab, _panel.transform);
                MenuButton mb = questionObject.GetComponent<MenuButton>();
                
                var question = questionDescriptor.Question;
                questionObject.name = question.question;
                // At least one answer must be marked isCorrect, or First() throws. If several are
                // marked, only the first is shown.
                var correctOption = question.answers.Where(a => a.isCorrect).First().answer;
                var followup = question.followup;
                var description = correctOption;
                // A followup goes on a new line in brackets. A correct answer "Paris" with
                // followup "capital" becomes "Paris\n(capital)".
                if(!followup.IsNullOrEmpty())
                {
                    description += $"\n({followup})";
                }
                mb.Initialize(question.question, description);

                if(firstChild == null)
                {
                    firstChild = mb;
                } else if(secondChild == null)
                {
                    secondChild= mb;
                }
                lastChild = mb;
            }

            // From the back button, Up goes to the last question and Down to the first, so the
            // list wraps. With no questions, both targets are null.
            if (_backButton.TryGetComponent<Button>(out var lastButton))
            {
                Navigation navigation = new()
                {
                    selectOnUp =  lastChild?.GetComponent<Selectable>(),
                    selectOnDown = firstChild?.GetComponent<Selectable>(),
                    mode = Navigation.Mode.Explicit
                };

                lastButton.navigation = navigation;
            }

            // With no unlocked questions the back button is the only entry. It becomes the initial
            // selection and gets no navigation.
            if(firstChild == null)
            {
                firstChild= _backButton;
                _backButton.GetComponent<Button>().navigation = new Navigation() { mode = Navigation.Mode.None };
            } else
            {
                _backButton.gameObject.SetAsLastChild();

                if (firstChild.TryGetComponent<Selectable>(out var selectable))
                {
                    Navigation navigation = new()
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnUp = _backButton.GetComponent<Selectable>(),
                        selectOnDown = secondChild != null ? secondChild.GetComponent<Selectable>() : _backButton.GetComponent<Selectable>()
                    };

                    selectable.navigation = navigation;
                }
            }
            _menuScreen.RuntimeInitialNavigationElement = firstChild;
            _menuScreen.RuntimeInitialNavigationElement.ForceSelect();
        }

        /// <summary>
        /// Returns a list with at most one descriptor. The list is empty when no TQGGameController
        /// is found or it has no quizDescriptor, and PopulatePanel then shows only the back button.
        /// </summary>
        private List<QuizDescriptor> ObtainDescriptors()
        {
            List<QuizDescriptor> descriptors = new();

            var triviaQuizGame = FindObjectOfType<TriviaQuizGame.TQGGameController>();
            var quizDescriptor = triviaQuizGame?.quizDescriptor;
            if(quizDescriptor == null)
            {
                Printer.Warning("Should not happen");
                return descriptors;
            }

            descriptors.Add(quizDescriptor);

            return descriptors;
        }

        // Update is called once per frame
        void Update()
        {
        
        }
    }
}
