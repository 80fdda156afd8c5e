// Menus: the pieces every menu scene holds (camera, event system, canvas, menu manager, screens, menu buttons, prefabs), made of the game's components.
using System.Linq;
using System.Text.RegularExpressions;
using Febucci.UI;
using SydaNex.Settings;
using SydaNex.UI;
using TMPro;
using TordeLix.Localization;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MenuType = SydaNex.UI.MenuScreen.MenuType;

/// <summary>
/// Static builders for menu scenes. Most return what they make, so calls can nest, as in
/// First(stats, Back(stats)).
/// </summary>
public static class Menus
{
    // A scene's event system and canvas; returns the canvas.
    public static Transform Canvas(string name = "Canvas")
    {
        // The event system is activated here but the canvas is not. DressingRoomScene.Build
        // activates its canvas itself after filling it.
        GameObject events = Layout.Object("EventSystem");
        Layout.Add<EventSystem>(events);
        Layout.Activate(events);
        GameObject canvas = Layout.Object(name);
        Layout.Add<RectTransform>(canvas);
        Layout.Add<Canvas>(canvas);
        Layout.Add<CanvasScaler>(canvas);
        // The GraphicRaycaster is what lets the event system hit this canvas's buttons.
        Layout.Add<GraphicRaycaster>(canvas);
        return canvas.transform;
    }

    // The parent of the screens (MenuScreen.Awake looks for it on its parent).
    public static Transform Manager(Transform canvas)
    {
        GameObject menu = Layout.Object("Menu", canvas);
        // Screens made by Screen are placed under this object, which carries the MenuManager.
        Layout.Add<MenuManager>(menu);
        return menu.transform;
    }

    // A label that follows the selected language: a LocalizeStringEvent on the text, when the string table has "MENU_<LABEL>" (e.g. MENU_CHOOSE_LEVEL).
    public static TextMeshProUGUI Localize(TextMeshProUGUI text, string key = null)
    {
        // The key is derived only when none is given. Example: "Choose level" → "CHOOSE LEVEL" →
        // "CHOOSE_LEVEL" → MENU_CHOOSE_LEVEL. In "Yes, reset" the comma and space form one run,
        // giving MENU_YES_RESET. A trailing "?" becomes "_" and is trimmed, so "Reset all
        // settings?" gives MENU_RESET_ALL_SETTINGS.
        key ??= "MENU_" + Regex.Replace(text.text.ToUpperInvariant(), "[^A-Z0-9]+", "_").Trim('_');
        LocalizedStringDatabase strings = LocalizationSettings.StringDatabase;
        // The key is looked up in the default table for the project locale. The ?. makes a missing
        // table count as no entry. With no entry, no component is added and the text keeps its
        // literal string.
        if (strings.GetTable(strings.DefaultTable, LocalizationSettings.ProjectLocale)?.GetEntry(key) != null)
        {
            LocalizeStringEvent localize = Layout.Add<LocalizeStringEvent>(text.gameObject, ("m_StringReference", new LocalizedString(strings.DefaultTable, key)));
            // LocalizeStringEvent reports each translated string through OnUpdateString. This
            // listener writes it into the text, so the label changes with the language.
            localize.OnUpdateString.AddListener(text.SetText);
        }
        return text;
    }

    // A text that types itself in when it appears (Text Animator's typewriter); DRALETOTranslate has it narrated by its string key then.
    public static TextMeshProUGUI Narrated(TextMeshProUGUI text)
    {
        Layout.Add<TypewriterByCharacter>(text.gameObject);
        Layout.Add<DRALETOTranslate>(text.gameObject);
        return text;
    }

    // A screen; created inactive, as MenuManager opens the main one and closes the rest.
    public static MenuScreen Screen(Transform manager, string name, MenuType type, bool main = false, string title = null)
    {
        GameObject go = Layout.Object(name, manager);
        go.SetActive(false);
        // Sets _menuType and _isMainScreen, then adds a child text named name + "Title". It shows
        // the title or, without one, the screen's name, and is localized from that label.
        MenuScreen screen = Layout.Add<MenuScreen>(go, ("_menuType", type), ("_isMainScreen", main));
        Localize(Layout.Text(name + "Title", go.transform, title ?? name));
        return screen;
    }

