// The menu scenes (splash, TOC, profile, main, loading): what each holds, laid out from the game's components with their serialized fields filled.
using System.Linq;
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Initializer;
using SydaNex.Settings;
using SydaNex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using MenuType = SydaNex.UI.MenuScreen.MenuType;

public static class SplashScene
{
    public const string Path = "Assets/Scenes/Splash.unity";

    public static void Register()
    {
        EngineHost.RegisterScene(Path, Build);
    }

    // The logo, then GameCreator Conditions: TOC accepted -> profile scene, else -> TOC scene, each after a short wait.
    static void Build()
    {
        GameObject canvas = Layout.Object("SplashCanvas");
        Layout.Add<RectTransform>(canvas);
        Layout.Add<Canvas>(canvas);
        Layout.Text("Logo", canvas.transform, "Games, Graphics & Media");
        Layout.Activate(canvas);

        GameObject next = Layout.Object("SplashNext");
        Conditions conditions = Layout.Add<Conditions>(next, ("m_Branches", new[]
        {
            NextScene(new ConditionList(new ConditionTOCAccepted()), UIScene.PROFILE),
            NextScene(new ConditionList(), UIScene.TOC)
        }));
        Layout.Add<OnStart>(next, ("_actions", conditions));
        Layout.Activate(next);
    }

    static Branch NextScene(ConditionList conditions, UIScene scene)
    {
        InstructionCommonTimeWaitRandom wait = new InstructionCommonTimeWaitRandom();
        Layout.Set(wait, "m_MinSeconds", new PropertyGetDecimal(2f));
        Layout.Set(wait, "m_MaxSeconds", new PropertyGetDecimal(3f));
        InstructionLoadUIScene load = new InstructionLoadUIScene();
        Layout.Set(load, "_uiScene", scene);
        Branch branch = new Branch();
        Layout.Set(branch, "m_ConditionList", conditions);
        Layout.Set(branch, "m_InstructionList", new InstructionList(wait, load));
        return branch;
    }
}

public static class TocScene
{
    public const string Path = "Assets/Scenes/TOC.unity";

    public static void Register()
    {
        EngineHost.RegisterScene(Path, Build);
    }

    static void Build()
    {
        Transform canvas = Menus.Canvas();
        Transform menu = Menus.Manager(canvas);
        MenuScreen toc = Menus.Screen(menu, "TOC", MenuType.TOC, true, "Terms of use");
        Menus.Narrated(Menus.Localize(Layout.Text("TOCText", toc.transform, "We collect anonymous usage data to improve the game. Full: all events; limited: basic events only."), "MENU_TOC_TEXT"));
        Button full = Menus.Button(toc.transform, "AcceptFull", "Accept all");
        Button limited = Menus.Button(toc.transform, "AcceptLimited", "Accept limited");
        Button quit = Menus.Button(toc.transform, "Quit", "Quit");
        Menus.First(toc, full);
        Layout.Add<ControllerTOC>(toc.gameObject, ("_buttonAcceptFull", full), ("_buttonAcceptLimited", limited), ("_buttonQuit", quit));
        Layout.Activate(canvas.gameObject);
    }
}

public static class ProfileScene
{
    public const string Path = "Assets/Scenes/Profile.unity";

    public static void Register()
    {
        EngineHost.RegisterScene(Path, Build);
    }

