using System;
using SydaNex.Managers;
using UnityEngine;

namespace SydaNex.Analytics
{
    /// <summary>
    /// The build the events come from
    /// </summary>
    [Serializable]
    public class Version
    {
        public string appVersion;
        public string gameVersion;

        public static Version GetVersionInfo(Settings settings)
        {
            return new Version
            {
                appVersion = Application.version,
                gameVersion = GameManager.Instance.GameDescriptor?.GameVersion
            };
        }
    }
}
