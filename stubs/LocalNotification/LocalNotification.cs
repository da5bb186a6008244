// Stand-in for the Android local-notification plug-in: there is no notification tray here, so it
// keeps the scheduled notifications in a list and prints the list on each change.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Schedules and cancels local notifications.
/// </summary>
public static class LocalNotification
{
	/// <summary>
	/// How exactly the system keeps the delivery time.
	/// </summary>
	public enum NotificationExecuteMode
	{
		ExactAndAllowWhileIdle
	}

	private class Scheduled
	{
		public int id;
		public long delay;
		public string title;
		public string message;
		public NotificationExecuteMode executeMode;
	}

	private static List<Scheduled> scheduled = new List<Scheduled>();

	/// <summary>
	/// Schedules notification id to show after delay seconds, replacing one with the same id.
	/// </summary>
	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
	{
		scheduled.RemoveAll(n => n.id == id);
		scheduled.Add(new Scheduled { id = id, delay = delay, title = title, message = message, executeMode = executeMode });
		Print();
	}

	/// <summary>
	/// Removes the scheduled notification id.
	/// </summary>
	public static void CancelNotification(int id)
	{
		if (scheduled.RemoveAll(n => n.id == id) > 0)
		{
			Print();
		}
	}

	private static void Print()
	{
		List<string> lines = new List<string>();
		foreach (Scheduled n in scheduled)
		{
			lines.Add("#" + n.id + " in " + n.delay + " s (" + n.executeMode + "): " + n.title + " - " + n.message);
		}
		Debug.Log("LocalNotification: " + (lines.Count == 0 ? "none scheduled" : string.Join("; ", lines)));
	}
}
