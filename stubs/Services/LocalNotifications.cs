// Stand-in for the UnityLocalNotifications device plugin: keeps the scheduled notifications in memory and logs them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UnityLocalNotifications
{
	public class Notification
	{
		public int id;
	}

	// The notifications scheduled and not cancelled.
	public static List<Notification> notifications = new List<Notification>();
	static int lastId;

	public static int SendNotification(TimeSpan delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
	{
		var notification = new Notification { id = ++lastId };
		notifications.Add(notification);
		Debug.Log("Notification " + notification.id + " in " + delay + ": " + title);
		return notification.id;
	}

	public static void CancelNotification(int id)
	{
		notifications.RemoveAll(n => n.id == id);
		Debug.Log("Notification " + id + " cancelled");
	}
}
