// WorldScene (menus): the world's HUD (InitUI, barks, compass), the in-game pause menu with journal, settings, restart and exit screens,
// and the scene triggers that its start, keys and dialogues start (the Initializer; pause, help, run, input and camera around dialogues).
using System;
using CompassNavigatorPro;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Dialogue;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Initializer;
using SydaNex.Input;
using SydaNex.Settings;
using SydaNex.UI;
using TMPro;
using TordeLix.Extensions;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using MenuType = SydaNex.UI.MenuScreen.MenuType;
using static SceneParts;

public static partial class WorldScene
{
    static void Menus()
    {
        Transform canvas = global::Menus.Canvas("HUD");
        GameObject hud = Layout.Object("HUD Panel", canvas);
        Layout.Text("Barks", canvas).gameObject.AddComponent<BarkDisplayer>();
        Layout.Text("Subtitles", canvas).gameObject.AddComponent<Subtitles>();
        GameObject compass = Layout.Object("Compass", _prefabs);
        Layout.Add<CompassPro>(compass);
        Transform menu = global::Menus.Manager(canvas);
        InitUI init = Layout.Add<InitUI>(canvas.gameObject, ("_hiddenWhileDialogue", hud), ("_compassPrefab", compass), ("_pauseMenu", menu.gameObject),
            ("_gameplayMap", Map(_input, "Gameplay")), ("_uiMap", Map(_input, "UI")));
        Layout.Add<IngameMenu>(canvas.gameObject);

        MenuScreen pause = global::Menus.Screen(menu, "PauseMenu", MenuType.Main, true, "Paused");
        Button resume = global::Menus.Button(pause.transform, "Continue", "Continue");
        Button journal = global::Menus.Button(pause.transform, "Journal", "Journal");
        Button settings = global::Menus.Button(pause.transform, "Settings", "Settings");
        Button restart = global::Menus.Button(pause.transform, "Restart", "Restart");
        Button exit = global::Menus.Button(pause.transform, "Exit", "Exit");
        global::Menus.First(pause, resume);
        Layout.Add<ControllerPauseMenu>(pause.gameObject, ("_buttonContinue", resume), ("_buttonJournal", journal), ("_buttonSettings", settings),
            ("_buttonRestart", restart), ("_buttonExit", exit), ("_initUI", init));

        global::Menus.StoryJournal(menu, global::Menus.PrefabHolder());
        Settings(menu);

        MenuScreen again = global::Menus.Screen(menu, "RestartMenu", MenuType.RestartConfirmation, false, "Restart the level?");
        Button againYes = global::Menus.Button(again.transform, "RestartYes", "Yes, restart");
        Button againNo = global::Menus.Back(again, "RestartNo");
        global::Menus.First(again, againNo);
        Layout.Add<ControllerRestartConfirmation>(again.gameObject, ("_buttonYes", againYes), ("_buttonNo", againNo));

        MenuScreen leave = global::Menus.Screen(menu, "ExitMenu", MenuType.ExitConfirmation, false, "Leave the world?");
        Button leaveYes = global::Menus.Button(leave.transform, "ExitYes", "Yes, to the main menu");
        global::Menus.First(leave, global::Menus.Back(leave, "ExitNo"));
        Layout.Add<ControllerExitConfirmation>(leave.gameObject, ("_buttonYes", leaveYes));

        // the keys: the gameplay map is on while walking (the pause menu swaps it for the UI map)
        _input.FindActionMap("Gameplay").Enable();
        _input.FindActionMap("UI").Disable();
        GameObject keys = Layout.Object("Keys");
        Trigger(Layout.Object("Pause Key", keys.transform), new EventInputAction(_input, "Gameplay", "Pause"), Call(_ => init.TogglePauseMenu()));
        Trigger(Layout.Object("Resume Key", keys.transform), new EventInputAction(_input, "UI", "Pause"), Call(_ => init.TogglePauseMenu()));
        Trigger(Layout.Object("Sidekick Help", keys.transform), new EventInputAction(_input, "Gameplay", "Help"), new InstructionSidekickhelp());
        // at the start: the scene's Initializer (the camera's post-processing) points the compass at the player and prints the reports
        GameObject start = Layout.Object("Initializer", keys.transform);
        Initializer initializer = Layout.Add<Initializer>(start);
        Layout.Add<OnStart>(start, ("_actions", Trigger(start, null, Call(_ => initializer.InitializeCompass(hud.GetComponentInChildren<CompassPro>(true))),
            Call(_ => initializer.GraphicsReport()), Call(_ => initializer.RAMReport()), Call(_ => initializer.ProcessorReport()))));
        Layout.Set(_player.GetComponent<GameCreator.Runtime.Variables.LocalNameVariables>(), "m_Variables", new[] { Variable("speed", "4"), Variable("acceleration", "10") });
        InstructionCharacterPropertyMoveSpeedInstant run = new InstructionCharacterPropertyMoveSpeedInstant();
        Layout.Set(run, "m_BaselineSpeed", LocalDecimal("speed"));
        Layout.Set(run, "m_BaselineAcceleration", LocalDecimal("acceleration"));
        GetDecimalInputAction runInput = new GetDecimalInputAction();
        Layout.Set(runInput, "m_InputAsset", _input);
        Layout.Set(runInput, "m_ActionMap", "Gameplay");
        Layout.Set(runInput, "m_Action", "Run");
        Layout.Set(run, "m_InputDecimal", runInput);
        Trigger(Layout.Object("Run Key", keys.transform), new EventInputAction(_input, "Gameplay", "Run"), run);

        // around dialogues: static ones take the gameplay input away, the HUD hides, the camera goes back to its default shot
        Trigger(Layout.Object("Static Dialogue Start", keys.transform), new EventAnyStaticDialogueOnStart(), Call(_ => InputManager.Instance.OnStaticDialogueStarted()));
        Trigger(Layout.Object("Static Dialogue Finish", keys.transform), new EventAnyStaticDialogueOnFinish(), Call(_ => InputManager.Instance.OnStaticDialogueFinished()));
        Trigger(Layout.Object("Dialogue Start", keys.transform), new EventAnyDialogueOnStart(), new InstructionGameObjectSetActive().Initialize(hud, false));
        Trigger(Layout.Object("Dialogue Finish", keys.transform), new EventAnyDialogueOnFinish(),
            new InstructionGameObjectSetActive().Initialize(hud, true), new InstructionCameraShotRevertDefault());

        Layout.Activate(canvas.gameObject);
        Layout.Activate(keys);
    }

