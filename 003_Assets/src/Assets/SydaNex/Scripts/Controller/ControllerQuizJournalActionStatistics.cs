/*
 * Shows the journal statistics for the quiz currently loaded in the scene. On enable it resets a
 * child holder the same way as the story statistics screen, takes the quiz descriptor from the
 * TQGGameController, puts its title in the header and passes it to SetProgress. SetProgress looks
 * up the last player's saved quiz statistics by quiz Id and turns the counts into percentages,
 * times and plain numbers on the Statistic widgets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Stats;
using SydaNex.Managers;
using SydaNex.Save;
using SydaNex.Statistics;
using TordeLix.ScriptableObjects;
using TriviaQuizGame.Gameplay;
using TriviaQuizGame.ScriptableObjects;
using UnityEngine;
using TriviaQuizGame;
using TMPro;

namespace SydaNex.UI
{
	[RequireComponent(typeof(MenuScreen))]
	public class ControllerQuizJournalActionStatistics : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI _title;

		[SerializeField]
		private Statistic _overallProgress;

		[SerializeField]
		private Statistic _highscore;

		[SerializeField]
		private Statistic _averageScore;

		[SerializeField]
		private Statistic _winRatio;

		[SerializeField]
		private Statistic _playDuration;

		[SerializeField]
		private Statistic _averagePlayDuration;

		[SerializeField]
		private Statistic _timesPlayed;

		[SerializeField]
		private Statistic _earlyExit;

		[SerializeField]
		private Statistic _correctAnswersRatio;

		private MenuScreen _menuScreen;

		private const string STORY_HOLDER = "HOLDER";

		private Transform _holder;

		void Start()
		{
			_menuScreen = GetComponent<MenuScreen>();
		}

		void OnDisable()
		{
			if(_holder != null)
			{
				Destroy(_holder.gameObject);
			}
		}
		async void OnEnable()
		{ 
			// if we are leaving the game we end up here but due to singleton not being available exit
			if(GameManager.Instance.GameDescriptorAvailable == false)
			{
				Printer.Warning("Game descriptor not available, beware!");
				return;
			}

			_holder = transform.Find(STORY_HOLDER);

			if(_holder != null)
			{
				Printer.Info("Deleteing old descriptors");
				for(int i = _holder.transform.childCount - 1; i >= 0; --i)
				{
                    Destroy(_holder.transform.GetChild(i).gameObject);
				}
			}
			else // create holder if not existant
			{
				GameObject go = new GameObject(STORY_HOLDER);
				go.name = STORY_HOLDER;
				_holder = go.transform;
				_holder.transform.parent = transform;
			}

			string levelName = "";
			List<QuizDescriptor> quizDescriptors = new List<QuizDescriptor>();

			{
				// The null-conditional sends a missing game controller down the same error path as
				// a controller without a descriptor.
				QuizDescriptor quiz = FindFirstObjectByType<TQGGameController>()?.quizDescriptor;

				if(quiz == null)
				{
					Printer.Error("Should not happen, fix");
					return;
				}

				quizDescriptors.Add(quiz);
				levelName = quiz.Title;
			}

			_title.text = levelName;
			SetProgress(quizDescriptors);
		}


		private void SetProgress(List<QuizDescriptor> descriptors)
		{
			Dictionary<long, StatisticsDataQuiz> quizDict             = GameManager.Instance.GlobalData.LastCeprkanPlayer.StatisticsData.QuizStatistics;
            // Quizzes without a saved entry are filtered out rather than indexed, which would
            // throw KeyNotFoundException; a quiz never played gives an empty list, and every
            // figure below becomes zero.
            List<StatisticsDataQuiz>     statisticsDataQuizes = descriptors.Where(d => quizDict.ContainsKey(d.Id)).Select(d => quizDict[d.Id]).ToList();

            int completedQuiz            = statisticsDataQuizes.Where(s => s.Victories > 0).Count();
            // Fixed at 1 to match the single descriptor OnEnable passes, so one or more victories
            // show 1 of 1.
            int completedQuizMax         = 1;
            int victoryCount             = statisticsDataQuizes.Select(s => s.Victories).Sum();
            int startedCount             = statisticsDataQuizes.Select(s => s.Started).Sum();
            double totalTimeSeconds      = statisticsDataQuizes.Select(s => s.DurationSeconds).Sum();
            // DefaultIfEmpty keeps Max from throwing InvalidOperationException on an empty list.
            float highScore              = statisticsDataQuizes.Select(s => s.Highscore).DefaultIfEmpty(0f).Max();
            // Only finished plays count here, victories plus losses; for example 3 started, 2 won
            // and 0 lost gives 2 plays.
            int playsCount               = statisticsDataQuizes.Select(s => s.Victories + s.Losses).Sum();
            int correctAnswers           = statisticsDataQuizes.Select(s => s.CorrectAnswers).Sum();
            int totalAnswers             = statisticsDataQuizes.Select(s => s.CorrectAnswers + s.WrongAnswers).Sum();
            // Averages fall back to zero when nothing finished; for example 300 seconds over 4
            // plays gives 75 seconds.
            double averageTimeSeconds    = playsCount == 0 ? 0.0 : totalTimeSeconds / playsCount;
            float averageScore           = playsCount == 0 ? 0f : statisticsDataQuizes.Select(s => s.Scores).Sum() / playsCount;


            _overallProgress.SetPercentage(completedQuiz, completedQuizMax, true);
            _highscore.SetDouble(highScore);
            _averageScore.SetDouble(averageScore);
            _winRatio.SetPercentage(victoryCount, playsCount, true);
            _playDuration.SetTime(totalTimeSeconds);
            _averagePlayDuration.SetTime(averageTimeSeconds);
            _timesPlayed.SetDouble(startedCount);
            // Starts that ended in neither a victory nor a loss count as early exits: 5 started
            // and 3 finished show 2 of 5, which is 40 percent.
            _earlyExit.SetPercentage(startedCount - playsCount, startedCount, true);
            _correctAnswersRatio.SetPercentage(correctAnswers, totalAnswers, true);

		}

		void Update()
		{
		}
	}
}
