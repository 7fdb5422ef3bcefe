// Stands in for the local-notification plug-in (Notification, NotificationManager): scheduled notifications are kept by id and logged.
using System.Collections.Generic;
using UnityEngine;

public class Notification
{
	public string Title;
	public string Text;
	public long[] Vibrate;
	public bool Sound;

	public Notification(string title, string text)
	{
		Title = title;
		Text = text;
	}

	public void SetVibrate(long[] pattern) { Vibrate = pattern; }
	public void EnableSound(bool enable) { Sound = enable; }
}

public static class NotificationManager
{
	public static readonly Dictionary<int, Notification> Scheduled = new Dictionary<int, Notification>();

	public static void ShowNotification(int id, Notification notification, long delay, int repeat)
	{
		Scheduled[id] = notification;
		Debug.Log("Notification " + id + " scheduled in " + delay + ": " + notification.Title + " / " + notification.Text);
	}

	public static void Cancel(int id)
	{
		if (Scheduled.Remove(id))
			Debug.Log("Notification " + id + " cancelled");
	}
}
