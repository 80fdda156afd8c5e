/*
 * Routes the play screen's story button to the level selection screen and its quiz button to the
 * quiz selection screen, using the MenuScreen on the same object.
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
	public class ControllerPlay : MonoBehaviour
	{
		[SerializeField]
		private Button _buttonStoryMode;

		[SerializeField]
		private Button _buttonQuizMode;

		private MenuScreen _menuScreen;

		void Start()
		{
			// Assigned before the listeners are added; the handlers read it when clicked.
			_menuScreen = GetComponent<MenuScreen>();

			_buttonStoryMode?.onClick.AddListener(() => {
				_menuScreen.OpenOtherScreen(MenuScreen.MenuType.SelectLevel, true);
			});

			_buttonQuizMode.onClick.AddListener(() => {
				_menuScreen.OpenOtherScreen(MenuScreen.MenuType.SelectQuiz, true);
			});
		}

		void Update()
		{
		}
	}
}
