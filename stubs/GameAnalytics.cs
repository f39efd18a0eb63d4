// Stand-in for the GameAnalytics SDK (analytics service): each progression event is logged.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        /// <summary>Stands for the SDK's overloads: progression names, then an optional score.</summary>
        public static void NewProgressionEvent(GAProgressionStatus status, params object[] progression)
        {
            Debug.Log("Analytics " + status + " " + string.Join("/", progression));
        }
    }
}
