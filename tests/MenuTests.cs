using System.IO;
using System.Linq;
using GameCreator.Runtime.Common;
using Newtonsoft.Json.Linq;
using SydaNex.Managers;
using SydaNex.Save;
using SydaNex.Settings;
using SydaNex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Sorted and comma-joined, so exactly one open screen compares equal to its bare name, as in
    /// "MainMenu".
    /// </summary>
    static string Open() => string.Join(",", Object.FindObjectsOfType<MenuScreen>().Select(s => s.name).OrderBy(n => n));

    static string Scene() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>
    /// Kept in ProfileManager's order, so assertions on it also check the order of the profiles.
    /// </summary>
    static string[] Names() => ProfileManager.Instance.PlayerDescriptors.Select(p => p.Name).ToArray();

    /// <summary>
    /// Gives the top-level property names of a save file's JSON, sorted so the assertion doesn't
    /// depend on the order they were written in.
    /// </summary>
    static string[] Keys(string save, string file) => JObject.Parse(File.ReadAllText(Path.Combine(save, file))).Properties().Select(p => p.Name).OrderBy(k => k).ToArray();

    // Quits (flushing analytics) and counts the events of this install that the server received, by name.
    static int[] Sent(params string[] names)
    {
        string install = GameManager.Instance.GlobalData.SettingsData.Id;
        Play.Do("quit");
        // The events file is shared by every run, so only lines carrying this install's id count;
        // with no file, every name counts zero.
        string[] lines = File.Exists(GameServer.EventsPath) ? File.ReadLines(GameServer.EventsPath).Where(l => l.Contains(install)).ToArray() : new string[0];
        // The name is matched with its quotes, so it must equal a whole JSON string; "OnPlayer"
        // would not match "OnPlayerCreate".
        return names.Select(n => lines.Count(l => l.Contains($"\"{n}\""))).ToArray();
    }

    // First run to the main menu, then a new start on that save: the splash goes to the profile scene.
    static string ToProfiles()
    {
        string save = Play.ToMainMenu();
        Play.Do("quit");
        // Booting again on the same save directory makes the game read the consent and profile
        // written by the first run.
        Play.Boot(save);
        Play.Do("wait 4");
        return save;
    }

    /// <summary>
    /// "Main" starts at the main menu; any other value starts at the profile scene. Commands come
    /// as one ';'-separated string so a test row can hold several. For example, "click Play;click
    /// StoryMode;click SelectLevelBack" gives three commands.
    /// </summary>
    static void Start(string scene, string commands)
    {
        if (scene == "Main")
        {
            Play.ToMainMenu();
        }
        else
        {
            ToProfiles();
        }
        Play.Do(commands.Split(';'));
    }

    [Theory]
    [InlineData("AcceptFull", true, false, "OnTOCAcceptFull")]
    [InlineData("AcceptLimited", false, true, "OnTOCAcceptLimited")]
    [InlineData("Quit", false, false, null)]
    public void TermsOfUseSaveConsentAndLeave(string button, bool full, bool limited, string analytics)
    {
        Play.Server();
        Play.Boot();
        Play.Do("wait 4", "click " + button, "wait 5");

        SettingsData saved = SaveManagerDRALETO.LoadGlobal<SettingsData>();
        Assert.Equal((full, limited), (saved.CompliantWithTOCFull, saved.CompliantWithTOCLimited));
        // Quit saves neither consent flag and quits the engine, so there is no scene or event to
        // check.
        if (analytics == null)
        {
            Assert.True(EngineHost.Quitting);
            return;
        }
        Assert.Equal("Main", Scene());
        // Each accept button sends its event exactly once for this install.
        Assert.Equal(new[] { 1 }, Sent(analytics));
    }

    [Fact]
    public void ProfilesDeleteLastGivesDefaultThenCreateAndRenameInOwnSlot()
    {
        Play.Server();
        ToProfiles();
        string firstId = GameManager.Instance.GlobalData.LastCeprkanPlayer.ID;

        // Deleting the only profile leaves a default one named Pip in slot 1 with a new ID, which
        // the next two lines check.
        Play.Do("click OpenProfiles", "click Pip", "click DeleteProfile", "click DeleteConfirm");
        Assert.Equal(new[] { "Pip" }, Names());
        Assert.NotEqual(firstId, SaveManagerDRALETO.LoadPlayerSlot<PlayerDescriptor>(1).ID);
        Assert.Equal(("ProfileMain", "Pip"), (Open(), Play.Find<TextMeshProUGUI>("PlayerName").text));

        // Ana goes into slot 2, since slot 1 is taken.
        Play.Do("click NewProfile", "type NewName Ana", "click CreateConfirm");
        Assert.Equal("Ana", SaveManagerDRALETO.LoadPlayerSlot<PlayerDescriptor>(2).Name);
        Assert.Equal(new[] { "Pip", "Ana" }, Names());
        Play.Do("click Ana", "click RenameProfile", "type RenameName Anja", "click RenameConfirm", "click ProfilesBack");
        Assert.Equal("Anja", SaveManagerDRALETO.LoadPlayerSlot<PlayerDescriptor>(2).Name);
        Assert.Equal("Anja", Play.Find<TextMeshProUGUI>("PlayerName").text);
        // The counts cover every event this install sent, including those from before this test's
        // first click.
        Assert.Equal(new[] { 1, 2 }, Sent("OnPlayerDelete", "OnPlayerCreate"));
    }

    [Fact]
    public void ALongProfileListScrollsToTheSelectedEntry()
    {
        ToProfiles();
        foreach (string name in new[] { "Ana", "Bo", "Cid", "Dan", "Eve" })
        {
            // Each name is created after loading the profile scene again.
            Play.Do("scene Assets/Scenes/Profile.unity", "click NewProfile", "type NewName " + name, "click CreateConfirm");
        }
        ScrollRect list = Play.Find<ScrollRect>("Profiles");
        // Before any hover the list sits at its top.
        Assert.Equal(1f, list.verticalNormalizedPosition);

        // six profiles and the back button, 100 high with 10 between and around, reach 420 below the 360 high view; Dan lies two entries below
        Play.Do("hover Dan", "wait 1");
        // Seven entries of 100, six gaps of 10 and 10 above and below make 780; 780 less the 360
        // view gives 420. Dan's 200 gives 1 - 200/420 ≈ 0.524, checked to three places.
        Assert.Equal(1f - 200f / 420f, list.verticalNormalizedPosition, 3);
        Play.Do("hover Pip", "wait 1");
        Assert.Equal(1f, list.verticalNormalizedPosition);
        // a new selection while the list scrolls waits for that scroll: Cid, one entry below, is in view after one whole step
        Play.Do("hover Eve", "hover Cid", "wait 1");
        // 1 - 100/420 ≈ 0.762; Eve's own scroll target is not what the list ends at.
        Assert.Equal(1f - 100f / 420f, list.verticalNormalizedPosition, 3);
    }

    [Fact]
    public void MainMenuOpensOneScreenAtATimeLinksAndQuit()
    {
        Play.Server();
        Play.ToMainMenu();
        Assert.Equal("v" + Application.version, Play.Find<TextMeshProUGUI>("Version").text);
        // Each step names a main-menu button and the one screen it should open.
        foreach (string step in new[] { "Play PlayMenu", "Levels SelectLevel", "LearningJournal LearningJournalMenu", "Settings SettingsMenu", "Questionnaires QuestionnairesMenu", "Credits CreditsMenu", "Exit ExitMenu" })
        {
            string[] button = step.Split(' ');
            Play.Do("click " + button[0]);
            Assert.Equal(button[1], Open());
            // Back buttons are named after their screen plus "Back", except the questionnaires
            // screen's, which is QuestionnairesBack.
            Play.Do("click " + (button[1] == "QuestionnairesMenu" ? "QuestionnairesBack" : button[1] + "Back"));
            Assert.Equal("MainMenu", Open());
        }
        Play.Do("click Manual");
        // Application.LastOpenedURL records the last address the game asked to open.
        Assert.Equal("https://lab.example/project/games/game/#manual", Application.LastOpenedURL);
        Play.Do("click Project");
        Assert.Equal("https://lab.example/project/", Application.LastOpenedURL);
        // QuitNo closes the first confirmation; the second QuitGame opens it again, and QuitYes is
        // never pressed.
        Play.Do("click Exit", "click QuitGame", "click QuitNo", "click QuitGame");
        Assert.Equal("QuitConfirm", Open());
        Assert.Equal(new[] { 1, 1 }, Sent("OnManualClick", "OnProjectClick"));
    }

    [Theory]
    [InlineData("ExitProfiles", "Profile")]
    [InlineData("ExitTOC", "TOC")]
    [InlineData("QuitGame;click QuitYes", null)]
    public void ExitMenuLeavesTheMainScene(string choice, string scene)
    {
        Play.ToMainMenu();
        // The third row becomes "click Exit;click QuitGame;click QuitYes;wait 5", so quitting
        // takes two clicks.
        Play.Do(("click Exit;click " + choice + ";wait 5").Split(';'));
        Assert.Equal(scene == null, EngineHost.Quitting);
        if (scene != null)
        {
            Assert.Equal(scene, Scene());
        }
    }

    [Theory]
    [InlineData("Main", "click Play;click StoryMode;click SelectLevelBack", "PlayMenu")]
    [InlineData("Profile", "click NewProfile;type NewName Ana;click CreateConfirm;click ProfilesBack", "ProfileMain")]
    public void BackGoesToTheScreenThatOpened(string scene, string commands, string back)
    {
        // In both rows the back button returns to the screen that opened this one, PlayMenu or
        // ProfileMain, not a fixed parent.
        Start(scene, commands);
        Assert.Equal(back, Open());
    }

    [Theory]
    [InlineData("click Levels", "The Green Valley", "The Blue Coast", "", "World1")]
    [InlineData("click Settings;click LanguageSettings;pick PlayerLanguage 1;click LanguageMenuBack;click SettingsMenuBack;click Play;click QuizMode", "Kviz o naravi", "Kviz o morju", "click QuizStart", "Quiz1")]
    public void PublishedWorldsAndQuizzesListedAndLoadedThroughLoading(string open, string listed, string unpublished, string start, string scene)
    {
        Start("Main", open);
        // An unpublished world or quiz has no element for Commands.Find, so it throws.
        Assert.Throws<Commands.CommandException>(() => Commands.Find(unpublished));
        Play.Do($"click \"{listed}\"", start);
        // Right after the click, the Loading scene is loaded, and the target scene becomes active
        // only after the wait.
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Loading").isLoaded);
        Play.Do("wait 5");
        Assert.Equal(scene, Scene());
    }

    [Fact]
    public void SettingsSavedForThePlayerAppliedAndReset()
    {
        Play.Server();
        Play.ToMainMenu();
        Play.Do("click Settings", "click AudioSettings", "pick MusicVolume 10", "pick VoiceVolume 0", "click AudioMenuBack",
            "click LanguageSettings", "pick PlayerLanguage 1", "click LanguageMenuBack",
            "click GraphicsSettings", "toggle GraphicsOptimizer off", "pick Quality 1", "click GraphicsMenuBack", "toggle SidekickHelp off");

        SettingsData player = SaveManagerDRALETO.LoadPlayerSlot<SettingsData>(1), global = SaveManagerDRALETO.LoadGlobal<SettingsData>();
        // Picks are expected to be stored as tenths: MusicVolume 10 saves 1 and 5 saves 0.5.
        Assert.Equal((1f, 0f, "sl", false, 1, false), (player.SoundBackgroundMusicLevel, player.SoundCharacterVoiceLevel, player.Language, player.GraphicsOptimizer, player.GraphicsQualityLevel, player.SidekickHelp));
        // Changes made in the player's settings leave the global settings at 0.3 and English.
        Assert.Equal((0.3f, "en"), (global.SoundBackgroundMusicLevel, global.Language));
        Assert.Equal(("sl", 1), (LocalizationSettings.SelectedLocale.Identifier.Code, QualitySettings.GetQualityLevel()));
        // The asserts expect the music volume to be the saved level times 0.2: level 1 gives 0.2
        // here, and 0.3 gives 0.06 after the reset.
        Assert.Equal((0.2f, 0f), (AudioManager.Instance.Volume.Music, AudioManager.Instance.Volume.Speech));

        Play.Do("click ResetSettings", "click ResetYes");
        Assert.Equal("SettingsMenu", Open());
        SettingsData reset = GameManager.Instance.GlobalData.LastCeprkanPlayer.SettingsData;
        Assert.Equal((0.3f, true, true), (reset.SoundBackgroundMusicLevel, reset.SidekickHelp, reset.GraphicsOptimizer));
        Assert.Equal("en", LocalizationSettings.SelectedLocale.Identifier.Code);
        Assert.Equal(0.06, AudioManager.Instance.Volume.Music, 3);
        // Each of the five events has to reach the server at least once.
        Assert.DoesNotContain(0, Sent("OnSettingsPercentageChange", "OnLanguageChange", "OnSettingsToggleChange", "OnGraphicsQualityLevelChange", "OnSettingsReset"));
    }

    [Theory]
    [InlineData("sl", "en", "en")]
    [InlineData("sl", null, "sl")]
    [InlineData(null, null, "en")]
    public void PlayerLanguageFallsBackToGlobalThenDefault(string global, string player, string expected)
    {
        Play.ToMainMenu();
        SettingsManager.SetLanguageCode(global, SettingsManager.Level.Global);
        SettingsManager.SetLanguageCode(player, SettingsManager.Level.Player);
        // The player's code wins when set; a null player code falls back to the global one; with
        // both null the result is "en".
        Assert.Equal(expected, SettingsManager.GetCurrentLanguageCode(SettingsManager.Level.Player));
    }

    [Fact]
    public void GlobalAndSlotDataPersistAcrossQuitAndNewStart()
    {
        string save = ToProfiles();
        Play.Do("click OpenProfiles", "click ProfilesBack", "click NewProfile", "type NewName Ana", "click CreateConfirm", "click ProfilesBack",
            "click Continue", "wait 5", "click Settings", "click AudioSettings", "pick MusicVolume 5");
        string install = GameManager.Instance.GlobalData.SettingsData.Id;
        string ana = GameManager.Instance.GlobalData.LastCeprkanPlayer.ID;
        Play.Do("quit");

        Play.Boot(save);
        Play.Do("wait 4");
        // With consent saved, the new start goes to the profile scene, as in ToProfiles.
        Assert.Equal("Profile", Scene());
        GlobalData global = GameManager.Instance.GlobalData;
        // Slot 2 is Ana's, the last player used; the install id and full consent come back
        // unchanged.
        Assert.Equal((2, install, true), (global.CurrentSaveSlot, global.SettingsData.Id, global.SettingsData.CompliantWithTOCFull));
        Assert.Equal((ana, "Ana", 0.5f), (global.LastCeprkanPlayer.ID, global.LastCeprkanPlayer.Name, global.LastCeprkanPlayer.SettingsData.SoundBackgroundMusicLevel));
        Assert.Equal(new[] { "Pip", "Ana" }, Names());
        Assert.Equal(new[] { "PLAYER_DESCRIPTOR", "SettingsData", "StatisticsData" }, Keys(save, "slots/SLOT_2.draleto"));
        Assert.Equal(new[] { "GlobalData", "SettingsData" }, Keys(save, "GLOBAL.draleto"));
    }

    [Theory]
    [InlineData(new int[0], 1)]
    [InlineData(new[] { 1, 2 }, 3)]
    [InlineData(new[] { 1, 3 }, 2)]
    public void FirstAvailableSlotFillsTheFirstGap(int[] used, int expected)
    {
        string save = Play.Boot();
        // Removing the slots folder lets each row start with only the slots it writes.
        Directory.Delete(Path.Combine(save, "slots"), true);
        foreach (int slot in used)
        {
            SaveManagerDRALETO.SavePlayerSlot(new StatisticsData("x"), slot);
        }
        // The first free number wins: none used gives 1, 1 and 2 give 3, 1 and 3 give 2.
        Assert.Equal(expected, SaveManagerDRALETO.GetFirstAvailableSlot());
    }

    [Fact]
    public void DeletedProfileSlotIsReusedFirst()
    {
        ToProfiles();
        Play.Do("click OpenProfiles", "click ProfilesBack", "click NewProfile", "type NewName Ana", "click CreateConfirm", "click ProfilesBack");
        Play.Do("click NewProfile", "type NewName Bob", "click CreateConfirm", "click Ana", "click DeleteProfile", "click DeleteConfirm");
        Assert.DoesNotContain("Ana", Names());
        Play.Do("click ProfilesBack", "click NewProfile", "type NewName Cid", "click CreateConfirm");
        // Ana's freed slot 2 is chosen for Cid even though Bob's slot 3 came later.
        Assert.Equal(2, ProfileManager.Instance.PlayerDescriptors.Single(p => p.Name == "Cid").SaveSlot);
    }

    [Theory]
    [InlineData("")]
    [InlineData("pip")]
    public void EmptyOrTakenProfileNameKeepsConfirmHidden(string name)
    {
        ToProfiles();
        Play.Do("click NewProfile", "type NewName " + name);
        // "pip" is expected to count as taken although the existing profile is "Pip", so the check
        // on names ignores case.
        Assert.Null(GameObject.Find("CreateConfirm"));
    }
}
