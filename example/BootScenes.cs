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

/// <summary>
/// Builds five menu scenes in code. Each Build makes GameObjects through Layout and Menus, adds the
/// game's components and fills their serialized fields with (field name, value) pairs. It activates
/// objects once their children and fields are in place. The splash scene chains GameCreator
/// Conditions, Branches and Instructions to pick the next UI scene. The TOC, profile and main
/// scenes hang MenuScreens under a menu manager and give each screen's buttons to its controller.
/// Field names are passed as strings, so they must match the components' field names exactly.
/// </summary>
public static class SplashScene
{
    // The logo, then GameCreator Conditions: TOC accepted -> profile scene, else -> TOC scene, each after a short wait.
    public static void Build()
    {
        // The splash canvas is built by hand with its own RectTransform and Canvas instead of
        // Menus.Canvas; it has no menu manager or screens, only the logo text.
        GameObject canvas = Layout.Object("SplashCanvas");
        Layout.Add<RectTransform>(canvas);
        Layout.Add<Canvas>(canvas);
        Layout.Text("Logo", canvas.transform, "Games, Graphics & Media");
        Layout.Activate(canvas);

        GameObject next = Layout.Object("SplashNext");
        // Branch order matters: the first branch needs the TOC to be accepted, and the second has
        // an empty ConditionList, so it is the "else" case that sends the player to the TOC scene.
        Conditions conditions = Layout.Add<Conditions>(next, ("m_Branches", new[]
        {
            NextScene(new ConditionList(new ConditionTOCAccepted()), UIScene.PROFILE),
            NextScene(new ConditionList(), UIScene.TOC)
        }));
        // OnStart receives the Conditions component on the same object as its action, so the
        // branch check is started by that trigger and not by any input.
        Layout.Add<OnStart>(next, ("_actions", conditions));
        Layout.Activate(next);
    }

