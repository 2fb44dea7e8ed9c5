// Stand-in for the UnityLocalNotifications device plugin: keeps the scheduled notifications in memory and logs them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UnityLocalNotifications
{
	// The ids of the notifications scheduled and not cancelled.
	public static List<int> notifications = new List<int>();
	static int lastId;

	public static int SendNotification(TimeSpan delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
	{
		notifications.Add(++lastId);
		Debug.Log("Notification " + lastId + " in " + delay + ": " + title);
		return lastId;
	}

	public static void CancelNotification(int id)
	{
		notifications.Remove(id);
		Debug.Log("Notification " + id + " cancelled");
	}
}
