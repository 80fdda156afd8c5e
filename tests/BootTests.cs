using System.IO;
using System.Linq;
using SydaNex.Analytics;
using SydaNex.Audio;
using SydaNex.Managers;
using SydaNex.Settings;
using UnityEngine;
using UnityEngine.Localization.Settings;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsTheDescriptorTakesTheServersAnalyticsSettingsAndGivesEachSceneItsMusicAndLanguage()
    {
        Play.Server();
        Application.systemLanguage = SystemLanguage.Slovenian;
        try
        {
            Play.Boot();
            GameManager game = GameManager.Instance;
            AudioSource music = AudioManagerDRALETO.Instance.GetComponents<AudioSource>()[0];
            // The URL's port matches the 5080 the server program uses when GAME_SERVER_PORT is
            // unset.
            Assert.Equal("http://127.0.0.1:5080", game.GameDescriptor.BaseUrl);

            Play.Do("wait 4", "click AcceptFull", "wait 5");
            Assert.Contains(music.clip, game.GameDescriptor.AudioDescriptor.BGMMenu);
            Assert.Equal("sl", LocalizationSettings.SelectedLocale.Identifier.Code);
            // The descriptor's settings exclude nothing; the server's exclude OnQuestionStart.
            AnalyticsDRALETO.TrackEvent("OnQuestionStart", SettingsManager.Level.Global);
            AnalyticsDRALETO.TrackEvent("OnManualClick", SettingsManager.Level.Global);
            string session = game.SessionId;
            Play.Do("quit");
            // The server appends to one fixed file in the temp folder on every run, so lines are
            // matched by this session's id.
            string[] sent = File.ReadLines(GameServer.EventsPath).Where(l => l.Contains(session)).ToArray();
            Assert.Contains(sent, l => l.Contains("\"OnManualClick\""));
            Assert.DoesNotContain(sent, l => l.Contains("\"OnQuestionStart\""));
        }
        finally
        {
            // Application.systemLanguage is static, so it is restored for the tests that run after
            // this one.
            Application.systemLanguage = SystemLanguage.English;
        }
    }
}
