// Stand-in for the Android local notification plugin: keeps the scheduled notifications in a list instead of posting them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Notification
    {
        public int id;
        public string title;
        public string message;
        public DateTime fireTime;
    }

    public static readonly List<Notification> Scheduled = new List<Notification>();

    public static void RegisterForNotifications()
    {
    }

    public static void CancelAllLocalNotifications()
    {
        Scheduled.Clear();
    }

    // An id already scheduled is replaced, as Android replaces a notification with the same id.
    public static void SetNotificationAndroid(int id, string title, string message, string ticker, string icon, int delaySeconds, bool sound)
    {
        Scheduled.RemoveAll(n => n.id == id);
        Notification notification = new Notification { id = id, title = title, message = message, fireTime = DateTime.Now.AddSeconds(delaySeconds) };
        Scheduled.Add(notification);
        Debug.Log("LocalNotification " + id + " at " + notification.fireTime.ToString("yyyy-MM-dd HH:mm:ss") + " : " + title + " / " + message);
    }
}
