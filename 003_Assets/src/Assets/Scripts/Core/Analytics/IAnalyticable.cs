using System.Collections.Generic;

namespace SydaNex.Analytics
{
    /// <summary>
    /// Something that describes itself to the analytics
    /// </summary>
    public interface IAnalyticable
    {
        Dictionary<string, object> AnalyticsData();
    }
}