    // A screen's back button (MenuScreen._backButton).
    public static Button Back(MenuScreen screen, string name = null, Transform parent = null)
    {
        // By default the button goes on the screen itself and is named after it, e.g.
        // "SettingsMenuBack". Its "Back" label looks up MENU_BACK. List screens pass their content
        // panel so the button sits among the entries.
        Button back = Button(parent ?? screen.transform, name ?? screen.name + "Back", "Back");
        // Stores the button in the screen's _backButton, so a screen built here has one back
        // button.
        Layout.Set(screen, "_backButton", back);
        return back;
    }

    // A menu button: Button + MenuButton with its title (and a tooltip shown on focus).
    public static Button Button(Transform parent, string name, string label, string tooltip = null)
    {
        Button button = Layout.Button(name, parent, label);
        // includeInactive is true because screens are already inactive when their buttons are
        // built; without it the label would not be found.
        TextMeshProUGUI title = Localize(button.GetComponentInChildren<TextMeshProUGUI>(true));
        // A null tooltip creates no tooltip text. An empty string, as Prefab passes, still creates
        // one, which is empty.
        TextMeshProUGUI tip = tooltip == null ? null : Layout.Text(name + "Tooltip", button.transform, tooltip);
        // MenuButton receives the localized title and the tooltip, or null for the tooltip.
        Layout.Add<MenuButton>(button.gameObject, ("_title", title), ("_tooltip", tip));
        return button;
    }

    // The first element a screen selects when it opens.
    public static void First(MenuScreen screen, Button button)
    {
        // Stores the MenuButton component, so the button must come from Button above. A button
        // from Layout.Button alone has none, and GetComponent would give null.
        Layout.Set(screen, "_initialNavigationElement", button.GetComponent<MenuButton>());
    }

    // Prefabs are assets, not scene objects: they live under an inactive holder and are only instantiated.
    public static GameObject Prefab(string name, Transform holder, bool tooltip = true)
    {
        // The label is the name itself, so a prefab's label localizes under MENU_ plus its
        // upper-cased name (MENU_JOURNALENTRY), when that entry exists. tooltip true passes "" to
        // get an empty tooltip text; false gives none.
        return Button(holder, name, name, tooltip ? "" : null).gameObject;
    }

    public static Transform PrefabHolder()
    {
        GameObject holder = Layout.Object("Prefabs");
        // The holder is returned as its RectTransform, which callers pass to Prefab as the parent.
        return Layout.Add<RectTransform>(holder);
    }

    // A content panel (list) inside a screen, its entries one under the other.
    public static GameObject Content(Transform screen, string name)
    {
        GameObject content = Layout.Object(name, screen);
        // 10 units of padding above and below the list, and 10 between entries.
        Layout.Add<VerticalLayoutGroup>(content, ("m_Padding", new RectOffset { top = 10, bottom = 10 }), ("m_Spacing", 10f));
        return content;
    }

    // A Statistic row: title and value texts.
    public static Statistic Statistic(Transform parent, string name)
    {
        GameObject go = Layout.Object(name, parent);
        TextMeshProUGUI title = Layout.Text(name + "Title", go.transform, name);
        TextMeshProUGUI value = Layout.Text(name + "Value", go.transform, "");
        // The title shows the row's name. The value text starts empty and is stored as _progress.
        return Layout.Add<Statistic>(go, ("_title", title), ("_progress", value));
    }

    // Persistent calls of a button that opens a screen by reference (what the inspector can wire: MenuScreen.Open(opener), then Close()).
    public static void Opens(Button button, MenuScreen from, MenuScreen to)
    {
        // On click, closes from first and then opens to, passing from as its opener.
        button.onClick.AddListener(() =>
        {
            from.Close();
            to.Open(from);
        });
    }

    // A name field: TMP_InputField with the game's InputField (validation) on it.
    public static SydaNex.UI.InputField NameInput(Transform parent, string name)
    {
        TMP_InputField input = Layout.Input(name, parent);
        // The game's InputField is added to the same object as the TMP_InputField.
        return Layout.Add<SydaNex.UI.InputField>(input.gameObject);
    }

