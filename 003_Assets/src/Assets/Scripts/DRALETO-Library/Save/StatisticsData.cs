/*
 * Tracks one player's quiz and story statistics and saves the player slot through
 * SaveManagerDRALETO after each recorded result. Per-quiz counters live in StatisticsDataQuiz
 * objects that Quiz creates on first lookup, so a quiz needs no registration before results are
 * reported for it. A quiz victory adds the quiz to a completed set and recomputes quiz progress as
 * a fraction of the quizzes listed in the game descriptor. World progress reports are summed and
 * divided by the world count to give story progress. Answer results only update counters and
 * unlocked questions in memory, and they are stored by the next call that saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Core.Internal;
using SydaNex.Managers;
using UnityEngine;

namespace SydaNex.Save
{
    [Serializable]
    public class StatisticsData
    {
        public const string SaveKey = "StatisticsData";

        [SerializeField] private float _storyProgress;
        [SerializeField] private float _quizProgress;
        /// <summary>
        /// A set, so winning the same quiz twice counts only once toward QuizProgress.
        /// </summary>
        [SerializeField] private HashSet<long> _quizzesCompleted = new HashSet<long>();
        /// <summary>
        /// Keyed by world id; a new report for the same world replaces the old value instead of
        /// adding to it.
        /// </summary>
        [SerializeField] private Dictionary<long, float> _storyWorldProgresses = new Dictionary<long, float>();
        [SerializeField] private string _playerId;
        [SerializeField] private HashSet<long> _quizQuestionsUnlocked = new HashSet<long>();
        [SerializeField] private Dictionary<long, StatisticsDataQuiz> _quizStatistics = new Dictionary<long, StatisticsDataQuiz>();

        public StatisticsData(string id)
        {
            _playerId = id;
        }

        /// <summary>
        /// The private setter logs and saves, so each recomputation also writes the player slot.
        /// </summary>
        public float StoryProgress
        {
            get => _storyProgress;
            private set
            {
                _storyProgress = value;
                Printer.Info("Updating story progress to " + _storyProgress);
                SaveManagerDRALETO.SavePlayerSlot(this);
            }
        }
        public float QuizProgress
        {
            get => _quizProgress;
            private set
            {
                _quizProgress = value;
                Printer.Info("Updating quiz progress to " + _quizProgress);
                SaveManagerDRALETO.SavePlayerSlot(this);
            }
        }

        public HashSet<long> QuizQuestionsUnlocked => _quizQuestionsUnlocked;
        public string PlayerId => _playerId;

        public override string ToString()
        {
            return string.Format("Statistics: quizzes completed: {0}, quiz questions unlocked: {1}",
                _quizzesCompleted.Count, _quizQuestionsUnlocked.Count);
        }

        public Dictionary<long, StatisticsDataQuiz> QuizStatistics
        {
            get => _quizStatistics;
        }

        public void QuizStart(long id)
        {
            Quiz(id).Start();
            Printer.Info(Quiz(id));
            Save();
        }

        public void QuizLose(long idQuiz, float score, double duration)
        {
            // Each Quiz(idQuiz) call returns the same stored object, so these updates build on one
            // another.
            Quiz(idQuiz).Lose();
            Quiz(idQuiz).Score(score);
            Quiz(idQuiz).Duration(duration);
            Save();
            Printer.Info(Quiz(idQuiz));
        }

        public void QuizVictory(long idQuiz, float score, double duration)
        {
            Quiz(idQuiz).Victory();
            Quiz(idQuiz).Score(score);
            Quiz(idQuiz).Duration(duration);
            // Added before UpdateQuizProgress runs, so this quiz is counted in the new progress
            // value.
            _quizzesCompleted.Add(idQuiz);

            UpdateQuizProgress();
            Save();
            Printer.Info(Quiz(idQuiz));
        }

        private void UpdateQuizProgress()
        {
            var gameDescriptor = GameManager.Instance.GameDescriptor;
            if (gameDescriptor == null)
            {
                Printer.Error("Should not happen, world descriptor should be available!");
                return;
            }

            var quizDescriptors = gameDescriptor.QuizDescriptors;
            // A null or empty descriptor list is counted as one quiz so the division never uses
            // zero; for example, 3 completed out of 12 quizzes gives 0.25.
            int quizCount = quizDescriptors.IsNullOrEmpty() ? 1 : quizDescriptors.Length;
            QuizProgress = (float)_quizzesCompleted.Count / quizCount;
        }


        public void PublishWorldProgress(long worldId, float progress)
        {
            _storyWorldProgresses[worldId] = progress;
            UpdateStoryProgress();
            Save();
        }

        private void UpdateStoryProgress()
        {
            var gameDescriptor = GameManager.Instance.GameDescriptor;
            if (gameDescriptor == null)
            {
                Printer.Error("Should not happen, world descriptor should be available!");
                return;
            }

            var worldDescriptors = gameDescriptor.WorldDescriptors;
            int worldCount = worldDescriptors.IsNullOrEmpty() ? 1 : worldDescriptors.Length;
            // Sums every reported world, so 1.0 and 0.5 over 4 worlds gives 0.375; the values are
            // not clamped here.
            float progress = _storyWorldProgresses.Values.Sum();
            StoryProgress = progress / worldCount;
        }

        public void QuizCorrectAnswer(long idQuiz, long idQuestion)
        {
            Quiz(idQuiz).CorrectAnswer();
            // The question id goes into one set shared by all quizzes, so a question answered
            // correctly twice is stored once.
            _quizQuestionsUnlocked.Add(idQuestion);
        }

        public void QuizWrongAnswer(long idQuiz)
        {
            Quiz(idQuiz).WrongAnswer();
        }

        private void Save()
        {
            SaveManagerDRALETO.SavePlayerSlot(this);
        }

        public StatisticsDataQuiz Quiz(long id)
        {
            // Because a miss creates and stores an entry, even a read-only lookup adds the quiz to
            // QuizStatistics.
            if (!_quizStatistics.TryGetValue(id, out var quizStat))
            {
                quizStat = new StatisticsDataQuiz(id);
                _quizStatistics[id] = quizStat;
            }

            return quizStat;
        }
    }

    /// <summary>
    /// Plain counters for one quiz; the owning StatisticsData decides when they are saved.
    /// </summary>
    [Serializable]
    public class StatisticsDataQuiz
    {
        [SerializeField] private long _id;

        [SerializeField] private int _started;
        [SerializeField] private int _victory;
        [SerializeField] private int _losses;
        [SerializeField] private int _correctAnswers;
        [SerializeField] private int _wrongAnswers;
        
        [SerializeField] private float _highscore;
        [SerializeField] private float _scores;
        [SerializeField] private double _durationSeconds;
        
        public StatisticsDataQuiz(long id)
        {
            _id = id;
        }

        public int Started => _started;

        public void Start()
        {
            _started++;
        }

        public int Victories => _victory;

        public void Victory()
        {
            _victory++;
        }

        public int Losses => _losses;

        public void Lose()
        {
            _losses++;
        }

        public int CorrectAnswers => _correctAnswers;

        public void CorrectAnswer()
        {
            _correctAnswers++;
        }

        public int WrongAnswers => _wrongAnswers;

        public void WrongAnswer()
        {
            _wrongAnswers++;
        }

        public float Highscore => _highscore;

        public float Scores => _scores;

        public double DurationSeconds => _durationSeconds;

        /// <summary>
        /// Adds to a running total, so DurationSeconds is the time across all plays, not the time
        /// of the last play.
        /// </summary>
        public void Duration(double durationSeconds)
        {
            _durationSeconds += durationSeconds;
        }

        /// <summary>
        /// Scores keeps the sum of all scores, so 40 then 60 gives a highscore of 60 and scores of
        /// 100; a score equal to the highscore leaves it unchanged.
        /// </summary>
        public void Score(float score)
        {
            if(score > _highscore)
                _highscore = score;
            _scores += score;
        }

        public override string ToString()
        {
            // Duration is printed in minutes by dividing the stored seconds by 60, so 90 seconds
            // prints 1.5.
            return string.Format("Quiz statistics: ID:{0}, started:{1}, victories:{2}, losess:{3}, correct answers:{4}, wrong answers:{5}, highscore:{6}, duration mins: {7}", _id, Started, Victories, Losses, CorrectAnswers, WrongAnswers, Highscore, DurationSeconds / 60.0);
        }
    }
}
