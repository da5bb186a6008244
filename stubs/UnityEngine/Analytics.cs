// Stand-in for Unity Analytics (UnityEngine.Analytics): events are printed, not sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	/// <summary>
	/// Game analytics: prints each event.
	/// </summary>
	public static class Analytics
	{
		/// <summary>
		/// Prints "Analytics: name {key=value, ...}".
		/// </summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}");
		}

		/// <summary>
		/// Prints "Analytics: transaction productId amount currency".
		/// </summary>
		public static void Transaction(string productId, decimal amount, string currency)
		{
			Debug.Log("Analytics: transaction " + productId + " " + amount + " " + currency);
		}
	}
}
