/*
 * Records quiz progress into the statistics of the last player in the global save data. It does
 * this by listening to the quiz controller's static events while enabled. Each handler uses the
 * descriptor passed with the event, not the one stored by Initialize or the inspector.
 */
using GameCreator.Runtime.Common;
using TordeLix.ScriptableObjects;
using TriviaQuizGame;
using TriviaQuizGame.Types;
using UnityEngine;

namespace SydaNex.Managers
{
    public class QuizManager : MonoBehaviour
    {
        [SerializeField] private QuizDescriptor _quizDescriptor;

        public QuizDescriptor QuizDescriptor
        {
            get { return _quizDescriptor; }
        }

        public void Initialize(QuizDescriptor quizDescriptor) {
            _quizDescriptor = quizDescriptor;
        }

        public void Awake()
        {
        }

        public void Start()
        {
        }

        private void OnEnable()
        {
            // These events are static, so the matching removals in OnDisable are needed; otherwise
            // a disabled or destroyed manager would still be called.
            TQGGameController.EventQuizStarted += OnQuizStarted;
            TQGGameController.EventQuestionStarted += OnQuestionStarted;
            TQGGameController.EventCorrectAnswerChosen += OnCorrectAnswerChosen;
            TQGGameController.EventWrongAnswerChosen += OnWrongAnswerChosen;
            TQGGameController.EventQuizFinishedGameover += OnQuizFinishedGameover;
            TQGGameController.EventQuizFinishedVictory += OnQuizFinishedVictory;
        }

        private void OnDisable()
        {
            TQGGameController.EventQuizStarted -= OnQuizStarted;
            TQGGameController.EventQuestionStarted -= OnQuestionStarted;
            TQGGameController.EventCorrectAnswerChosen -= OnCorrectAnswerChosen;
            TQGGameController.EventWrongAnswerChosen -= OnWrongAnswerChosen;
            TQGGameController.EventQuizFinishedGameover -= OnQuizFinishedGameover;
            TQGGameController.EventQuizFinishedVictory -= OnQuizFinishedVictory;
        }

        private void OnQuizStarted(QuizDescriptor descriptor)
        {
            // Reading GlobalData loads the global data on first access, or creates and saves it if
            // none exists.
            Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.StatisticsData.QuizStart(descriptor.Id);
        }

        /// <summary>
        /// Question starts are received, but nothing is recorded.
        /// </summary>
        private void OnQuestionStarted(QuizDescriptor descriptor, Question question, int sequence)
        {

        }

        private void OnWrongAnswerChosen(QuizDescriptor descriptor, Question question, Answer answer, float timeElapsedFromQuestionSeconds)
        {
            // Wrong answers record only the quiz id, while correct ones also pass the question id.
            // Neither uses the answer or the elapsed time.
            Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.StatisticsData.QuizWrongAnswer(descriptor.Id);
        }

        private void OnCorrectAnswerChosen(QuizDescriptor descriptor, Question question, Answer answer, float timeElapsedFromQuestionSeconds)
        {
            Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.StatisticsData.QuizCorrectAnswer(descriptor.Id, question.Id);
        }

        private void OnQuizFinishedVictory(QuizDescriptor descriptor, float livesLeft, double playDurationSeconds, float points)
        {
            // Lives left are not passed on; victory and game over both send the same points and
            // duration.
            Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.StatisticsData.QuizVictory(descriptor.Id, points, playDurationSeconds);
        }

        private void OnQuizFinishedGameover(QuizDescriptor descriptor, float livesLeft, double playDurationSeconds, float points)
        {
            Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.StatisticsData.QuizLose(descriptor.Id, points, playDurationSeconds);
        }
    }
}