    // A settings toggle (ToggleControllerBool) with its label.
    public static Toggle SettingToggle(Transform parent, string name, SettingsManager.SettingTypeToggle type, SettingsManager.Level level)
    {
        Toggle toggle = Layout.Toggle(name, parent);
        // Inserts a space at each lower-to-upper case change: "SidekickHelp" → "Sidekick Help".
        string label = Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
        // Keeps the first letter and lowers the rest: "Sidekick help", which looks up
        // MENU_SIDEKICK_HELP. "PostProcessing" becomes "Post processing".
        Localize(Layout.Text(name + "Label", toggle.transform, label[..1] + label[1..].ToLowerInvariant()));
        Layout.Add<SelectOnHover>(toggle.gameObject);
        // _type and _level tell the controller which setting the toggle drives and at which level
        // it is stored.
        Layout.Add<ToggleControllerBool>(toggle.gameObject, ("_type", type), ("_level", level));
        return toggle;
    }

    // A settings dropdown driven by a game controller that fills its own options.
    public static TMP_Dropdown Setting<T>(Transform parent, string name, params string[] options) where T : Component
    {
        // options may be empty; the graphics dropdowns pass none.
        TMP_Dropdown dropdown = Layout.Dropdown(name, parent, options);
        Layout.Add<SelectOnHover>(dropdown.gameObject);
        Layout.Add<T>(dropdown.gameObject);
        return dropdown;
    }

    // A volume dropdown: 0% .. 100% in steps of ten, as the percentage controller reads them from its options.
    public static TMP_Dropdown Volume(Transform parent, string name, SettingsManager.SettingTypePercentage type)
    {
        // Range(0, 11) yields 0..10, which times ten gives eleven options, "0%" to "100%".
        string[] options = Enumerable.Range(0, 11).Select(i => $"{i * 10}%").ToArray();
        TMP_Dropdown dropdown = Setting<DropdownControllerPercentage>(parent, name, options);
        Layout.Set(dropdown.GetComponent<DropdownControllerPercentage>(), "_type", type);
        // Every volume dropdown is stored at Player level, whatever the caller.
        Layout.Set(dropdown.GetComponent<DropdownControllerPercentage>(), "_level", SettingsManager.Level.Player);
        return dropdown;
    }

    // A screen with a scrolling list that its controller fills from a button prefab (the back button stays the list's last child):
    // ScrollRect with its viewport (three entries high) and content, and ScrollToSelection keeping the selection in view.
    public static void List<T>(Transform menu, string name, MenuType type, string title, string list, GameObject prefab) where T : Component
    {
        MenuScreen screen = Screen(menu, name, type, false, title);
        GameObject content = Content(screen.transform, list);
        // The back button is placed inside the list content rather than on the screen.
        Back(screen, null, content.transform);
        // T receives the prefab and the content panel by member name, so it must have
        // _buttonPrefab and _contentPanel.
        Layout.Add<T>(screen.gameObject, ("_buttonPrefab", prefab), ("_contentPanel", content));
        // The viewport is the screen's own RectTransform, sized 400 × 360.
        RectTransform viewport = Rect(screen.gameObject);
        viewport.sizeDelta = new Vector2(400f, 360f);
        // ScrollRect scrolls the content's RectTransform inside that viewport. ScrollToSelection
        // receives the same three references.
        ScrollRect scrollRect = Layout.Add<ScrollRect>(screen.gameObject, ("m_Content", Rect(content)), ("m_Viewport", viewport));
        Layout.Add<ScrollToSelection>(screen.gameObject, ("scrollRect", scrollRect), ("viewport", viewport), ("content", Rect(content)));
    }

    public static RectTransform Rect(GameObject go)
    {
        // Returns the object's RectTransform, adding one if it has none.
        return go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
    }

