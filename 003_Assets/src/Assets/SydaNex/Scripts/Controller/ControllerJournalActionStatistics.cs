/*
 * Shows the current level's progress in the learning journal: each time the object is enabled it
 * clears or creates a child holder, finds the scene's StatisticsStory and WorldManager, puts the
 * world name in the title and passes the story to SetProgress. SetProgress adds up value and
 * maximum pairs per statistic type and hands each total to its Statistic widget. OnDisable
 * destroys the holder, so a later enable builds a fresh one. When the game descriptor, story or
 * world manager is missing, OnEnable returns early and the title and widgets keep what they last
 * showed.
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
using UnityEngine.UI;

namespace SydaNex.UI
{
	[RequireComponent(typeof(MenuScreen))]
	public class ControllerJournalActionStatistics : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI _title;

		[SerializeField]
		private GameObject _statisticStoryPrefab;

		[SerializeField]
		private Statistic _overall;

		[SerializeField]
		private Statistic _quests;

		[SerializeField]
		private Statistic _tasks;

		[SerializeField]
		private Statistic _funfacts;

		[SerializeField]
		private Statistic _collected;

		[SerializeField]
		private Statistic _smashed;

		[SerializeField]
		private Statistic _crafted;

		private MenuScreen _menuScreen;

		/// <summary>
		/// The same name is used to look up an existing child with transform.Find and to name a
		/// newly created one, so both paths must agree for a leftover holder to be reused.
		/// </summary>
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
                    // Destroy takes effect at the end of the frame, so childCount does not change
                    // during this loop.
                    Destroy(_holder.transform.GetChild(i).gameObject);
				}
			}
			else // create holder if not existant
			{
				GameObject go = new GameObject(STORY_HOLDER);
				go.name = STORY_HOLDER;
				_holder = go.transform;
				// Parenting under this object is what lets transform.Find locate the holder on a
				// later enable.
				_holder.transform.parent = transform;
			}

			string levelName = "";
			List<StatisticsStory> statisticStories = new List<StatisticsStory>();

			{ // in game level statistic
				// FindAnyObjectByType returns one active instance with no guaranteed choice, so
				// with several StatisticsStory objects in the scene, which one is shown is not
				// defined.
				StatisticsStory statisticsStory = FindAnyObjectByType<StatisticsStory>();
				WorldManager worldManager = FindAnyObjectByType<WorldManager>();
				if (statisticsStory == null || worldManager == null || worldManager.WorldDescriptor == null)
				{
					Printer.Error("Statistic screen for in game level cannot find its statistic story, world manager or world descriptor, fix!");
					return;
				}

				levelName = worldManager.WorldDescriptor.Name;

				statisticStories.Add(statisticsStory);
			}

			_title.text = levelName;

			// set the sums
			SetProgress(statisticStories);
		}


		/// <summary>
		/// Sums Value and MaxValue for each statistic type over all given stories. With one story
		/// the overall widget gets the raw sums; with more than one it gets the mean of each
		/// story's overall ratio instead, so a large story cannot outweigh a small one. Example:
		/// stories at 5/10 and 1/4 give ratios 0.5 and 0.25, so overall becomes 0.75 of 2, which is
		/// 37.5 percent, not 6/14.
		/// </summary>
		private void SetProgress(List<StatisticsStory> statisticsStories)
		{
			double overall  = 0;
			double overallMax = 0;

			double questValue = 0;
			double questMax = 0;
			double taskValue = 0;
			double taskMax = 0;
			double funFactsValue = 0;
			double funFactsMax = 0;
			double collectedValue = 0;
			double collectedMax = 0;
			double smashedValue = 0;
			double smashedMax = 0;
			double craftedValue = 0;
			double craftedMax = 0;

			List<double> percentages = new List<double>();
			// collect all stats
			foreach(StatisticsStory statisticsStory in statisticsStories)
			{
				RuntimeAttributeData overallData = statisticsStory.GetRuntimeAttributeData(StatisticsStory.Type.Overall);

				// A story without overall data is skipped as a whole, so none of its other types
				// are summed either.
				if(overallData == null)
					continue;
				
				{ // overall
					overall += overallData.Value;
					overallMax += overallData.MaxValue;

					// A zero maximum gives a ratio of 0 instead of a double division by zero,
					// which would yield NaN or infinity.
					double overallValue = (overallData.MaxValue == 0) ? 0.0 : overallData.Value / overallData.MaxValue;

					// even if the overall percentage is 0 still add it as it is part of the progress
					percentages.Add(overallValue);
				}

				{ // quests
					RuntimeAttributeData data = statisticsStory.GetRuntimeAttributeData(StatisticsStory.Type.Quest);
					questValue += data.Value;
					questMax += data.MaxValue;
				}

				{ // tasks
					RuntimeAttributeData data = statisticsStory.GetRuntimeAttributeData(StatisticsStory.Type.Task);
					taskValue += data.Value;
					taskMax += data.MaxValue;
				}

				{ // fun facts
					RuntimeAttributeData data = statisticsStory.GetRuntimeAttributeData(StatisticsStory.Type.FunFacts);
					funFactsValue += data.Value;
					funFactsMax += data.MaxValue;
				}

				{ // collected
					RuntimeAttributeData data = statisticsStory.GetRuntimeAttributeData(StatisticsStory.Type.Collected);
					collectedValue += data.Value;
					collectedMax += data.MaxValue;
				}

				{ // smashed
					RuntimeAttributeData data = statisticsStory.GetRuntimeAttributeData(StatisticsStory.Type.Smashed);
					smashedValue += data.Value;
					smashedMax += data.MaxValue;
				}

				{ // crafted
					RuntimeAttributeData data = statisticsStory.GetRuntimeAttributeData(StatisticsStory.Type.Crafted);
					craftedValue += data.Value;
					craftedMax += data.MaxValue;
				}

			}
			
			if(percentages.Count > 1)
			{
				overall = percentages.Sum();
				overallMax = percentages.Count();
			}
			
			_overall.SetPercentage(overall, overallMax, false);
			_quests.SetPercentage(questValue, questMax, true);
			_tasks.SetPercentage(taskValue, taskMax, true);
			_funfacts.SetPercentage(funFactsValue, funFactsMax, true);
			_collected.SetPercentage(collectedValue, collectedMax, true);
			_smashed.SetPercentage(smashedValue, smashedMax, true);
			_crafted.SetPercentage(craftedValue, craftedMax, true);
		}

		void Update()
		{
		}
	}
}
