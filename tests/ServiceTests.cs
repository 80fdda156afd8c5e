/*
 * Exercises the game's services outside its scenes: analytics sent to the server replacement,
 * audio and narration, graphics and language settings, legacy player records, imported content and
 * small utilities. Analytics checks read back what the server appended to its events file, keeping
 * only events whose session id matches, so events written by earlier tests in the same file don't
 * count. Flushed forces a send and then runs frames so the posts can finish before the file is
 * read. Tests that set the GPU name put it back in a finally block, because every test shares one
 * world.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using GameCreator.Runtime.Common;
using SydaNex.Analytics;
using SydaNex.Audio;
using SydaNex.Dialogues;
using SydaNex.Managers;
using SydaNex.Networking;
using SydaNex.Quiz;
using SydaNex.Save;
using SydaNex.Settings;
using SydaNex.Util;
using TMPro;
using TordeLix.ScriptableObjects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class ServiceTests
{
    static readonly string[] ToQuiz = { "click Play", "click QuizMode", "click \"ListButton(Clone)\"", "click QuizStart", "wait 5" };

    static GameManager Game => GameManager.Instance;

    /// <summary>
    /// Every event the server records carries its name under "eventName".
    /// </summary>
    static string Name(JsonElement e) => e.GetProperty("eventName").GetString();

    /// <summary>
    /// Each line of the events file is one JSON record with the event under "event"; Clone detaches
    /// the element from its parsed document. Returns an empty array when nothing has been written
    /// yet.
    /// </summary>
    static JsonElement[] Sent(string session) => !File.Exists(GameServer.EventsPath) ? new JsonElement[0] : File.ReadLines(GameServer.EventsPath)
        .Select(l => JsonDocument.Parse(l).RootElement.GetProperty("event").Clone())
        .Where(e => e.GetProperty("sessionId").ValueKind == JsonValueKind.String && e.GetProperty("sessionId").GetString() == session).ToArray();

    /// <summary>
    /// Flush only starts the posts; three frames let them reach the server before the file is read
    /// for this session.
    /// </summary>
    static string[] Flushed()
    {
        AnalyticsDRALETO.Flush();
        EngineHost.RunFrames(3);
        return Sent(Game.SessionId).Select(Name).ToArray();
    }

    /// <summary>
    /// Every test event is tracked at the global settings level.
    /// </summary>
    static void Track(string name) => AnalyticsDRALETO.TrackEvent(name, SettingsManager.Level.Global);

    [Fact]
    public void EventsReachTheServerWithSessionEnvironmentAndPlayer()
    {
        Play.Server();
        // The ids are captured before quitting so they can be matched against what the quit event
        // carried.
        string save = Play.ToMainMenu();
        (string session, string install, string player) = (Game.SessionId, Game.GlobalData.SettingsData.Id, Game.GlobalData.LastCeprkanPlayer.ID);
        Play.Do("quit");

        JsonElement[] sent = Sent(session);
        Assert.Contains(sent, e => Name(e) == "OnTOCAcceptFull");
        // Exactly one quit event for this session; it must carry the install id, the game version
        // and the player id.
        JsonElement quit = Assert.Single(sent, e => Name(e) == "OnApplicationQuit");
        Assert.Equal(install, quit.GetProperty("systemProps").GetProperty("installId").GetString());
        Assert.Equal("1.0.0", quit.GetProperty("systemProps").GetProperty("gameVersion").GetString());
        Assert.Equal(player, quit.GetProperty("playerInfo").GetProperty("playerId").GetString());

        // Booting again on the same save gives a new session id, whose events must include the
        // new-session event.
        Play.Boot(save);
        session = Game.SessionId;
        Play.Do("quit");
        Assert.Contains(Sent(session), e => Name(e) == "OnNewSession");
    }

    [Fact]
    public void FeedbackListsThePlayersLanguageAndOpensTheUrlWithThePlayerId()
    {
        Play.Server();
        Play.ToMainMenu();
        // Picks the second language, then returns to the main menu and opens the questionnaires
        // list.
        Play.Do("click Settings", "click LanguageSettings", "pick PlayerLanguage 1", "click LanguageMenuBack", "click SettingsMenuBack", "click Questionnaires");

        // Once the language has changed, the button label in the first language no longer exists,
        // so the click fails.
        Assert.False(Commands.Run("click \"Player questionnaire\""));
        Play.Do("hover \"Report a bug / Prijavi napako\"", "click \"Vprašalnik za igralce\"");
        // The player id is escaped before being compared, because the opened URL must carry it as
        // an escaped query value.
        string id = Uri.EscapeDataString(Game.GlobalData.LastCeprkanPlayer.ID);
        Assert.Equal("https://feedback.example/forms/player-questionnaire-sl?player=" + id, Application.LastOpenedURL);
        Assert.Contains("OnFeedbackClick", Flushed());
    }

    [Fact]
    public void MusicFollowsSceneKindAndPlayerVolumesAndPauseFreezesAudio()
    {
        Play.ToMainMenu();
        AudioDescriptor audio = Game.GameDescriptor.AudioDescriptor;
        // The first audio source plays the music; the second, read below, plays narration.
        AudioSource music = AudioManagerDRALETO.Instance.GetComponents<AudioSource>()[0];
        Assert.Contains(music.clip, audio.BGMMenu);

        Play.Do("click Credits");
        Assert.Equal("MENU_CREDITS_TEXT", AudioManagerDRALETO.Instance.GetComponents<AudioSource>()[1].clip.name);
        Play.Do("click CreditsMenuBack", "click Settings", "click AudioSettings", "pick MusicVolume 5", "pick EffectsVolume 10", "click AudioMenuBack", "click SettingsMenuBack");
        // Music volume step 5 gives a volume of 0.1, within three decimal places.
        Assert.Equal(0.1f, music.volume, 3);
        Play.Do(ToQuiz);
        Assert.Contains(music.clip, audio.BGMQuiz);

        Play.Do("press Pause");
        // Pausing zeroes time, sound effects and speech together.
        Assert.Equal((0f, 0f, 0f), (Time.timeScale, AudioManager.Instance.Volume.SoundEffects, AudioManager.Instance.Volume.Speech));
        Play.Do("press Pause");
        // Resuming restores time and effects; effects go back to 0.8, not the 1.0 picked before.
        Assert.Equal((1f, 0.8f), (Time.timeScale, AudioManager.Instance.Volume.SoundEffects));
    }

    // A narration given a cooldown is not played again until the cooldown has passed.
    [Fact]
    public void NarrationIsNotReplayedDuringItsCooldown()
    {
        Play.ToMainMenu();
        AudioSource narration = AudioManagerDRALETO.Instance.GetComponents<AudioSource>()[1];
        // The first call starts a three-second cooldown; the third call falls inside it, so the
        // narration source keeps the second clip.
        AudioManagerDRALETO.Instance.PlayNarration("MENU_CREDITS_TEXT", 0, 3);
        AudioManagerDRALETO.Instance.PlayNarration("MENU_TOC_TEXT");
        AudioManagerDRALETO.Instance.PlayNarration("MENU_CREDITS_TEXT", 0, 3);
        Assert.Equal("MENU_TOC_TEXT", narration.clip.name);

        // Four seconds is past the three-second cooldown, so the same key plays again.
        Play.Do("wait 4");
        AudioManagerDRALETO.Instance.PlayNarration("MENU_CREDITS_TEXT", 0, 3);
        Assert.Equal("MENU_CREDITS_TEXT", narration.clip.name);
    }

    [Fact]
    public void OptimiserPicksQualityForTheGpuAndManualGraphicsSettingsApply()
    {
        // This name must count as a weak GPU, and the optimiser is expected to choose quality
        // level 0 at boot.
        SystemInfo.graphicsDeviceName = "Intel(R) UHD Graphics 620";
        try
        {
            Play.ToMainMenu();
            Assert.Equal(0, QualitySettings.GetQualityLevel());

            // The optimiser is switched off first so the manual picks stick.
            Play.Do("click Settings", "click GraphicsSettings", "toggle GraphicsOptimizer off", "pick Quality 3", "pick Resolution 2", "pick Tier 0");
            // Tier option 0 is expected to map to Tier1, and resolution option 2 to the screen's
            // third resolution.
            Assert.Equal((3, Screen.resolutions[2].width, GraphicsTier.Tier1), (QualitySettings.GetQualityLevel(), Screen.width, Graphics.activeTier));
            // Enters a level and reopens graphics settings from the pause menu, where the main
            // camera's post-processing layer should be off until toggled on.
            Play.Do("click GraphicsMenuBack", "click SettingsMenuBack", "click Levels", "click \"ListButton(Clone)\"", "wait 19", "press Pause", "click Settings", "click GraphicsSettings");
            PostProcessLayer layer = Play.Find<PostProcessLayer>("Main Camera");
            Assert.False(layer.enabled);
            Play.Do("toggle PostProcessing on");
            Assert.True(layer.enabled);
        }
        finally
        {
            // Puts the device name back so later tests in the shared world do not see a weak GPU.
            SystemInfo.graphicsDeviceName = "Stand-in GPU";
        }
    }

    [Theory]
    [InlineData("NVIDIA GeForce GT 1030", true)]
    [InlineData("NVIDIA GeForce GTX 1080", false)]
    public void WeakGpuDetectorMatchesTheListedNames(string gpu, bool weak)
    {
        SystemInfo.graphicsDeviceName = gpu;
        try
        {
            // The first row is on the weak list and the second is not; the check goes by device
            // name only.
            Assert.Equal(weak, WeakGPUDetector.IsWeakGPU());
        }
        finally
        {
            // Restored even when the assert fails, since the setting outlives the test.
            SystemInfo.graphicsDeviceName = "Stand-in GPU";
        }
    }

    // A terrain placed away from the world origin: its heights are read where it lies.
    [Fact]
    public void GroundHolderReadsTheHeightOfATerrainAwayFromTheOrigin()
    {
        Play.Boot();
        GameObject hill = new GameObject("Hill");
        // A new TerrainData is flat, so the height read at a point over the hill should be the
        // terrain's own y of 5.
        hill.transform.position = new Vector3(200, 5, 200);
        hill.AddComponent<TerrainCollider>().terrainData = new TerrainData();

        Assert.Equal(5f, GroundHolder.Instance.GetHeightFromCachedData(new Vector3(250, 0, 250)));
    }

    [Fact]
    public void CreditsShowTheVersionAndHoveringASettingSelectsIt()
    {
        Play.ToMainMenu();
        Play.Do("click Credits");
        Assert.Equal("v" + Application.version, Play.Find<TextMeshProUGUI>("CreditsVersion").text);

        Play.Do("click CreditsMenuBack", "click Settings", "click AudioSettings", "hover NarrationVolume");
        Assert.Equal("NarrationVolume", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void LegacyRecordsCreateAPlayerInTheFirstFreeSlotAndKeepTheLastOne()
    {
        string save = Play.Boot();
        // Existing players take slots 1 and 3, so the new one goes to the first free slot, 2.
        Assert.True(PlayerDBManagerCopy.CreatePlayer("Ana", new List<PlayerDescriptor> { new PlayerDescriptor("Bo", 1), new PlayerDescriptor("Cy", 3) }));

        // A fresh boot on the same save proves the new player and its key were stored, not just
        // held in memory.
        Play.Boot(save);
        PlayerDescriptor last = PlayerDBManagerCopy.GetLastCeprkanPlayer();
        Assert.Equal(("Ana", 2), (last.Name, last.SaveSlot));
        Assert.StartsWith("PLAYER_2_", PlayerDBManagerCopy.GetCommaSeparatedPlayerKeys());
    }

    [Theory]
    [InlineData("Ana", "", 1)]
    [InlineData("Ana", "1,2", 3)]
    [InlineData("", "", 0)]
    [InlineData("P1", "1", 0)]
    public void LegacyCreatePlayerTakesTheNextSlotAndRefusesEmptyOrTakenNames(string name, string slots, int slot)
    {
        Play.Boot();
        // Players are built as "P" plus their slot, so the "P1" row asks for a name that is
        // already taken.
        List<PlayerDescriptor> players = slots.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => new PlayerDescriptor("P" + s, int.Parse(s))).ToList();

        Assert.Equal(slot > 0, PlayerDBManagerCopy.CreatePlayer(name, players));
        // When creation is refused, no last player exists and the ?? turns that into slot 0.
        Assert.Equal(slot, PlayerDBManagerCopy.GetLastCeprkanPlayer()?.SaveSlot ?? 0);
    }

    [Fact]
    public void ImportedContentIsReadFromTheStringTable()
    {
        Play.Boot();
        FunFact fact = ScriptableObject.CreateInstance<FunFact>();
        // Title, text and topic are written into the string table and read back through
        // localisation.
        fact.Import(901, "Bees dance", "They show the way.", "Insects");
        QuizQuestionDescriptor question = ScriptableObject.CreateInstance<QuizQuestionDescriptor>();
        // Arguments include the question, four answers with the first one correct, the follow-up
        // and QuizType.FunFact, whose display string is expected to be "Fun fact".
        question.Initialize(902, "Who dances?", "Bees", "Ants", "Cats", "Fish", 5, "Insects", QuizType.FunFact, "Bees dance.", "ref");
        Callouts callouts = ScriptableObject.CreateInstance<Callouts>();
        callouts.Import(new Dictionary<Callouts.CalloutType, List<LocalizedString>> { [Callouts.CalloutType.FunFact] = new List<LocalizedString> { fact.TextLocalized } });

        Assert.Equal(("Bees dance", "They show the way.", "Insects"), (fact.Title, fact.Text, fact.Topic));
        Assert.Equal(("Who dances?", "Bees", "Bees dance.", "Fun fact"), (question.Question.question, question.Question.answers.Single(a => a.isCorrect).answer, question.Question.followup, question.TypeString));
        Assert.Equal("They show the way.", callouts.GetRandomCallout(Callouts.CalloutType.FunFact).GetLocalizedString());
        // No callouts were imported for this type, so the lookup returns null instead of throwing.
        Assert.Null(callouts.GetRandomCallout(Callouts.CalloutType.HeroHelp));
    }

    // Utils: a list is cleared of every child but the one kept.
    [Fact]
    public void RemoveAllChildrenExceptKeepsOnlyTheGivenChild()
    {
        Play.Boot();
        GameObject list = new GameObject("List");
        GameObject[] children = new[] { "Back", "First", "Second" }.Select(name => new GameObject(name)).ToArray();
        Array.ForEach(children, child => child.transform.SetParent(list.transform));

        list.RemoveAllChildrenExcept(children[0]);
        // Destroy only takes effect at the end of a frame, so one frame must run before destroyed
        // children compare equal to null.
        EngineHost.RunFrames(1);
        Assert.Equal(new[] { "Back" }, children.Where(child => child != null).Select(child => child.name));
    }

    // With no app key in the Game Descriptor tracking is off: the game plays on and nothing is sent.
    [Fact]
    public void AnalyticsWithoutAnAppKeyTrackAndFlushNothing()
    {
        Play.Server();
        // The game data is copied so the descriptor can be edited without touching the shared data
        // other tests boot on.
        string data = Directory.CreateTempSubdirectory("ggm-data-").FullName;
        foreach (string file in Directory.GetFiles(Play.Data, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(data, Path.GetRelativePath(Play.Data, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string descriptor = Path.Combine(data, "Addressables", "Game Descriptor.json");
        // Empties the app key in the copied Game Descriptor and leaves everything else as it was.
        File.WriteAllText(descriptor, Regex.Replace(File.ReadAllText(descriptor), "\"_apiKey\": \"[^\"]*\"", "\"_apiKey\": \"\""));
        Play.Boot(data: data);
        // The same steps ToMainMenu types, run here because ToMainMenu always boots on the shared
        // data.
        Play.Do("wait 4", "click AcceptFull", "wait 5");

        Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The game still reached the main scene, yet this session sent nothing.
        Assert.Empty(Flushed());
    }

    [Theory]
    [InlineData(false, false, "*", "", "OnApplicationStart", false)]
    [InlineData(false, true, "*", "", "OnManualClick", false)]
    [InlineData(true, false, "OnManualClick, OnProjectClick", "", "OnProjectClick", true)]
    [InlineData(true, false, "*", "OnProjectClick", "OnProjectClick", false)]
    [InlineData(true, false, "*", "*", "OnManualClick", false)]
    [InlineData(true, true, "*", "", "OnManualClick", true)]
    public void AnalyticsConsentAndListsDecideWhatIsSent(bool full, bool limited, string include, string exclude, string name, bool sent)
    {
        // Rows: with no consent nothing is sent; limited consent alone does not send this event;
        // full consent sends a name on the include list unless the exclude list names it or is
        // "*"; both consents with "*" send it.
        Play.Server();
        Play.Boot();
        Game.GlobalData.SettingsData.CompliantWithTOCFull = full;
        Game.GlobalData.SettingsData.CompliantWithTOCLimited = limited;
        // Replaces the include and exclude lists before tracking, so each row tests one
        // combination.
        AnalyticsDRALETO.Initialize(new NetworkServiceDRALETO.SettingsElement { include = include, exclude = exclude });

        Track(name);
        Assert.Equal(sent, Flushed().Contains(name));
    }

    [Fact]
    public void RemoteAnalyticsSettingsReplaceTheDefaultsAndKeepPendingEvents()
    {
        Play.Server();
        Play.Boot();
        Game.GlobalData.SettingsData.CompliantWithTOCFull = true;
        AnalyticsDRALETO.Initialize();
        Track("OnManualClick");
        Track("OnQuestionStart");
        // The server's remote settings replace the defaults; the event tracked before the refresh
        // survives, while OnQuestionStart, before and after, is expected not to be sent.
        Singleton<NetworkServiceDRALETO>.Instance.RefreshAnalyticsSettings();
        EngineHost.RunFrames(3);
        Track("OnQuestionStart");

        string[] sent = Flushed();
        Assert.Contains("OnManualClick", sent);
        Assert.DoesNotContain("OnQuestionStart", sent);
    }

    [Theory]
    [InlineData("http://127.0.0.1:5080", true, 0)]
    [InlineData("http://127.0.0.1:5080", false, 1)]
    [InlineData("http://127.0.0.1:1", true, 1)]
    public void DispatcherKeepsTheEventsWhenThePostFails(string url, bool rightKey, int kept)
    {
        Play.Server();
        Play.Boot();
        // Rows: right key on the live port succeeds; a wrong key, or port 1 where no server
        // listens, fails the post.
        Dispatcher dispatcher = new Dispatcher(rightKey ? Game.GameDescriptor.ApiKey : "wrong", url, GameServer.AnalyticsPath, null);
        dispatcher.Enqueue(new SydaNex.Analytics.Event { eventName = "OnManualClick", sessionId = "dispatcher-test" });

        dispatcher.Flush();
        // Flush empties the queue at once, before the post completes.
        Assert.Empty(dispatcher.PendingEvents());
        EngineHost.RunFrames(2);
        // After the post resolves, a failed send puts its one event back in the queue; a
        // successful send leaves the queue empty.
        Assert.Equal(kept, dispatcher.PendingEvents().Count);
    }

    [Theory]
    [InlineData("time", 3599, 0, "59 min")]
    [InlineData("time", 7300, 0, "2 h")]
    [InlineData("percent", 1, 3, "33% (1/3)")]
    [InlineData("percent", 0, 0, "0% (0/0)")]
    [InlineData("double", 2.6, 0, "3")]
    public void StatisticFormatsItsValue(string kind, double value, double other, string shown)
    {
        Play.Boot();
        // The value text is the statistic's second child, read after formatting below.
        Statistic statistic = Menus.Statistic(null, "Stat");
        if (kind == "time")
        {
            statistic.SetTime(value);
        }
        else if (kind == "percent")
        {
            statistic.SetPercentage(value, other);
        }
        else
        {
            statistic.SetDouble(value, (int)other);
        }
        Assert.Equal(shown, statistic.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text);
    }

    [Theory]
    [InlineData("Happy", EmotionType.Happy)]
    [InlineData("Giggly", EmotionType.Sad)]
    public void TryParseOrReturnMeFallsBackToTheGivenValue(string text, EmotionType expected)
    {
        // "Giggly" names no value of the enum, so the value the method is called on, Sad, is
        // returned.
        Assert.Equal(expected, EmotionType.Sad.TryParseOrReturnMe(text));
    }

    [Fact]
    public void PriorityQueueGivesLowestFirstInArrivalOrderAndRemovesByEquals()
    {
        PriorityQueue<string> queue = new PriorityQueue<string>();
        // Equal priorities keep their arrival order: a before b at priority 1, then c.
        queue.Enqueue("c", 2);
        queue.Enqueue("a", 1);
        queue.Enqueue("d", 2);
        queue.Enqueue("b", 1);

        // A separate string instance with the same content must still be removed, so removal
        // compares by equality, not by reference.
        Assert.True(queue.Remove(new string('d', 1)));
        Assert.False(queue.Remove("x"));
        Assert.Equal(new[] { "a", "b", "c" }, new[] { queue.Dequeue(), queue.Dequeue(), queue.Dequeue() });
        Assert.True(queue.IsEmpty());
    }
}
