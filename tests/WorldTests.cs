/*
 * Plays the first level through typed commands and checks the story, quests, sidekick help,
 * dialogue, pause, input and saved progress it produces. World boots to the main menu, enters the
 * first level, waits and then types its own commands. Quest, Bottles and Story are
 * semicolon-joined command strings; each must run in that order, since the bottles only count once
 * the farmer's quest has started and the Elder closes the story after them. Some tests boot again
 * on a returned save to check that progress survives a new process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Dialogue;
using GameCreator.Runtime.Quests;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Funfact;
using SydaNex.Hints;
using SydaNex.Managers;
using SydaNex.POI;
using SydaNex.Props;
using SydaNex.Statistics;
using TMPro;
using TordeLix.Characters;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Help = TordeLix.Characters.CharacterSidekick.SidekickHelpType;
using Kind = SydaNex.Statistics.StatisticsStory.Type;
using Object = UnityEngine.Object;

public class WorldTests
{
    /// <summary>
    /// Talking to the farmer starts the meadow quest; eight seconds let its dialogue finish.
    /// </summary>
    const string Quest = "interact Farmer;wait 8";
    const string Bottles = "interact Bottle#0;interact Bottle#1;interact Bottle#2";
    const string Story = Quest + ";" + Bottles + ";interact Elder;wait 20";

    /// <summary>
    /// The default 19-second wait lets the level's opening play out; tests that want the opening
    /// dialogue itself pass a shorter wait.
    /// </summary>
    static string World(string then = "", string save = null, string wait = "wait 19")
    {
        save = Play.ToMainMenu(save);
        Play.Do("click Levels", "click \"ListButton(Clone)\"", wait);
        Play.Do(then.Split(';', StringSplitOptions.RemoveEmptyEntries));
        return save;
    }

    /// <summary>
    /// The first quest of the current world, which the farmer gives.
    /// </summary>
    static Quest Meadow => WorldManager.Current.WorldDescriptor.Quests[0];
    static Journal Journal => Play.Find<Journal>("Player");
    static StoryDirector Director => Play.Find<StoryDirector>("Story Director");
    static string Text(string name) => Play.Find<TextMeshProUGUI>(name).text;
    static string Shot => Play.Find<MainCamera>("Main Camera").Transition.CurrentShotCamera.name;
    /// <summary>
    /// Counters of the story statistics component, read as doubles.
    /// </summary>
    static double Count(Kind kind) => Play.Find<StatisticsStory>("Statistics Story").GetRuntimeAttributeData(kind).Value;
    /// <summary>
    /// Tells whether an input action map of the game's input asset is on; pause and static dialogue
    /// switch these maps.
    /// </summary>
    static bool Enabled(string map) => Resources.Load<InputActionAsset>(SydaNex.Input.InputManager.INPUT_PATH).FindActionMap(map).enabled;
    /// <summary>
    /// Saved story progress of the last player, as a share of all worlds.
    /// </summary>
    static float Progress => GameManager.Instance.GlobalData.LastCeprkanPlayer.StatisticsData.StoryProgress;

    /// <summary>
    /// Only journal entry buttons are kept, so back buttons and other controls on the screen are
    /// ignored.
    /// </summary>
    static string[] Entries(string screen) => Play.Find<Transform>(screen).GetComponentsInChildren<Button>()
        .Where(b => b.name == "JournalEntry(Clone)").Select(b => b.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();

    [Fact]
    public void StoryRunsToTheEndOpensWarpZonesAndSavesWorldProgress()
    {
        // Story: quest, three bottles, then the Elder, with twenty seconds for the finale to play
        // out.
        string save = World(Story);

        Assert.True(Director.Completed);
        Assert.All(Director.ClusterManagers, c => Assert.True(c.Completed));
        Assert.True(Journal.IsQuestCompleted(Meadow));
        Assert.NotNull(GameObject.Find("Warp Gate"));
        // The warp gate opens and names the second zone, and the Warp 1 object is gone.
        Assert.Equal("The Blue Coast", Text("Warp Zone 2 Name"));
        Assert.Null(GameObject.Find("Warp 1"));
        // Booting again on the same save reads progress back from disk rather than from the
        // running game.
        Play.Boot(save);
        // quest 10 + two tasks 5 each + three bottles, of 35 points, in one of two worlds
        Assert.Equal(23f / 35 / 2, Progress, 4);
    }

    [Fact]
    public void JournalScreensShowCountsGreenSecretsAndCompletedTasks()
    {
        World(Quest + ";" + Bottles + ";interact \"Old Well\";wait 1;interact Crate;interact Birdhouse;interact Elder;wait 20;press Pause;click Journal;click JournalStatistics");

        // Found one green secret of two, so fun facts show 50%; every other count is complete.
        Assert.Equal(new[] { "100% (1/1)", "100% (2/2)", "50% (1/2)", "100% (3/3)", "100% (1/1)", "100% (1/1)" },
            new[] { "QuestsValue", "TasksValue", "FunFactsValue", "CollectedValue", "SmashedValue", "CraftedValue" }.Select(Text));
        Play.Do("click JournalStatisticsMenuBack", "click JournalGreenSecrets");
        Assert.Equal(new[] { "The old well" }, Entries("GreenSecretsMenu"));
        Play.Do("click GreenSecretsBack", "click JournalCompletedQuests", "click \"JournalEntry(Clone)\"");
        Assert.Equal("Clean the meadow", Text("CompletedTasksQuest"));
        Assert.Equal(new[] { "Collect the bottles", "Report to the Elder" }, Entries("CompletedTasksMenu"));
    }

    [Fact]
    public void SidekickTellsTipsThenRevealsBottlesThenPicksOneUp()
    {
        World(Quest);
        List<Help> helps = new List<Help>();
        // Records only the help type; the id and point of interest are ignored.
        Action<Help, long?, string> record = (type, id, poi) => helps.Add(type);
        CharacterSidekick.EventSidekickHelp += record;
        try
        {
            // The first two helps tell tips and the second says the bottle bark; the third reveals
            // the bottles; the fourth picks one up, which is why the first task counts 1.
            Play.Do("help", "wait 3", "help");
            Assert.Equal("Buddy: Bottles glint in the grass. Pick them up!", Text("Barks"));
            Play.Do("wait 1", "help");
            Assert.All(Object.FindObjectsOfType<Prop>(), p => Assert.True(p.GetComponent<POIManager>().PoiEnabled));
            Play.Do("help", "wait 10");
            Assert.Equal(1, Journal.GetTaskValue(Meadow, 1));
            // Expected order of help types over the four help commands.
            Assert.Equal(new[] { Help.Description, Help.Description, Help.TaskRevealPOI, Help.PropTaskPractical }, helps);
        }
        finally
        {
            CharacterSidekick.EventSidekickHelp -= record;
        }
    }

    // A missing entry of the sidekick list is passed over; the sidekick after it helps.
    [Fact]
    public void SidekickHelpsPastAnEmptyEntryOfTheSidekickList()
    {
        World(Quest);
        // Imports a list whose first entry is null, so the help must skip it and come from Buddy.
        SydaNex.Runtime.Common.ShortcutSidekicks.Instance.Import(new[] { null, Play.Find<CharacterSidekick>("Buddy") });
        List<Help> helps = new List<Help>();
        Action<Help, long?, string> record = (type, id, poi) => helps.Add(type);
        CharacterSidekick.EventSidekickHelp += record;
        Play.Do("help");
        CharacterSidekick.EventSidekickHelp -= record;

        Assert.Equal(new[] { Help.Description }, helps);
    }

    // The sidekick says its callout once when a task of its quest completes; a character's barks keep the wait between them.
    [Fact]
    public void SidekickCallsOutOnceOnATaskAndBarksKeepTheirWait()
    {
        World(Quest);
        List<(string text, float time)> barks = new List<(string, float)>();
        Action<string, float> record = (text, length) => barks.Add((text, Time.time));
        SydaNex.Behavior.Emotion.EventOnBark += record;
        try
        {
            Play.Do(Bottles.Split(';'));
            // Exactly one callout when the bottle task completes, however many bottles were picked
            // up.
            Assert.Single(barks, b => b.text == "Buddy: Well done!");
            barks.Clear();
            Play.Find<SydaNex.Behavior.Emotion>("Elder").Talk(new[] { "CALLOUT_DONE", "CALLOUT_HELP", "CALLOUT_STORY" }
                .Select(key => new UnityEngine.Localization.LocalizedString("Game", key)).ToArray(), 2f);
            Play.Do("wait 10");
        }
        finally
        {
            SydaNex.Behavior.Emotion.EventOnBark -= record;
        }
        // each voice clip plays out (1.1 s, then 2.3 s), then the 2 s wait
        float[] times = barks.Where(b => b.text.StartsWith("Elder: ")).Select(b => b.time).ToArray();
        Assert.Equal(3, times.Length);
        // 1.1 s clip plus the 2 s wait gives about 3.1 s between the first two barks; 2.3 s plus 2
        // gives about 4.3 s next.
        Assert.InRange(times[1] - times[0], 3.1f, 3.3f);
        Assert.InRange(times[2] - times[1], 4.3f, 4.5f);
    }

    [Fact]
    public void WithoutQuestSidekickRevealsThenStartsTheUpcomingEssentialDialogue()
    {
        World("help");
        // Captured after the first help, because the second help starts the dialogue.
        bool revealed = Play.Find<POIManager>("Meadow Dialogue").PoiEnabled;
        Play.Do("help");

        Assert.Same(Play.Find<Dialogue>("Meadow Dialogue"), Dialogue.Current);
        Assert.True(revealed);
    }

    [Fact]
    public void SidekickGivesNoHelpWhenThePlayerTurnedItOff()
    {
        // Help turned off in the settings; the help command then leaves the dialogue's point of
        // interest hidden.
        World("press Pause;click Settings;toggle SidekickHelp off;click SettingsMenuBack;click Continue;help");

        Assert.False(Play.Find<POIManager>("Meadow Dialogue").PoiEnabled);
    }

    [Fact]
    public void AfterTheStorySidekickRevealsGreenSecretsThenFindsOne()
    {
        World(Story + ";help");

        // After the story, the first help is expected to reveal every green secret, and the next
        // help to find one.
        Assert.All(Object.FindObjectsOfType<FunFactProp>(), f => Assert.True(f.GetComponent<POIManager>().PoiEnabled));
        Play.Do("help", "wait 10");
        Assert.Equal(1, Count(Kind.FunFacts));
    }

    [Fact]
    public void TaskSceneSpawnsConfiguredBottlesThatCountTheTaskUp()
    {
        World();
        // The bottle spawner exists only while the quest's task scene runs.
        Assert.Null(GameObject.Find("Task Scene Bottles"));
        Play.Do(Quest.Split(';'));

        Prop[] bottles = Object.FindObjectsOfType<Prop>();
        Assert.Equal(3, bottles.Length);
        // Each spawned bottle's max-health stat matches the health configured on its prop task.
        Assert.All(bottles, b => Assert.Equal(b.PropTask.Health, b.GetComponent<GameCreator.Runtime.Stats.Traits>().RuntimeStats.Get("max_health").Base));
        Assert.All(bottles, b => Assert.Same(Meadow, b.Quest));
        Play.Do(Bottles.Split(';'));
        Assert.True(Journal.IsTaskCompleted(Meadow, 1));
        // The spawner is gone again once the task completes.
        Assert.Null(GameObject.Find("Task Scene Bottles"));
        Assert.Equal(3, Count(Kind.Collected));
    }

    [Fact]
    public void DialogueLinesShowTextTalkingAndShotsThenRevert()
    {
        // Six seconds lands inside the opening dialogue's first line.
        World(wait: "wait 6");
        Character elder = Play.Find<Character>("Elder");

        Assert.Equal("Elder: Welcome to the Green Valley, traveller!", Text("Subtitles"));
        // State layers 3 and 2 hold the talking and emotion animation states while the Elder
        // speaks.
        Assert.Equal("Talking", elder.States.GetState(3).name);
        Assert.Equal("Happy", elder.States.GetState(2).name);
        Assert.Equal("DIALOGUE_201_1", elder.GetComponent<AudioSource>().clip.name);
        Assert.Equal("Elder Shot", Shot);
        Play.Do("wait 2");
        Assert.StartsWith("You: ", Text("Subtitles"));
        Assert.Equal("Player Shot", Shot);
        // Eleven more seconds reach the end of the dialogue, when the camera returns to its
        // default shot.
        Play.Do("wait 11");
        Assert.Equal("Shot Default", Shot);
    }

    [Fact]
    public void PauseFreezesTimeAndSwapsInputMapsUntilContinue()
    {
        World("press Pause");

        Assert.NotNull(GameObject.Find("PauseMenu"));
        Assert.Equal((0f, 0f), (Time.timeScale, AudioManager.Instance.Volume.Speech));
        // Pausing switches from the gameplay action map to the UI map; continuing switches back.
        Assert.Equal((false, true), (Enabled("Gameplay"), Enabled("UI")));
        Play.Do("click Continue");
        Assert.Null(GameObject.Find("PauseMenu"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal((true, false), (Enabled("Gameplay"), Enabled("UI")));
    }

    [Theory]
    [InlineData("Exit", "ExitYes", "Main")]
    [InlineData("Restart", "RestartYes", "World1")]
    public void ConfirmationsLoadTheirScene(string button, string yes, string scene)
    {
        World("press Pause;click " + button);
        StoryDirector before = Director;
        Play.Do("click " + yes, "wait 8");

        Assert.Equal(scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // A new StoryDirector shows the scene was really reloaded, not just unpaused.
        Assert.NotSame(before, Object.FindObjectOfType<StoryDirector>());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HintAtTheSignpostAndNoGameplayInputDuringStaticDialogue()
    {
        World(wait: "wait 6");
        // During the static opening dialogue the gameplay map is off, so the help command fails.
        Assert.False(Enabled("Gameplay"));
        Assert.False(Commands.Run("help"));
        List<string> log = new List<string>();
        Application.LogCallback logged = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += logged;
        // Thirteen seconds end the opening dialogue; the signpost publishes an interact hint, and
        // talking to the Elder withdraws it.
        Play.Do("wait 13", "interact Signpost");

        Assert.True(Enabled("Gameplay"));
        Assert.Contains(log, l => l.EndsWith("Hint published: INTERACT"));
        Play.Do("interact Elder");
        Application.logMessageReceived -= logged;
        Assert.Contains(log, l => l.EndsWith("Hint unpublished: INTERACT"));
    }

    [Fact]
    public void DeviceSwitcherReportsTheDeviceInUse()
    {
        World();
        List<string> changes = new List<string>();
        InputDeviceSwitcher.Instance.EventInputDeviceChange += (from, to) => changes.Add($"{from}>{to}");
        // Repeated presses on the same device report no change; only switches are recorded.
        Play.Do("press Jump", "press Jump gamepad", "press Jump gamepad", "press Jump");
        Assert.Equal(new[] { "KeyboardMouse>Gamepad", "Gamepad>KeyboardMouse" }, changes);

        // the mouse alone: moved onto a button of the pause menu, then clicking one
        changes.Clear();
        // The mouse hover alone switches back to keyboard and mouse, and so does the click after
        // gamepad presses.
        Play.Do("press Pause gamepad", "hover Settings", "press Pause gamepad", "press Pause gamepad", "click Continue");
        Assert.Equal(new[] { "KeyboardMouse>Gamepad", "Gamepad>KeyboardMouse", "KeyboardMouse>Gamepad", "Gamepad>KeyboardMouse" }, changes);
    }

    [Fact]
    public void RunKeyRaisesTheMoveSpeedByHalf()
    {
        World("press Run");

        // Six is half again the walking speed of four.
        Assert.Equal(6f, Play.Find<Character>("Player").Motion.LinearSpeed);
    }

    [Fact]
    public void CompassSetsUpTheWorldCameraForUrp()
    {
        World();

        Assert.NotNull(Play.Find<Camera>("Main Camera").GetComponent<UnityEngine.Rendering.Universal.UniversalAdditionalCameraData>());
    }

    [Fact]
    public void MemoriesRestoreCompletionAndRandomChildOnANewBoot()
    {
        string save = Play.ToMainMenu();
        Play.Do("click Levels");
        // The seed is set just before the level loads, so the flower bed choice is reproducible.
        UnityEngine.Random.InitState(1);
        Play.Do("click \"ListButton(Clone)\"", "wait 19", "interact \"Old Well\"", "wait 1");
        int bed = Play.Find<RandomChildActivator>("Flower Bed").Index;
        Play.Do("quit");
        Play.Boot(save);
        // Continue loads the saved player rather than making a new one.
        Play.Do("wait 4", "click Continue", "wait 5", "click Levels");
        // with this seed a fresh choice would take the other flower bed
        UnityEngine.Random.InitState(2);
        Play.Do("click \"ListButton(Clone)\"", "wait 19");

        // The meadow cluster stays completed and current, no dialogue replays, the well stays
        // found, and the saved flower bed is used instead of a fresh random pick.
        Assert.True(Director.ClusterManagers[0].Completed);
        Assert.Equal("Cluster Meadow", Director.CurrentStoryCluster.name);
        Assert.Null(Dialogue.Current);
        Assert.True(Play.Find<FunFactProp>("Old Well").Completed);
        Assert.Equal(bed, Play.Find<RandomChildActivator>("Flower Bed").Index);
        Assert.True(Play.Find<Transform>("Flower Bed").GetChild(bed).gameObject.activeSelf);
    }

    // The navmesh move stops at its stop distance; the navmesh driver drives the whole move, waited for or not.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NavMeshMoveStopsAtItsStopDistanceOnTheNavMeshDriver(bool waitToArrive)
    {
        World();
        Character player = Play.Find<Character>("Player");
        GameObject target = new GameObject("Target");
        target.transform.position = player.transform.position + new Vector3(8, 0, 0);
        InstructionCharacterNavigationMoveToNavMesh.NavigationOptions options = new InstructionCharacterNavigationMoveToNavMesh.NavigationOptions();
        // Layout.Set writes the serialized field by its name; the option decides whether the
        // instruction waits for arrival.
        Layout.Set(options, "m_WaitToArrive", waitToArrive);
        InstructionCharacterNavigationMoveToNavMesh walk = new InstructionCharacterNavigationMoveToNavMesh();
        Layout.Set(walk, "m_StopDistance", new PropertyGetDecimal(2));
        Layout.Set(walk, "m_Options", options);

        // The run is not awaited; frames are stepped by hand instead.
        _ = new InstructionList(walk).Run(new Args(target));
        EngineHost.RunFrames(2);
        // While moving, the navmesh driver replaces the character controller driver, and the
        // controller driver is back after arrival.
        Assert.IsType<UnitDriverNavmesh>(player.Kernel.Driver);
        EngineHost.RunFrames(120);
        // Within two decimal places of the two-metre stop distance, starting from eight metres
        // away.
        Assert.Equal(2f, Vector3.Distance(player.transform.position, target.transform.position), 2);
        Assert.IsType<UnitDriverController>(player.Kernel.Driver);
    }

    // On Start Any Dialogue runs each time a dialogue starts, the same one played again too.
    [Fact]
    public void DialogueStartEventRunsAgainWhenTheSameDialogueReplays()
    {
        World(Quest);
        int started = 0;
        GameObject watcher = Layout.Object("Dialogue Watcher");
        // The trigger runs its instruction each time any dialogue starts, counting the starts.
        Layout.Add<Trigger>(watcher, ("m_TriggerEvent", new EventAnyDialogueOnStart()), ("m_Instructions", new InstructionList(SceneParts.Call(_ => started++))));
        Layout.Activate(watcher);
        // The same villager dialogue played twice must count two starts.
        Play.Do("interact Villager", "wait 6", "interact Villager", "wait 6");

        Assert.Equal(2, started);
    }

    [Fact]
    public void StoryDirector_RunsOnlyTheFirstUncompletedCluster()
    {
        World(Quest);

        // After the quest only the first cluster is complete, and the second is the only active
        // one.
        Assert.Equal(new[] { true, false, false }, Director.ClusterManagers.Select(c => c.Completed));
        Assert.Equal(new[] { false, true, false }, Director.ClusterManagers.Select(c => c.gameObject.activeSelf));
        Assert.Equal("Cluster Meadow", Director.CurrentStoryCluster.name);
    }

    [Fact]
    public void ClusterManager_CompletesAfterItsLastEssentialDialogueThenTheNextAutostarts()
    {
        World(Quest + ";" + Bottles);
        ClusterManager meadow = Play.Find<ClusterManager>("Cluster Meadow");

        // The bottles alone neither complete the cluster nor its dialogue; the report to the Elder
        // does.
        Assert.False(meadow.Completed);
        Assert.False(Play.Find<DialogueManager>("Meadow Dialogue").Completed);
        Play.Do("interact Elder", "wait 8");
        Assert.True(meadow.Completed);
        // The next cluster's finale dialogue starts on its own.
        Assert.Equal("Finale Dialogue", Dialogue.Current.name);
    }

    [Theory]
    [InlineData("", "Report Dialogue", false)]
    [InlineData("interact Farmer;wait 2", "Villager Chat", false)]
    [InlineData(Quest, "Villager Chat", true)]
    [InlineData(Quest, "Meadow Dialogue", false)]
    [InlineData(Quest + ";" + Bottles, "Report Dialogue", true)]
    public void DialogueManager_Interactability(string play, string dialogue, bool interactable)
    {
        World(play);

        Assert.Equal(interactable, Play.Find<Hotspot>(dialogue).enabled);
    }

    [Theory]
    [InlineData("interact \"Old Well\";wait 1", 5, 5f / 70)]
    [InlineData(Quest + ";interact \"Old Well\";wait 1", 5, 0f)]
    public void StatisticsStory_CountsIntoWorldProgress(string play, double points, float saved)
    {
        World(play);

        Assert.Equal(points, Count(Kind.Overall));
        Assert.Equal(saved, Progress, 4);
    }
}
