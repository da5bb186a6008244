// Stand-in for Unity Analytics (UnityEngine.Analytics): events are printed, not sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	/// <summary>
	/// Result of sending an event.
	/// </summary>
	public enum AnalyticsResult
	{
		Ok = 0
	}

	/// <summary>
	/// Game analytics: prints each event.
	/// </summary>
	public static class Analytics
	{
		/// <summary>
		/// Prints "Analytics: name {key=value, ...}".
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(kv => kv.Key + "=" + kv.Value)) + "}");
			return AnalyticsResult.Ok;
		}

		/// <summary>
		/// Prints "Analytics: transaction productId amount currency".
		/// </summary>
		public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
		{
			Debug.Log("Analytics: transaction " + productId + " " + amount + " " + currency);
			return AnalyticsResult.Ok;
		}
	}
}