    // The story journal screens (actions, statistics, green secrets, completed quests and their tasks).
    public static void StoryJournal(Transform menu, Transform prefabs)
    {
        // One entry prefab serves three screens: green secrets' fun facts, completed quests'
        // buttons and tasks' bullets. The topic prefab, without a tooltip, serves two of them.
        GameObject bullet = Prefab("JournalEntry", prefabs);
        GameObject topic = Prefab("JournalTopic", prefabs, false);
        // A Statistic row built under the prefab holder, serving as the prefab for rows the
        // statistics controller creates.
        GameObject statistic = Statistic(prefabs, "StoryStatistic").gameObject;

        MenuScreen actions = Screen(menu, "JournalActionsMenu", MenuType.JournalActions, false, "Story journal");
        Button statistics = Button(actions.transform, "JournalStatistics", "Statistics");
        Button secrets = Button(actions.transform, "JournalGreenSecrets", "Green secrets");
        Button quests = Button(actions.transform, "JournalCompletedQuests", "Completed quests");
        // Statistics is selected first when the actions screen opens.
        First(actions, statistics);
        Back(actions);
        Layout.Add<ControllerJournalActions>(actions.gameObject, ("_buttonStatistics", statistics), ("_buttonGreenSecrets", secrets), ("_buttonCompletedTasks", quests));

        MenuScreen stats = Screen(menu, "JournalStatisticsMenu", MenuType.JournalActionStatistics, false, "Statistics");
        TextMeshProUGUI title = Layout.Text("JournalStatisticsLevel", stats.transform);
        // Seven fixed Statistic rows plus the row prefab. The title text starts empty.
        Layout.Add<ControllerJournalActionStatistics>(stats.gameObject, ("_title", title), ("_statisticStoryPrefab", statistic),
            ("_overall", Statistic(stats.transform, "Overall")), ("_quests", Statistic(stats.transform, "Quests")), ("_tasks", Statistic(stats.transform, "Tasks")),
            ("_funfacts", Statistic(stats.transform, "FunFacts")), ("_collected", Statistic(stats.transform, "Collected")),
            ("_smashed", Statistic(stats.transform, "Smashed")), ("_crafted", Statistic(stats.transform, "Crafted")));
        // The back button is both the screen's back button and its first selection.
        First(stats, Back(stats));

        MenuScreen green = Screen(menu, "GreenSecretsMenu", MenuType.JournalActionGreenSecrets, false, "Green secrets");
        GameObject greenList = Content(green.transform, "GreenSecretsList");
        Button greenBack = Back(green, "GreenSecretsBack", greenList.transform);
        // The back button is also passed to the controller as a GameObject, besides the screen's
        // own _backButton.
        Layout.Add<ControllerJournalActionGreenSecrets>(green.gameObject, ("_FunFactPrefab", bullet), ("_topicSectionPrefab", topic), ("_contentPanel", greenList), ("_backButton", greenBack.gameObject));

        MenuScreen completed = Screen(menu, "CompletedQuestsMenu", MenuType.JournalActionCompletedQuests, false, "Completed quests");
        GameObject completedList = Content(completed.transform, "CompletedQuestsList");
        Button completedBack = Back(completed, "CompletedQuestsBack", completedList.transform);
        Layout.Add<ControllerJournalActionCompletedQuests>(completed.gameObject, ("_buttonPrefab", bullet), ("_topicSectionPrefab", topic), ("_contentPanel", completedList), ("_backButton", completedBack.gameObject));

        MenuScreen tasks = Screen(menu, "CompletedTasksMenu", MenuType.JournalActionCompletedQuestsTasks, false, "Tasks");
        // The quest title text starts empty; tasks sit in a list with the back button inside it.
        TextMeshProUGUI quest = Layout.Text("CompletedTasksQuest", tasks.transform);
        GameObject taskList = Content(tasks.transform, "CompletedTasksList");
        Button tasksBack = Back(tasks, "CompletedTasksBack", taskList.transform);
        Layout.Add<ControllerJournalActionCompletedQuestsTasks>(tasks.gameObject, ("_bulletPrefab", bullet), ("_title", quest), ("_contentPanel", taskList), ("_backButton", tasksBack.gameObject));
    }