    /// <summary>
    /// Each branch holds one InstructionList: first a random wait, then loading the given UIScene,
    /// in that order, so the load follows the wait.
    /// </summary>
    static Branch NextScene(ConditionList conditions, UIScene scene)
    {
        InstructionCommonTimeWaitRandom wait = new InstructionCommonTimeWaitRandom();
        // The two PropertyGetDecimal values bound the random wait: at least 2 and at most 3
        // seconds.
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
    public static void Build()
    {
        Transform canvas = Menus.Canvas();
        Transform menu = Menus.Manager(canvas);
        MenuScreen toc = Menus.Screen(menu, "TOC", MenuType.TOC, true, "Terms of use");
        // The terms text gets the localization key MENU_TOC_TEXT, and what Menus.Localize returns
        // is then passed on to Menus.Narrated.
        Menus.Narrated(Menus.Localize(Layout.Text("TOCText", toc.transform, "We collect anonymous usage data to improve the game. Full: all events; limited: basic events only."), "MENU_TOC_TEXT"));
        Button full = Menus.Button(toc.transform, "AcceptFull", "Accept all");
        Button limited = Menus.Button(toc.transform, "AcceptLimited", "Accept limited");
        Button quit = Menus.Button(toc.transform, "Quit", "Quit");
        Menus.First(toc, full);
        // ControllerTOC receives the three buttons through its _buttonAcceptFull,
        // _buttonAcceptLimited and _buttonQuit fields; no listeners are added to them here, unlike
        // the profile edit buttons.
        Layout.Add<ControllerTOC>(toc.gameObject, ("_buttonAcceptFull", full), ("_buttonAcceptLimited", limited), ("_buttonQuit", quit));
        Layout.Activate(canvas.gameObject);
    }
}

public static class ProfileScene
{
    public static void Build()
    {
        // The ProfileButton prefab sits in a prefab holder and goes both to the profile list
        // screen and to ControllerSelectProfileAction as its button prefab.
        Transform prefabs = Menus.PrefabHolder();
        GameObject profileButton = Menus.Prefab("ProfileButton", prefabs);
        Transform canvas = Menus.Canvas();
        // The screens are EditPanelManager's panels too: it closes them all when it starts, before the menu manager opens the main one.
        GameObject panels = Layout.Object("Menu", canvas);
        EditPanelManager edit = Layout.Add<EditPanelManager>(panels);
        // menu is the transform of that same object, not a new child of it.
        Transform menu = Layout.Add<MenuManager>(panels).transform;

        // Main screen: current player, language, profiles / new profile / continue
        MenuScreen main = Menus.Screen(menu, "ProfileMain", MenuType.Main, true, "Profiles");
        GameObject content = Menus.Content(main.transform, "ProfileMainContent");
        GameObject current = Layout.Object("CurrentPlayer", content.transform);
        // PlayerDisplayer gets two new texts under CurrentPlayer: _player for the name and
        // _progress for the progress.
        Layout.Add<PlayerDisplayer>(current, ("_player", Layout.Text("PlayerName", current.transform)), ("_progress", Layout.Text("PlayerProgress", current.transform)));
        Button profiles = Menus.Button(content.transform, "OpenProfiles", "Choose profile");
        Button create = Menus.Button(content.transform, "NewProfile", "New profile");
        Button play = Menus.Button(content.transform, "Continue", "Continue");
        Menus.Localize(Layout.Text("LanguageLabel", content.transform, "Language"));
        TMP_Dropdown language = Layout.Dropdown("GlobalLanguage", content.transform);
        Layout.Add<SelectOnHover>(language.gameObject);
        // The dropdown changes the language at the Global settings level, set through its _level
        // field.
        Layout.Add<DropdownControllerLanguage>(language.gameObject, ("_level", SettingsManager.Level.Global));
        // The Continue button is wired into the controller's _buttonBack field; the content panel
        // is passed as well.
        Layout.Add<ControllerProfileMain>(main.gameObject, ("_buttonOpenProfiles", profiles), ("_buttonCreateNewPlayer", create), ("_buttonBack", play), ("_contentPanel", content));

        // List of profiles (the last child of the list stays: the back button)
        Menus.List<ControllerSelectProfile>(menu, "Profiles", MenuType.Profiles, "Choose profile", "ProfileList", profileButton);

        // Actions of the chosen profile
        MenuScreen actions = Menus.Screen(menu, "ProfileActions", MenuType.ProfileActions, false, "Profile");
        TextMeshProUGUI name = Layout.Text("ProfileName", actions.transform);
        Button select = Menus.Button(actions.transform, "PlayProfile", "Play");
        Button rename = Menus.Button(actions.transform, "RenameProfile", "Rename");
        Button delete = Menus.Button(actions.transform, "DeleteProfile", "Delete");
        Menus.First(actions, select);
        Menus.Back(actions);
        // The Rename and Delete buttons go to this controller and are also given to
        // EditPanelManager below, so both react to the same buttons.
        Layout.Add<ControllerSelectProfileAction>(actions.gameObject, ("_buttonPrefab", profileButton), ("_textPlayerName", name),
            ("_buttonPlay", select), ("_buttonRename", rename), ("_buttonDelete", delete));

        MenuScreen renameScreen = Menus.Screen(menu, "Rename", MenuType.RenameProfile, false, "Rename profile");
        SydaNex.UI.InputField renameInput = Menus.NameInput(renameScreen.transform, "RenameName");
        Button renameConfirm = Menus.Button(renameScreen.transform, "RenameConfirm", "Confirm");
        // The rename back button is kept in a variable because a listener added below closes the
        // rename panel through EditPanelManager.
        Button renameBack = Menus.Back(renameScreen);
        Layout.Add<ControllerRenameProfile>(renameScreen.gameObject, ("_inputField", renameInput), ("_buttonConfirm", renameConfirm));

        MenuScreen deleteScreen = Menus.Screen(menu, "Delete", MenuType.DeleteConfirm, false, "Delete this profile?");
        Button deleteConfirm = Menus.Button(deleteScreen.transform, "DeleteConfirm", "Yes, delete");
        Button deleteBack = Menus.Back(deleteScreen);
        // On the delete screen the back button, not "Yes, delete", is passed to Menus.First.
        Menus.First(deleteScreen, deleteBack);
        Layout.Add<ControllerDeleteProfile>(deleteScreen.gameObject, ("_buttonConfirm", deleteConfirm));

        // The rename and delete panels open and close through EditPanelManager (its closing selects the button that opened the panel).
        Layout.Set(edit, "_renamePanel", renameScreen.gameObject);
        // Each of these Set calls needs the object it stores, so they come only after both panels
        // and both action buttons exist.
        Layout.Set(edit, "_deletePanel", deleteScreen.gameObject);
        Layout.Set(edit, "_navigationButtonRename", rename);
        Layout.Set(edit, "_navigationButtonDelete", delete);
        // These listeners are added in code, so clicking Rename or Delete opens its panel through
        // EditPanelManager in addition to whatever the action controller does with the same
        // button.
        rename.onClick.AddListener(edit.ShowRenamePanel);
        delete.onClick.AddListener(edit.ShowDeletePanel);
        // Each back button passes its own close reason, RENAME for the rename panel and DELETE for
        // the delete panel; keep each reason paired with its panel.
        renameBack.onClick.AddListener(() => edit.CloseAll(EditPanelManager.CloseReason.RENAME));
        deleteBack.onClick.AddListener(() => edit.CloseAll(EditPanelManager.CloseReason.DELETE));

        // The create screen has no EditPanelManager wiring: Menus.Back gives its back button, and
        // its input and confirm button go to ControllerCreateNewProfile.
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
    public static void Build()
    {
        // Like the splash, the loading canvas is made without Menus and holds one localized text.
        GameObject canvas = Layout.Object("LoadingCanvas");
        Layout.Add<RectTransform>(canvas);
        Layout.Add<Canvas>(canvas);
        Menus.Localize(Layout.Text("LoadingText", canvas.transform, "Loading..."));
        Layout.Activate(canvas);
    }
}

public static class MainScene
{
    public static void Build()
    {
        // Camera() runs first, so the Main Camera and the Initializer exist before any menu object
        // is made.
        Camera();
        Transform prefabs = Menus.PrefabHolder();
        GameObject listButton = Menus.Prefab("ListButton", prefabs);
        Transform canvas = Menus.Canvas();
        // HoveredUIManager takes the canvas's GraphicRaycaster and an event system:
        // EventSystem.current if set, else the first EventSystem found, inactive ones included;
        // First throws InvalidOperationException when there is none.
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
        // Play is the main menu's first control. It is not given to ControllerMainMenu;
        // Menus.Opens links it to the play screen once that screen exists.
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

        // Levels and quizzes get the same layout from Choose and share the ListButton prefab; only
        // the controller types and the two MenuTypes differ.
        Choose<ControllerSelectLevel, ControllerSelectLevelAction>(menu, "Level", MenuType.SelectLevel, MenuType.SelectLevelAction, listButton);
        Choose<ControllerSelectQuiz, ControllerSelectQuizAction>(menu, "Quiz", MenuType.SelectQuiz, MenuType.SelectQuizAction, listButton);

        Menus.Settings(menu);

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
        // The back button is put inside the FeedbackList content, next to the form button, not
        // directly under the screen.
        Menus.Back(questionnaires, "QuestionnairesBack", entries.transform);
        // ControllerFeedback gets the list button prefab and the content panel as well as the
        // fixed form button.
        Layout.Add<ControllerFeedback>(questionnaires.gameObject, ("_buttonPrefab", listButton), ("_buttonFeedback", form), ("_contentPanel", entries));

        MenuScreen creditsScreen = Menus.Screen(menu, "CreditsMenu", MenuType.Credits, false, "Credits");
        Menus.Narrated(Menus.Localize(Layout.Text("CreditsText", creditsScreen.transform, "Made by the project team."), "MENU_CREDITS_TEXT"));
        GameObject versionShower = Layout.Object("CreditsVersion", creditsScreen.transform);
        // The TextMeshProUGUI is added before ApplicationVersionShower, on the same object.
        Layout.Add<TextMeshProUGUI>(versionShower);
        Layout.Add<ApplicationVersionShower>(versionShower);
        // The back button that Menus.Back returns is passed straight to Menus.First as the
        // screen's first control.
        Menus.First(creditsScreen, Menus.Back(creditsScreen));

        MenuScreen exitScreen = Menus.Screen(menu, "ExitMenu", MenuType.Quit, false, "Exit");
        Button toProfiles = Menus.Button(exitScreen.transform, "ExitProfiles", "Profiles");
        Button toToc = Menus.Button(exitScreen.transform, "ExitTOC", "Terms of use");
        Button quitGame = Menus.Button(exitScreen.transform, "QuitGame", "Quit game");
        Menus.First(exitScreen, toProfiles);
        Menus.Back(exitScreen);
        // ControllerExit gets only the TOC and profiles buttons; "Quit game" is linked to the
        // confirm screen by Menus.Opens instead.
        Layout.Add<ControllerExit>(exitScreen.gameObject, ("_buttonTOC", toToc), ("_buttonProfiles", toProfiles));

        // This is the only screen here with MenuType.Unspecified; in this scene it is opened
        // through the Opens link from "Quit game".
        MenuScreen quitConfirm = Menus.Screen(menu, "QuitConfirm", MenuType.Unspecified, false, "Quit the game?");
        Button quitYes = Menus.Button(quitConfirm.transform, "QuitYes", "Yes, quit");
        // The back button named QuitNo is the first control, and ControllerQuitGame only gets the
        // Yes button.
        Menus.First(quitConfirm, Menus.Back(quitConfirm, "QuitNo"));
        Layout.Add<ControllerQuitGame>(quitConfirm.gameObject, ("_buttonConfirm", quitYes));
        Menus.Opens(quitGame, exitScreen, quitConfirm);

        Layout.Activate(canvas.gameObject);
    }

