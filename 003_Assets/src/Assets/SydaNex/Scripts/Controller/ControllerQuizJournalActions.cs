/*
 * Connects the quiz journal actions buttons to the quiz statistics screen and the unlocked
 * questions screen; a button left unassigned in the inspector is skipped by the null-conditional.
 */
using GameCreator.Runtime.Environment;
using SydaNex.Managers;
using SydaNex.Save;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
	[RequireComponent(typeof(MenuScreen))]
	public class ControllerQuizJournalActions : MonoBehaviour
	{
		[SerializeField]
		private Button _buttonStatistics;

		[SerializeField]
		private Button _buttonUnlockedQuestions;

		private MenuScreen _menuScreen;

		void Start()
		{
			// Assigned before the listeners are added, since the handlers read it on click.
			_menuScreen = GetComponent<MenuScreen>();

			_buttonStatistics?.onClick.AddListener(() => {
				_menuScreen.OpenOtherScreen(MenuScreen.MenuType.QuizJournalActionStatistics, true);
			});

			_buttonUnlockedQuestions?.onClick.AddListener(() => {
				_menuScreen.OpenOtherScreen(MenuScreen.MenuType.QuizJournalActionUnlockedQuestions, true);
			});
		}
		void OnEnable()
		{
		}

		void Update()
		{
		}
	}
}