    // The quiz journal screens (actions, statistics, unlocked questions).
    public static void QuizJournal(Transform menu, Transform prefabs)
    {
        GameObject question = Prefab("QuizQuestionEntry", prefabs);
        GameObject topic = Prefab("QuizTopic", prefabs, false);

        MenuScreen actions = Screen(menu, "QuizJournalMenu", MenuType.QuizJournalActions, false, "Quiz journal");
        Button statistics = Button(actions.transform, "QuizStatistics", "Statistics");
        Button unlocked = Button(actions.transform, "UnlockedQuestions", "Unlocked questions");
        First(actions, statistics);
        Back(actions);
        Layout.Add<ControllerQuizJournalActions>(actions.gameObject, ("_buttonStatistics", statistics), ("_buttonUnlockedQuestions", unlocked));

        MenuScreen stats = Screen(menu, "QuizStatisticsMenu", MenuType.QuizJournalActionStatistics, false, "Quiz statistics");
        TextMeshProUGUI title = Layout.Text("QuizStatisticsTitle", stats.transform);
        // Nine Statistic rows, each held in its own member of the controller.
        Layout.Add<ControllerQuizJournalActionStatistics>(stats.gameObject, ("_title", title),
            ("_overallProgress", Statistic(stats.transform, "QuizProgress")), ("_highscore", Statistic(stats.transform, "Highscore")),
            ("_averageScore", Statistic(stats.transform, "AverageScore")), ("_winRatio", Statistic(stats.transform, "WinRatio")),
            ("_playDuration", Statistic(stats.transform, "PlayDuration")), ("_averagePlayDuration", Statistic(stats.transform, "AveragePlayDuration")),
            ("_timesPlayed", Statistic(stats.transform, "TimesPlayed")), ("_earlyExit", Statistic(stats.transform, "EarlyExit")),
            ("_correctAnswersRatio", Statistic(stats.transform, "CorrectAnswers")));
        First(stats, Back(stats));

        MenuScreen questions = Screen(menu, "UnlockedQuestionsMenu", MenuType.QuizJournalActionUnlockedQuestions, false, "Unlocked questions");
        GameObject list = Content(questions.transform, "UnlockedQuestionsList");
        Button back = Back(questions, "UnlockedQuestionsBack", list.transform);
        // Here the back button is passed as its MenuButton component, not as a GameObject as in
        // the story journal.
        Layout.Add<ControllerQuizJournalActionsUnlockedQuestions>(questions.gameObject, ("_backButton", back.GetComponent<MenuButton>()),
            ("_questionPrefab", question), ("_panel", list), ("_topic", topic));
    }

