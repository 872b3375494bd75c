// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): each event is printed with its data on one line.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Only logs and returns nothing; Unity's CustomEvent sends the event and returns an
        /// AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? string.Empty : string.Join(", ", eventData.Select(e => e.Key + "=" + e.Value));
            Debug.Log("Analytics: " + customEventName + " {" + data + "}");
        }

        public static void Transaction(string productId, decimal amount, string currency)
        {
            Debug.Log("Analytics: transaction " + productId + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency);
        }
    }
}