    // The list of levels or quizzes and the screen of the chosen one (its name, start and journal).
    static void Choose<TList, TAction>(Transform menu, string what, MenuType list, MenuType action, GameObject button) where TList : Component where TAction : Component
    {
        // Names come from what: for "Level" this gives the screen SelectLevel titled "Choose
        // level" with the list LevelList, and the action screen SelectLevelAction with LevelName,
        // LevelStart and LevelJournal.
        Menus.List<TList>(menu, "Select" + what, list, "Choose " + what.ToLowerInvariant(), what + "List", button);

        MenuScreen chosen = Menus.Screen(menu, "Select" + what + "Action", action, false, what);
        TextMeshProUGUI title = Layout.Text(what + "Name", chosen.transform);
        Button start = Menus.Button(chosen.transform, what + "Start", "Start");
        Button journal = Menus.Button(chosen.transform, what + "Journal", "Journal");
        Menus.First(chosen, start);
        Menus.Back(chosen);
        // TAction gets its fields by name, so both action controllers need fields called _title,
        // _buttonStart and _buttonJournal.
        Layout.Add<TAction>(chosen.gameObject, ("_title", title), ("_buttonStart", start), ("_buttonJournal", journal));
    }

    // The camera of the scene (GameCreator's MainCamera with a post-process layer) and the scene's Initializer.
    public static void Camera()
    {
        // "Main Camera" holds Unity's Camera, GameCreator's MainCamera and a PostProcessLayer;
        // Commands.Show prints whether a PostProcessLayer on Camera.main is on or off.
        GameObject camera = Layout.Object("Main Camera");
        Layout.Add<UnityEngine.Camera>(camera);
        Layout.Add<MainCamera>(camera);
        Layout.Add<PostProcessLayer>(camera);
        Layout.Activate(camera);
        // The Initializer gets an object of its own and is activated after the camera.
        GameObject initializer = Layout.Object("Initializer");
        Layout.Add<Initializer>(initializer);
        Layout.Activate(initializer);
    }
}
