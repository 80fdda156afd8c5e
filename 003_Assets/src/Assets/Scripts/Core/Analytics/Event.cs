using System;
using System.Collections.Generic;

namespace SydaNex.Analytics
{
    /// <summary>
    /// One tracked event as the server reads it
    /// </summary>
    [Serializable]
    public class Event
    {
        public string timestamp;
        public string sessionId;
        public string eventName;
        public EnvironmentInfo systemProps;
        public PlayerInfo playerInfo;
        public Dictionary<string, object> props;
    }
}
