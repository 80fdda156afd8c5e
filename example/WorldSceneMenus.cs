// WorldScene (menus): the world's HUD (InitUI, barks, compass), the in-game pause menu with journal, settings, restart and exit screens,
// and the scene triggers that its start, keys and dialogues start (the Initializer; pause, help, run, input and camera around dialogues).
using System;
using CompassNavigatorPro;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Dialogue;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Initializer;
using SydaNex.Input;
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
        // The HUD canvas also hosts the pause menu's manager and the InitUI that switches between
        // them.
        Transform canvas = global::Menus.Canvas("HUD");
        GameObject hud = Layout.Object("HUD Panel", canvas);
        Layout.Text("Barks", canvas).gameObject.AddComponent<BarkDisplayer>();
        Layout.Text("Subtitles", canvas).gameObject.AddComponent<Subtitles>();
        // The compass is built under the prefab holder and handed to InitUI as a prefab, not
        // placed in the HUD.
        GameObject compass = Layout.Object("Compass", _prefabs);
        Layout.Add<CompassPro>(compass);
        Transform menu = global::Menus.Manager(canvas);
        // InitUI gets the HUD panel to hide during dialogues, plus both input maps, so it can swap
        // them when pausing.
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
        global::Menus.Settings(menu);

        // The two texts are the prompts of the restart and exit confirmations.
        global::Menus.Confirmations(menu, "Restart the level?", "Leave the world?");

        // the keys: the gameplay map is on while walking (the pause menu swaps it for the UI map)
        _input.FindActionMap("Gameplay").Enable();
        _input.FindActionMap("UI").Disable();
        GameObject keys = Layout.Object("Keys");
        // Pause sits in both maps. Pause Key listens on Gameplay and Resume Key on UI, so while
        // only one map is enabled, one press toggles the menu once.
        Trigger(Layout.Object("Pause Key", keys.transform), new EventInputAction(_input, "Gameplay", "Pause"), Call(_ => init.TogglePauseMenu()));
        Trigger(Layout.Object("Resume Key", keys.transform), new EventInputAction(_input, "UI", "Pause"), Call(_ => init.TogglePauseMenu()));
        // This is the trigger the help command reaches by pressing the Gameplay Help action.
        Trigger(Layout.Object("Sidekick Help", keys.transform), new EventInputAction(_input, "Gameplay", "Help"), new InstructionSidekickhelp());
        // at the start: the scene's Initializer (the camera's post-processing) points the compass at the player and prints the reports
        GameObject start = Layout.Object("Initializer", keys.transform);
        Initializer initializer = Layout.Add<Initializer>(start);
        // The start trigger has no event of its own and runs only through OnStart. The compass
        // lookup runs at that moment and includes inactive children of the HUD panel.
        Layout.Add<OnStart>(start, ("_actions", Trigger(start, null, Call(_ => initializer.InitializeCompass(hud.GetComponentInChildren<CompassPro>(true))),
            Call(_ => initializer.GraphicsReport()), Call(_ => initializer.RAMReport()), Call(_ => initializer.ProcessorReport()))));
        // Stored as text in the player's local variables: speed "4" and acceleration "10". The run
        // instruction reads these as its baselines.
        Layout.Set(_player.GetComponent<GameCreator.Runtime.Variables.LocalNameVariables>(), "m_Variables", new[] { Variable("speed", "4"), Variable("acceleration", "10") });
        // The Run key sets the player's move speed at once. The baselines come from the variables
        // above and the amount from the Run action's decimal value.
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
        // When a dialogue ends, the HUD comes back and the camera returns to its default shot.
        Trigger(Layout.Object("Dialogue Finish", keys.transform), new EventAnyDialogueOnFinish(),
            new InstructionGameObjectSetActive().Initialize(hud, true), new InstructionCameraShotRevertDefault());

        Layout.Activate(canvas.gameObject);
        Layout.Activate(keys);
    }

    static GameCreator.Runtime.Variables.NameVariable Variable(string name, string value)
    {
        GameCreator.Runtime.Variables.NameVariable variable = new GameCreator.Runtime.Variables.NameVariable();
        Layout.Set(variable, "m_Name", name);
        Layout.Set(variable, "m_Value", value);
        return variable;
    }

    /// <summary>
    /// Reads the named decimal from the player's local name variables each time it is evaluated.
    /// </summary>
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
        /// <summary>
        /// The text on the same object, set by Layout.Text.
        /// </summary>
        private TextMeshProUGUI _text;
        /// <summary>
        /// The dialogue whose line is on screen; Update watches it to clear the text.
        /// </summary>
        private Dialogue _dialogue;

        private void Awake()
        {
            _text = GetComponent<TextMeshProUGUI>();
        }

        private void OnEnable()
        {
            // The handler is attached only while enabled and detached in OnDisable, so a disabled
            // display gets no lines.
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
            // Shows "Name: line" when the node has an actor, only the line without one, and
            // nothing when there is no current node. For example, the Elder speaking gives "Elder:
            // " followed by the node's text.
            _text.text = node == null ? "" : (node.Actor != null ? node.Actor.GetName() + ": " : "") + node;
        }

        private void Update()
        {
            // Once the dialogue stops playing, the text is cleared and the dialogue forgotten, so
            // the next line starts fresh.
            if (_dialogue != null && !_dialogue.IsPlaying)
            {
                _dialogue = null;
                _text.text = "";
            }
        }
    }
}
