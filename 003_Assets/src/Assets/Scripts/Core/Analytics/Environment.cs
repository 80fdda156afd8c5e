/*
 * Builds the system and player descriptions that are attached to analytics events.
 * GetEnvironmentInfo takes the versions from the passed Version and the install id from
 * GameManager's global settings data. It marks the build as debug when the game runs in the
 * editor. GetPlayerInfo returns a filled PlayerInfo only when the current save slot exists and a
 * last player is recorded.
 */
using System;
using System.Collections.Generic;
using SydaNex.Managers;
using SydaNex.Save;
using UnityEngine;

namespace SydaNex.Analytics
{
    /// <summary>
    /// The install and build every event is sent from
    /// </summary>
    [Serializable]
    public class EnvironmentInfo
    {
        public bool isDebug;
        public string installId;
        public string appVersion;
        public string gameVersion;
        public string platform;
        public string operatingSystem;
    }

    /// <summary>
    /// The player an event belongs to (empty for the global events)
    /// </summary>
    [Serializable]
    public class PlayerInfo
    {
        public string playerId;
        public Dictionary<string, object> settings;
    }

    public static class Environment
    {
        public static EnvironmentInfo GetEnvironmentInfo(Version version)
        {
            return new EnvironmentInfo
            {
                isDebug = Application.isEditor,
                installId = GameManager.Instance.GlobalData.SettingsData.Id,
                appVersion = version.appVersion,
                gameVersion = version.gameVersion,
                platform = Application.platform.ToString(),
                operatingSystem = SystemInfo.operatingSystem
            };
        }

        public static PlayerInfo GetPlayerInfo()
        {
            GlobalData data = GameManager.Instance.GlobalData;
            // The slot check comes first, so a recorded last player is ignored when the current
            // slot has no save.
            PlayerDescriptor player = SaveManagerDRALETO.SlotExists(data.CurrentSaveSlot) ? data.LastCeprkanPlayer : null;
            if (player == null)
            {
                // Returns an empty object rather than null, so the event still carries a
                // playerInfo whose id and settings are null.
                return new PlayerInfo();
            }

            return new PlayerInfo
            {
                playerId = player.ID,
                settings = player.SettingsData.AnalyticsData()
            };
        }
    }
}