    // The settings screens of the pause menu (what the main menu's settings hold that applies in a world).
    static void Settings(Transform menu)
    {
        MenuScreen settings = global::Menus.Screen(menu, "SettingsMenu", MenuType.Settings, false, "Settings");
        Button graphics = global::Menus.Button(settings.transform, "GraphicsSettings", "Graphics");
        Button audio = global::Menus.Button(settings.transform, "AudioSettings", "Audio");
        Button language = global::Menus.Button(settings.transform, "LanguageSettings", "Language");
        Button reset = global::Menus.Button(settings.transform, "ResetSettings", "Reset settings");
        global::Menus.SettingToggle(settings.transform, "SidekickHelp", SettingsManager.SettingTypeToggle.SidekickHelp, SettingsManager.Level.Player);
        global::Menus.First(settings, graphics);
        global::Menus.Back(settings);
        Layout.Add<ControllerSettings>(settings.gameObject, ("_contentPanel", settings.gameObject), ("_buttonResetSettings", reset), ("_buttonGraphicsSettings", graphics),
            ("_buttonAudioSettings", audio), ("_buttonLanguageSettings", language),
            ("_installIDText", Layout.Text("InstallId", settings.transform)), ("_localIDText", Layout.Text("ProfileId", settings.transform)));

        MenuScreen graphicsScreen = global::Menus.Screen(menu, "GraphicsMenu", MenuType.GraphicsSettings, false, "Graphics");
        Toggle optimizer = global::Menus.SettingToggle(graphicsScreen.transform, "GraphicsOptimizer", SettingsManager.SettingTypeToggle.GraphicsOptimizer, SettingsManager.Level.Player);
        TMP_Dropdown quality = global::Menus.Setting<DropdownGraphicsQualityLevel>(graphicsScreen.transform, "Quality");
        Toggle post = global::Menus.SettingToggle(graphicsScreen.transform, "PostProcessing", SettingsManager.SettingTypeToggle.PostProcessing, SettingsManager.Level.Player);
        global::Menus.Back(graphicsScreen);
        Layout.Add<ControllerSettingsGraphics>(graphicsScreen.gameObject, ("_aiOptimizerToggle", optimizer), ("_thingsNotAvailableForWhenAIOptimizer", new Selectable[] { quality, post }));

        MenuScreen audioScreen = global::Menus.Screen(menu, "AudioMenu", MenuType.AudioSettings, false, "Audio");
        global::Menus.Volume(audioScreen.transform, "MusicVolume", SettingsManager.SettingTypePercentage.BackgroundMusicLevel);
        global::Menus.Volume(audioScreen.transform, "VoiceVolume", SettingsManager.SettingTypePercentage.CharacterVoiceLevel);
        global::Menus.Back(audioScreen);

        MenuScreen languageScreen = global::Menus.Screen(menu, "LanguageMenu", MenuType.Language, false, "Language");
        TMP_Dropdown playerLanguage = Layout.Dropdown("PlayerLanguage", languageScreen.transform);
        Layout.Add<DropdownControllerLanguage>(playerLanguage.gameObject, ("_level", SettingsManager.Level.Player));
        global::Menus.Back(languageScreen);

        MenuScreen resetScreen = global::Menus.Screen(menu, "ResetMenu", MenuType.ResetSettings, false, "Reset all settings?");
        Button yes = global::Menus.Button(resetScreen.transform, "ResetYes", "Yes, reset");
        global::Menus.First(resetScreen, global::Menus.Back(resetScreen, "ResetNo"));
        Layout.Add<ControllerSettingsReset>(resetScreen.gameObject, ("_buttonYes", yes));
    }