    static void Build()
    {
        Transform prefabs = Menus.PrefabHolder();
        GameObject profileButton = Menus.Prefab("ProfileButton", prefabs);
        Transform canvas = Menus.Canvas();
        // The screens are EditPanelManager's panels too: it closes them all when it starts, before the menu manager opens the main one.
        GameObject panels = Layout.Object("Menu", canvas);
        EditPanelManager edit = Layout.Add<EditPanelManager>(panels);
        Transform menu = Layout.Add<MenuManager>(panels).transform;

        // Main screen: current player, language, profiles / new profile / continue
        MenuScreen main = Menus.Screen(menu, "ProfileMain", MenuType.Main, true, "Profiles");
        GameObject content = Menus.Content(main.transform, "ProfileMainContent");
        GameObject current = Layout.Object("CurrentPlayer", content.transform);
        Layout.Add<PlayerDisplayer>(current, ("_player", Layout.Text("PlayerName", current.transform)), ("_progress", Layout.Text("PlayerProgress", current.transform)));
        Button profiles = Menus.Button(content.transform, "OpenProfiles", "Choose profile");
        Button create = Menus.Button(content.transform, "NewProfile", "New profile");
        Button play = Menus.Button(content.transform, "Continue", "Continue");
        Menus.Localize(Layout.Text("LanguageLabel", content.transform, "Language"));
        TMP_Dropdown language = Layout.Dropdown("GlobalLanguage", content.transform);
        Layout.Add<SelectOnHover>(language.gameObject);
        Layout.Add<DropdownControllerLanguage>(language.gameObject, ("_level", SettingsManager.Level.Global));
        Layout.Add<ControllerProfileMain>(main.gameObject, ("_buttonOpenProfiles", profiles), ("_buttonCreateNewPlayer", create), ("_buttonBack", play), ("_contentPanel", content));

        // List of profiles (the last child of the list stays: the back button)
        MenuScreen list = Menus.Screen(menu, "Profiles", MenuType.Profiles, false, "Choose profile");
        GameObject players = Menus.Content(list.transform, "ProfileList");
        Menus.Back(list, "ProfilesBack", players.transform);
        Layout.Add<ControllerSelectProfile>(list.gameObject, ("_buttonPrefab", profileButton), ("_contentPanel", players));
        Menus.Scroll(list.transform, players);

        // Actions of the chosen profile
        MenuScreen actions = Menus.Screen(menu, "ProfileActions", MenuType.ProfileActions, false, "Profile");
        TextMeshProUGUI name = Layout.Text("ProfileName", actions.transform);
        Button select = Menus.Button(actions.transform, "PlayProfile", "Play");
        Button rename = Menus.Button(actions.transform, "RenameProfile", "Rename");
        Button delete = Menus.Button(actions.transform, "DeleteProfile", "Delete");
        Menus.First(actions, select);
        Menus.Back(actions);
        Layout.Add<ControllerSelectProfileAction>(actions.gameObject, ("_buttonPrefab", profileButton), ("_textPlayerName", name),
            ("_buttonPlay", select), ("_buttonRename", rename), ("_buttonDelete", delete));

        MenuScreen renameScreen = Menus.Screen(menu, "Rename", MenuType.RenameProfile, false, "Rename profile");
        SydaNex.UI.InputField renameInput = Menus.NameInput(renameScreen.transform, "RenameName");
        Button renameConfirm = Menus.Button(renameScreen.transform, "RenameConfirm", "Confirm");
        Button renameBack = Menus.Back(renameScreen);
        Layout.Add<ControllerRenameProfile>(renameScreen.gameObject, ("_inputField", renameInput), ("_buttonConfirm", renameConfirm));

        MenuScreen deleteScreen = Menus.Screen(menu, "Delete", MenuType.DeleteConfirm, false, "Delete this profile?");
        Button deleteConfirm = Menus.Button(deleteScreen.transform, "DeleteConfirm", "Yes, delete");
        Button deleteBack = Menus.Back(deleteScreen);
        Menus.First(deleteScreen, deleteBack);
        Layout.Add<ControllerDeleteProfile>(deleteScreen.gameObject, ("_buttonConfirm", deleteConfirm));

        // The rename and delete panels open and close through EditPanelManager (its closing selects the button that opened the panel).
        Layout.Set(edit, "_renamePanel", renameScreen.gameObject);
        Layout.Set(edit, "_deletePanel", deleteScreen.gameObject);
        Layout.Set(edit, "_navigationButtonRename", rename);
        Layout.Set(edit, "_navigationButtonDelete", delete);
        rename.onClick.AddListener(edit.ShowRenamePanel);
        delete.onClick.AddListener(edit.ShowDeletePanel);
        renameBack.onClick.AddListener(() => edit.CloseAll(EditPanelManager.CloseReason.RENAME));
        deleteBack.onClick.AddListener(() => edit.CloseAll(EditPanelManager.CloseReason.DELETE));

        MenuScreen createScreen = Menus.Screen(menu, "Create", MenuType.CreateProfile, false, "New profile");
        SydaNex.UI.InputField createInput = Menus.NameInput(createScreen.transform, "NewName");
        Button createConfirm = Menus.Button(createScreen.transform, "CreateConfirm", "Confirm");
        Menus.Back(createScreen);
        Layout.Add<ControllerCreateNewProfile>(createScreen.gameObject, ("_inputField", createInput), ("_buttonConfirm", createConfirm));

        Layout.Activate(canvas.gameObject);
    }
}

public static class LoadingScene
{
    public const string Path = "Assets/Scenes/Loading.unity";

