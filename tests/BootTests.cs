using System.IO;
using SydaNex.Managers;
using UnityEngine;
using UnityEngine.Localization.Settings;
using Xunit;

public class BootTests
{
    [Fact]
    public void J1_BootLoadsDescriptorAndGlobalSaveThenFollowsScenes()
    {
        string save = Play.ToMainMenu();

        Assert.True(GameManager.Instance.GameDescriptorAvailable);
        Assert.True(File.Exists(Path.Combine(save, "GLOBAL.draleto")));
        Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(LocalizationSettings.SelectedLocale);
    }
}
