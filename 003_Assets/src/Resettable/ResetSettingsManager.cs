/*
 * Reloads language, audio and graphics from the player-level settings whenever a player settings
 * reset is announced, subscribing once when the singleton is created.
 */
using GameCreator.Runtime.Common;
using SydaNex.Audio;
using SydaNex.GraphicsManagement;
using SydaNex.Managers;
using SydaNex.Scene;
using SydaNex.Settings;
using UnityEngine;
using UnityEngine.Rendering;

public class ResetSettingsManager : Singleton<ResetSettingsManager>
{
    protected override void OnCreate()
    {
        SettingsManager.EventOnResetPlayerSettings += RestorePlayerSettings;
    }

    private void RestorePlayerSettings()
    {
        SceneLifecycleManager.LoadLanguage(SettingsManager.Level.Player);
        
        AudioManagerDRALETO.Instance.Reload();
        GraphicsService.Instance.Reload();
    }
}