    public static void Register()
    {
        EngineHost.RegisterScene(Path, Build);
    }

    static void Build()
    {
        GameObject canvas = Layout.Object("LoadingCanvas");
        Layout.Add<RectTransform>(canvas);
        Layout.Add<Canvas>(canvas);
        Menus.Localize(Layout.Text("LoadingText", canvas.transform, "Loading..."));
        Layout.Activate(canvas);
    }
}

public static class MainScene
{
    public const string Path = "Assets/Scenes/Main.unity";

    public static void Register()
    {
        EngineHost.RegisterScene(Path, Build);
    }

    static void Build()
    {
        Camera();
        Transform prefabs = Menus.PrefabHolder();
        GameObject listButton = Menus.Prefab("ListButton", prefabs);
        Transform canvas = Menus.Canvas();
        Layout.Add<HoveredUIManager>(canvas.gameObject, ("_raycaster", canvas.GetComponent<GraphicRaycaster>()), ("_eventSystem", EventSystem.current ?? Object.FindObjectsOfType<EventSystem>(true).First()));
        Transform menu = Menus.Manager(canvas);

        MenuScreen main = Menus.Screen(menu, "MainMenu", MenuType.Main, true, "Main menu");
        Button play = Menus.Button(main.transform, "Play", "Play");
        Button levels = Menus.Button(main.transform, "Levels", "Choose level");
        Button journal = Menus.Button(main.transform, "LearningJournal", "Learning journal");
        Button settings = Menus.Button(main.transform, "Settings", "Settings");
        Button feedback = Menus.Button(main.transform, "Questionnaires", "Questionnaires");
        Button credits = Menus.Button(main.transform, "Credits", "Credits");
        Button manual = Menus.Button(main.transform, "Manual", "User manual");
        Button project = Menus.Button(main.transform, "Project", "Project");
        Button exit = Menus.Button(main.transform, "Exit", "Exit");
        TextMeshProUGUI version = Layout.Text("Version", main.transform);
        Menus.First(main, play);
        Layout.Add<ControllerMainMenu>(main.gameObject, ("_buttonChooseLevel", levels), ("_buttonSettings", settings), ("_buttonQuestionnaires", feedback),
            ("_buttonExit", exit), ("_buttonLearningJournal", journal), ("_buttonCredits", credits), ("_buttonProject", project),
            ("_buttonUserManual", manual), ("_textVersion", version));

        MenuScreen playScreen = Menus.Screen(menu, "PlayMenu", MenuType.Play, false, "Play");
        Button story = Menus.Button(playScreen.transform, "StoryMode", "Story");
        Button quiz = Menus.Button(playScreen.transform, "QuizMode", "Quiz");
        Menus.First(playScreen, story);
        Menus.Back(playScreen);
        Layout.Add<ControllerPlay>(playScreen.gameObject, ("_buttonStoryMode", story), ("_buttonQuizMode", quiz));
        Menus.Opens(play, main, playScreen);

        MenuScreen selectLevel = Menus.Screen(menu, "SelectLevel", MenuType.SelectLevel, false, "Choose level");
        GameObject worlds = Menus.Content(selectLevel.transform, "LevelList");
        Menus.Back(selectLevel, "SelectLevelBack", worlds.transform);
        Layout.Add<ControllerSelectLevel>(selectLevel.gameObject, ("_buttonPrefab", listButton), ("_contentPanel", worlds));
        Menus.Scroll(selectLevel.transform, worlds);

        MenuScreen levelAction = Menus.Screen(menu, "SelectLevelAction", MenuType.SelectLevelAction, false, "Level");
        TextMeshProUGUI levelTitle = Layout.Text("LevelName", levelAction.transform);
        Button levelStart = Menus.Button(levelAction.transform, "LevelStart", "Start");
        Button levelJournal = Menus.Button(levelAction.transform, "LevelJournal", "Journal");
        Menus.First(levelAction, levelStart);
        Menus.Back(levelAction);
        Layout.Add<ControllerSelectLevelAction>(levelAction.gameObject, ("_title", levelTitle), ("_buttonStart", levelStart), ("_buttonJournal", levelJournal));

        MenuScreen selectQuiz = Menus.Screen(menu, "SelectQuiz", MenuType.SelectQuiz, false, "Choose quiz");
        GameObject quizzes = Menus.Content(selectQuiz.transform, "QuizList");
        Menus.Back(selectQuiz, "SelectQuizBack", quizzes.transform);
        Layout.Add<ControllerSelectQuiz>(selectQuiz.gameObject, ("_buttonPrefab", listButton), ("_contentPanel", quizzes));
        Menus.Scroll(selectQuiz.transform, quizzes);

        MenuScreen quizAction = Menus.Screen(menu, "SelectQuizAction", MenuType.SelectQuizAction, false, "Quiz");
        TextMeshProUGUI quizTitle = Layout.Text("QuizName", quizAction.transform);
        Button quizStart = Menus.Button(quizAction.transform, "QuizStart", "Start");
        Button quizJournal = Menus.Button(quizAction.transform, "QuizJournal", "Journal");
        Menus.First(quizAction, quizStart);
        Menus.Back(quizAction);
        Layout.Add<ControllerSelectQuizAction>(quizAction.gameObject, ("_title", quizTitle), ("_buttonStart", quizStart), ("_buttonJournal", quizJournal));

        Settings(menu);

        MenuScreen learning = Menus.Screen(menu, "LearningJournalMenu", MenuType.LearningJournal, false, "Learning journal");
        Button storyJournal = Menus.Button(learning.transform, "StoryJournal", "Story");
        Button quizJournalButton = Menus.Button(learning.transform, "QuizJournalButton", "Quiz");
        Menus.First(learning, storyJournal);
        Menus.Back(learning);
        Layout.Add<ControllerLearningJournal>(learning.gameObject, ("_buttonStoryMode", storyJournal), ("_buttonQuizMode", quizJournalButton));
        Menus.StoryJournal(menu, prefabs);
        Menus.QuizJournal(menu, prefabs);

        MenuScreen questionnaires = Menus.Screen(menu, "QuestionnairesMenu", MenuType.Questionnaires, false, "Questionnaires");
        GameObject entries = Menus.Content(questionnaires.transform, "FeedbackList");
        Button form = Menus.Button(entries.transform, "FeedbackForm", "Feedback form");
        Menus.Back(questionnaires, "QuestionnairesBack", entries.transform);
        Layout.Add<ControllerFeedback>(questionnaires.gameObject, ("_buttonPrefab", listButton), ("_buttonFeedback", form), ("_contentPanel", entries));

        MenuScreen creditsScreen = Menus.Screen(menu, "CreditsMenu", MenuType.Credits, false, "Credits");
        Menus.Narrated(Menus.Localize(Layout.Text("CreditsText", creditsScreen.transform, "Made by the project team."), "MENU_CREDITS_TEXT"));
        GameObject versionShower = Layout.Object("CreditsVersion", creditsScreen.transform);
        Layout.Add<TextMeshProUGUI>(versionShower);
        Layout.Add<ApplicationVersionShower>(versionShower);
        Menus.First(creditsScreen, Menus.Back(creditsScreen));

        MenuScreen exitScreen = Menus.Screen(menu, "ExitMenu", MenuType.Quit, false, "Exit");
        Button toProfiles = Menus.Button(exitScreen.transform, "ExitProfiles", "Profiles");
        Button toToc = Menus.Button(exitScreen.transform, "ExitTOC", "Terms of use");
        Button quitGame = Menus.Button(exitScreen.transform, "QuitGame", "Quit game");
        Menus.First(exitScreen, toProfiles);
        Menus.Back(exitScreen);
        Layout.Add<ControllerExit>(exitScreen.gameObject, ("_buttonTOC", toToc), ("_buttonProfiles", toProfiles));

        MenuScreen quitConfirm = Menus.Screen(menu, "QuitConfirm", MenuType.Unspecified, false, "Quit the game?");
        Button quitYes = Menus.Button(quitConfirm.transform, "QuitYes", "Yes, quit");
        Menus.First(quitConfirm, Menus.Back(quitConfirm, "QuitNo"));
        Layout.Add<ControllerQuitGame>(quitConfirm.gameObject, ("_buttonConfirm", quitYes));
        Menus.Opens(quitGame, exitScreen, quitConfirm);

        Layout.Activate(canvas.gameObject);
    }

