// Stand-in for Trivia Quiz Game's TQGGameController: plays the quiz descriptor's questions (answer by index, lives, points, duration, victory or game over) and raises the static events the project subscribes to.
using System;
using System.Collections.Generic;
using System.Linq;
using TordeLix.ScriptableObjects;
using TriviaQuizGame.Types;
using UnityEngine;

namespace TriviaQuizGame
{
    public class TQGGameController : MonoBehaviour
    {
        public static event Action<QuizDescriptor> EventQuizStarted;
        public static event Action<QuizDescriptor, Question, int> EventQuestionStarted;
        public static event Action<QuizDescriptor, Question, Answer, float> EventCorrectAnswerChosen;
        public static event Action<QuizDescriptor, Question, Answer, float> EventWrongAnswerChosen;
        public static event Action<QuizDescriptor, float, double, float> EventQuizFinishedGameover;
        public static event Action<QuizDescriptor, float, double, float> EventQuizFinishedVictory;

        public QuizDescriptor quizDescriptor;
        [Tooltip("Lives at the start; a wrong answer costs one, none left is game over")]
        public float lives = 3;
        [Tooltip("Answers are shown in random order")]
        public bool shuffleAnswers = true;

        private List<Question> _questions = new List<Question>();
        private int _questionIndex = -1;
        private Answer[] _answers;
        private float _lives;
        private float _points;
        private float _quizStartTime;
        private float _questionStartTime;
        private double _duration;

        public bool IsPlaying { get; private set; }
        public bool IsVictory { get; private set; }
        public bool IsGameOver { get; private set; }
        public float Lives => _lives;
        public float Points => _points;
        /// <summary>Zero-based sequence number of the question on screen.</summary>
        public int QuestionIndex => _questionIndex;
        public int QuestionCount => _questions.Count;
        public Question CurrentQuestion => IsPlaying ? _questions[_questionIndex] : null;
        /// <summary>The answers in the order shown; Answer(index) picks from these.</summary>
        public Answer[] CurrentAnswers => IsPlaying ? _answers : new Answer[0];
        /// <summary>Play time in (scaled) seconds: stops while the game is frozen and when the quiz ends.</summary>
        public double PlayDurationSeconds => IsPlaying ? Time.time - _quizStartTime : _duration;

        private void Start()
        {
            StartQuiz();
        }

        private void StartQuiz()
        {
            if (quizDescriptor == null)
            {
                Debug.LogWarning("[TQG] No quiz descriptor, the quiz does not start");
                return;
            }

            _questions = (quizDescriptor.QuestionDescriptors ?? new QuizQuestionDescriptor[0])
                .Where(d => d != null && d.Question != null && d.Question.answers != null && d.Question.answers.Length > 0)
                .Select(d => d.Question)
                .ToList();
            _lives = lives;
            _points = 0;
            _duration = 0;
            _quizStartTime = Time.time;
            IsVictory = false;
            IsGameOver = false;
            IsPlaying = true;
            _questionIndex = -1;

            Debug.Log($"[TQG] Quiz {quizDescriptor.Id} started: {_questions.Count} questions, {_lives} lives");
            EventQuizStarted?.Invoke(quizDescriptor);
            NextQuestion();
        }

        /// <summary>
        /// Chooses the answer at the index of CurrentAnswers. False when nothing is asked, the index is out of range
        /// or the game is frozen (the pause menu covers the answers).
        /// </summary>
        public bool Answer(int index)
        {
            if (!IsPlaying || index < 0 || index >= _answers.Length || Time.timeScale == 0f)
            {
                return false;
            }

            var question = _questions[_questionIndex];
            var answer = _answers[index];
            var elapsed = Time.time - _questionStartTime;

            if (answer.isCorrect)
            {
                _points += question.bonus;
                Debug.Log($"[TQG] Correct: {answer.answer} (+{question.bonus}, points {_points})");
                EventCorrectAnswerChosen?.Invoke(quizDescriptor, question, answer, elapsed);
            }
            else
            {
                _lives -= 1;
                Debug.Log($"[TQG] Wrong: {answer.answer} (lives left {_lives})");
                EventWrongAnswerChosen?.Invoke(quizDescriptor, question, answer, elapsed);
            }

            if (_lives <= 0)
            {
                Finish(false);
            }
            else
            {
                NextQuestion();
            }

            return true;
        }

        private void NextQuestion()
        {
            _questionIndex++;
            if (_questionIndex >= _questions.Count)
            {
                Finish(true);
                return;
            }

            var question = _questions[_questionIndex];
            _answers = question.answers.ToArray();
            if (shuffleAnswers)
            {
                for (int i = _answers.Length - 1; i > 0; i--)
                {
                    int j = UnityEngine.Random.Range(0, i + 1);
                    (_answers[i], _answers[j]) = (_answers[j], _answers[i]);
                }
            }

            _questionStartTime = Time.time;
            Debug.Log($"[TQG] Question {_questionIndex + 1}/{_questions.Count}: {question.question} | "
                      + string.Join(" | ", _answers.Select((a, i) => $"{i}: {a.answer}")));
            EventQuestionStarted?.Invoke(quizDescriptor, question, _questionIndex);
        }

        private void Finish(bool victory)
        {
            _duration = Time.time - _quizStartTime;
            IsPlaying = false;
            IsVictory = victory;
            IsGameOver = !victory;
            _answers = new Answer[0];

            Debug.Log($"[TQG] Quiz {quizDescriptor.Id} {(victory ? "won" : "lost")}: points {_points}, lives {_lives}, {_duration:F1} s");
            if (victory)
            {
                EventQuizFinishedVictory?.Invoke(quizDescriptor, _lives, _duration, _points);
            }
            else
            {
                EventQuizFinishedGameover?.Invoke(quizDescriptor, _lives, _duration, _points);
            }
        }
    }
}
