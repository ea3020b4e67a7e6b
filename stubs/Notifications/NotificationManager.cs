// Stand-in for the SimpleAndroidNotifications plug-in: the device's list of scheduled local notifications, printed as they are scheduled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Heart }

    public static class NotificationManager
    {
        // host: tests read what is scheduled (NotificationParams lives in the game's own assembly)
        public static readonly List<(int Id, TimeSpan Delay, string Title, string Message, Color Color, NotificationIcon Icon)> Scheduled = new List<(int, TimeSpan, string, string, Color, NotificationIcon)>();
        static int lastId;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            Scheduled.Add((++lastId, delay, title, message, smallIconColor, smallIcon));
            Console.WriteLine("Notification " + lastId + " in " + delay + ": " + title + " - " + message);
            return lastId;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }
    }
}