    // The camera of the scene (GameCreator's MainCamera with a post-process layer) and the scene's Initializer.
    public static void Camera()
    {
        GameObject camera = Layout.Object("Main Camera");
        Layout.Add<UnityEngine.Camera>(camera);
        Layout.Add<MainCamera>(camera);
        Layout.Add<PostProcessLayer>(camera);
        Layout.Activate(camera);
        GameObject initializer = Layout.Object("Initializer");
        Layout.Add<Initializer>(initializer);
        Layout.Activate(initializer);
    }

    static void Settings(Transform menu)
    {
        MenuScreen settings = Menus.Screen(menu, "SettingsMenu", MenuType.Settings, false, "Settings");
        GameObject content = Menus.Content(settings.transform, "SettingsContent");
        Button graphics = Menus.Button(content.transform, "GraphicsSettings", "Graphics");
        Button audio = Menus.Button(content.transform, "AudioSettings", "Audio");
        Button language = Menus.Button(content.transform, "LanguageSettings", "Language");
        Button reset = Menus.Button(content.transform, "ResetSettings", "Reset settings");
        Menus.SettingToggle(content.transform, "SidekickHelp", SettingsManager.SettingTypeToggle.SidekickHelp, SettingsManager.Level.Player);
        Menus.SettingToggle(content.transform, "TermsAccepted", SettingsManager.SettingTypeToggle.CompliantWithToC, SettingsManager.Level.Global);
        TextMeshProUGUI install = Layout.Text("InstallId", content.transform);
        TextMeshProUGUI local = Layout.Text("ProfileId", content.transform);
        Menus.First(settings, graphics);
        Menus.Back(settings);
        Layout.Add<ControllerSettings>(settings.gameObject, ("_contentPanel", content), ("_buttonResetSettings", reset), ("_buttonGraphicsSettings", graphics),
            ("_buttonAudioSettings", audio), ("_buttonLanguageSettings", language), ("_installIDText", install), ("_localIDText", local));

        MenuScreen graphicsScreen = Menus.Screen(menu, "GraphicsMenu", MenuType.GraphicsSettings, false, "Graphics");
        Toggle optimizer = Menus.SettingToggle(graphicsScreen.transform, "GraphicsOptimizer", SettingsManager.SettingTypeToggle.GraphicsOptimizer, SettingsManager.Level.Player);
        TMP_Dropdown quality = Menus.Setting<DropdownGraphicsQualityLevel>(graphicsScreen.transform, "Quality");
        TMP_Dropdown resolution = Menus.Setting<DropdownGraphicsResolution>(graphicsScreen.transform, "Resolution");
        TMP_Dropdown tier = Menus.Setting<DropdownGraphicsTier>(graphicsScreen.transform, "Tier");
        Toggle post = Menus.SettingToggle(graphicsScreen.transform, "PostProcessing", SettingsManager.SettingTypeToggle.PostProcessing, SettingsManager.Level.Player);
        Menus.Back(graphicsScreen);
        Layout.Add<ControllerSettingsGraphics>(graphicsScreen.gameObject, ("_aiOptimizerToggle", optimizer),
            ("_thingsNotAvailableForWhenAIOptimizer", new Selectable[] { quality, resolution, tier, post }));

        MenuScreen audioScreen = Menus.Screen(menu, "AudioMenu", MenuType.AudioSettings, false, "Audio");
        Menus.Volume(audioScreen.transform, "MusicVolume", SettingsManager.SettingTypePercentage.BackgroundMusicLevel);
        Menus.Volume(audioScreen.transform, "EffectsVolume", SettingsManager.SettingTypePercentage.SoundEffectLevel);
        Menus.Volume(audioScreen.transform, "NarrationVolume", SettingsManager.SettingTypePercentage.MenuNarrationLevel);
        Menus.Volume(audioScreen.transform, "VoiceVolume", SettingsManager.SettingTypePercentage.CharacterVoiceLevel);
        Menus.Back(audioScreen);

        MenuScreen languageScreen = Menus.Screen(menu, "LanguageMenu", MenuType.Language, false, "Language");
        TMP_Dropdown playerLanguage = Layout.Dropdown("PlayerLanguage", languageScreen.transform);
        Layout.Add<SelectOnHover>(playerLanguage.gameObject);
        Layout.Add<DropdownControllerLanguage>(playerLanguage.gameObject, ("_level", SettingsManager.Level.Player));
        Menus.Back(languageScreen);

        MenuScreen resetScreen = Menus.Screen(menu, "ResetMenu", MenuType.ResetSettings, false, "Reset all settings?");
        Button yes = Menus.Button(resetScreen.transform, "ResetYes", "Yes, reset");
        Menus.First(resetScreen, Menus.Back(resetScreen, "ResetNo"));
        Layout.Add<ControllerSettingsReset>(resetScreen.gameObject, ("_buttonYes", yes));
    }
}
