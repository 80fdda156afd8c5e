/*
 * Connects the main menu buttons in Start: most open another screen through the MenuScreen on the
 * same object, the manual and project buttons raise a static event and then open a web page in the
 * system browser, and the version label shows the application version. Buttons left unassigned in
 * the inspector are skipped by the null-conditional.
 */
using System;
using SydaNex.Managers;
using SydaNex.Save;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
	[RequireComponent(typeof(MenuScreen))]
	public class ControllerMainMenu : MonoBehaviour
	{
        [SerializeField]
        private Button _buttonChooseLevel;

        [SerializeField]
        private Button _buttonSettings;

		[SerializeField]
		private Button _buttonQuestionnaires;

        [SerializeField]
        private Button _buttonExit;

		[SerializeField]
		private Button _buttonLearningJournal;

		[SerializeField]
		private Button _buttonCredits;

		[SerializeField]
		private Button _buttonProject;

		[SerializeField]
		private Button _buttonUserManual;

		[SerializeField]
		private TextMeshProUGUI _textVersion;

        private MenuScreen _menuScreen;

		/// <summary>
		/// Static events are shared by every instance and keep their subscribers referenced until
		/// those subscribers remove themselves.
		/// </summary>
		public static event System.Action EventOnManualClicked;
		public static event System.Action EventOnProjectClicked;

		void Start()
		{
			_menuScreen = GetComponent<MenuScreen>();

			_buttonChooseLevel?.onClick.AddListener(() => {
				_menuScreen.OpenOtherScreen(MenuScreen.MenuType.SelectLevel, true);
			});

			_buttonSettings?.onClick.AddListener(() => {
				_menuScreen.OpenOtherScreen(MenuScreen.MenuType.Settings, true);
			});

			_buttonQuestionnaires?.onClick.AddListener(() => {
				_menuScreen.OpenOtherScreen(MenuScreen.MenuType.Questionnaires, true);
			});

			_buttonCredits?.onClick.AddListener(() => {
				_menuScreen.OpenOtherScreen(MenuScreen.MenuType.Credits, true);
			});

			_buttonUserManual?.onClick.AddListener(() => {
				// Subscribers are notified before the page opens.
				EventOnManualClicked?.Invoke();
				Application.OpenURL("https://lab.example/project/games/game/#manual");
			});

			_buttonProject?.onClick.AddListener(() => {
				EventOnProjectClicked?.Invoke();
				Application.OpenURL("https://lab.example/project/");
			});

			_buttonExit?.onClick.AddListener(() => {
				_menuScreen.OpenOtherScreen(MenuScreen.MenuType.Quit, true);
			});

			_buttonLearningJournal?.onClick.AddListener(() => {
				_menuScreen.OpenOtherScreen(MenuScreen.MenuType.LearningJournal, true);
			});

			// Application.version comes from the project's player settings, so version 1.2.0 shows
			// as v1.2.0.
			_textVersion.text = "v" + Application.version;
		}

		void Update()
		{
		}
	}
}