    // The settings screens (settings, graphics, audio, language, reset) of the main menu and the pause menu.
    public static void Settings(Transform menu)
    {
        MenuScreen settings = Screen(menu, "SettingsMenu", MenuType.Settings, false, "Settings");
        GameObject content = Content(settings.transform, "SettingsContent");
        Button graphics = Button(content.transform, "GraphicsSettings", "Graphics");
        Button audio = Button(content.transform, "AudioSettings", "Audio");
        Button language = Button(content.transform, "LanguageSettings", "Language");
        Button reset = Button(content.transform, "ResetSettings", "Reset settings");
        // Sidekick help is stored per player, while terms acceptance is stored at Global level.
        SettingToggle(content.transform, "SidekickHelp", SettingsManager.SettingTypeToggle.SidekickHelp, SettingsManager.Level.Player);
        SettingToggle(content.transform, "TermsAccepted", SettingsManager.SettingTypeToggle.CompliantWithToC, SettingsManager.Level.Global);
        // Both id texts start empty and are handed to the controller.
        TextMeshProUGUI install = Layout.Text("InstallId", content.transform);
        TextMeshProUGUI local = Layout.Text("ProfileId", content.transform);
        First(settings, graphics);
        Back(settings);
        Layout.Add<ControllerSettings>(settings.gameObject, ("_contentPanel", content), ("_buttonResetSettings", reset), ("_buttonGraphicsSettings", graphics),
            ("_buttonAudioSettings", audio), ("_buttonLanguageSettings", language), ("_installIDText", install), ("_localIDText", local));

        MenuScreen graphicsScreen = Screen(menu, "GraphicsMenu", MenuType.GraphicsSettings, false, "Graphics");
        Toggle optimizer = SettingToggle(graphicsScreen.transform, "GraphicsOptimizer", SettingsManager.SettingTypeToggle.GraphicsOptimizer, SettingsManager.Level.Player);
        TMP_Dropdown quality = Setting<DropdownGraphicsQualityLevel>(graphicsScreen.transform, "Quality");
        TMP_Dropdown resolution = Setting<DropdownGraphicsResolution>(graphicsScreen.transform, "Resolution");
        TMP_Dropdown tier = Setting<DropdownGraphicsTier>(graphicsScreen.transform, "Tier");
        Toggle post = SettingToggle(graphicsScreen.transform, "PostProcessing", SettingsManager.SettingTypeToggle.PostProcessing, SettingsManager.Level.Player);
        Back(graphicsScreen);
        // The quality, resolution, tier and post-processing controls are listed for the
        // controller; the optimizer toggle is not in that array.
        Layout.Add<ControllerSettingsGraphics>(graphicsScreen.gameObject, ("_aiOptimizerToggle", optimizer),
            ("_thingsNotAvailableForWhenAIOptimizer", new Selectable[] { quality, resolution, tier, post }));

        MenuScreen audioScreen = Screen(menu, "AudioMenu", MenuType.AudioSettings, false, "Audio");
        // Four volume dropdowns of eleven options each. The audio screen gets no controller of its
        // own.
        Volume(audioScreen.transform, "MusicVolume", SettingsManager.SettingTypePercentage.BackgroundMusicLevel);
        Volume(audioScreen.transform, "EffectsVolume", SettingsManager.SettingTypePercentage.SoundEffectLevel);
        Volume(audioScreen.transform, "NarrationVolume", SettingsManager.SettingTypePercentage.MenuNarrationLevel);
        Volume(audioScreen.transform, "VoiceVolume", SettingsManager.SettingTypePercentage.CharacterVoiceLevel);
        Back(audioScreen);

        MenuScreen languageScreen = Screen(menu, "LanguageMenu", MenuType.Language, false, "Language");
        // No options are passed; the dropdown's controller works at Player level.
        TMP_Dropdown playerLanguage = Layout.Dropdown("PlayerLanguage", languageScreen.transform);
        Layout.Add<SelectOnHover>(playerLanguage.gameObject);
        Layout.Add<DropdownControllerLanguage>(playerLanguage.gameObject, ("_level", SettingsManager.Level.Player));
        Back(languageScreen);

        MenuScreen resetScreen = Screen(menu, "ResetMenu", MenuType.ResetSettings, false, "Reset all settings?");
        Button yes = Button(resetScreen.transform, "ResetYes", "Yes, reset");
        // The back button, named ResetNo, is the first selection, so the screen opens on the
        // refusal rather than the reset.
        First(resetScreen, Back(resetScreen, "ResetNo"));
        Layout.Add<ControllerSettingsReset>(resetScreen.gameObject, ("_buttonYes", yes));
    }

    // The restart and exit confirmations of a pause menu.
    public static void Confirmations(Transform menu, string restart, string exit)
    {
        // Titles come from the caller. Restart's back button doubles as its _buttonNo and is
        // selected first.
        MenuScreen again = Screen(menu, "RestartMenu", MenuType.RestartConfirmation, false, restart);
        Button againYes = Button(again.transform, "RestartYes", "Yes");
        Button againNo = Back(again, "RestartNo");
        First(again, againNo);
        Layout.Add<ControllerRestartConfirmation>(again.gameObject, ("_buttonYes", againYes), ("_buttonNo", againNo));

        MenuScreen leave = Screen(menu, "ExitMenu", MenuType.ExitConfirmation, false, exit);
        Button leaveYes = Button(leave.transform, "ExitYes", "Yes");
        // Exit's back button, ExitNo, is selected first; its controller gets only the yes button.
        First(leave, Back(leave, "ExitNo"));
        Layout.Add<ControllerExitConfirmation>(leave.gameObject, ("_buttonYes", leaveYes));
    }
}