    static GameCreator.Runtime.Variables.NameVariable Variable(string name, string value)
    {
        GameCreator.Runtime.Variables.NameVariable variable = new GameCreator.Runtime.Variables.NameVariable();
        Layout.Set(variable, "m_Name", name);
        Layout.Set(variable, "m_Value", value);
        return variable;
    }

    static PropertyGetDecimal LocalDecimal(string name)
    {
        GameCreator.Runtime.Variables.GetDecimalLocalName local = new GameCreator.Runtime.Variables.GetDecimalLocalName();
        Layout.Set(local, "m_Variable", GetGameObjectPlayer.Create());
        Layout.Set(local, "m_Name", name);
        return new PropertyGetDecimal(local);
    }

    // Stands in for GameCreator's dialogue skin: shows who says the line that plays, in the selected language (the node's text).
    class Subtitles : MonoBehaviour
    {
        private TextMeshProUGUI _text;
        private Dialogue _dialogue;

        private void Awake()
        {
            _text = GetComponent<TextMeshProUGUI>();
        }

        private void OnEnable()
        {
            GameCreator.Runtime.Dialogue.Dialogue.EventStartLine += OnLine;
        }

        private void OnDisable()
        {
            GameCreator.Runtime.Dialogue.Dialogue.EventStartLine -= OnLine;
        }

        private void OnLine(Dialogue dialogue)
        {
            _dialogue = dialogue;
            Node node = dialogue.CurrentNode;
            _text.text = node == null ? "" : (node.Actor != null ? node.Actor.GetName() + ": " : "") + node;
        }

        private void Update()
        {
            if (_dialogue != null && !_dialogue.IsPlaying)
            {
                _dialogue = null;
                _text.text = "";
            }
        }
    }
}
