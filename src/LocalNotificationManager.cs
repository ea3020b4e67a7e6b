/*
 * Schedules three reminder notifications at 1, 3 and 7 days plus an offset toward noon, once per
 * app run. It does this only when the saved FirstPlay value is above 1, and each notification only
 * when the notification setting is 1.
 */
using System;
using UnityEngine;
using Assets.SimpleAndroidNotifications;

public class LocalNotificationManager : MonoBehaviour {

   
	DateTime now;
	TimeSpan diff;
	int timeOffset;
	/// <summary>
	/// Static so it survives scene reloads; once it is set, later Start calls schedule nothing.
	/// </summary>
	static bool isScheduled;

    void Start()
    {

        ScheduleLocalNotification();
		
    }

	void ScheduleLocalNotification()
	{
		if (!isScheduled)
		{
			// Cleared first so that pending notifications are replaced rather than added to.
			NotificationManager.CancelAll();
			if (PlayerPrefs.GetInt("FirstPlay") > 1)
			{
				// Same as the current local time, cut to whole seconds.
				now = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

				if (now.TimeOfDay.Hours <= 12)
				{
					// At 9:40, diff is 3 h, so the first notification fires 1 day 3 h later, at
					// 12:40 the next day; at 12:xx, diff is 0.
					diff = TimeSpan.FromHours(12 - now.TimeOfDay.Hours);
					if (PlayerPrefs.GetInt("notification") == 1)
					{
						NotificationManager.SendWithAppIcon(TimeSpan.FromDays(1) + diff, "Namaloom Afraad 2", "Challenge your friends!", Color.green, NotificationIcon.Heart);
					}
					if (PlayerPrefs.GetInt("notification") == 1)
					{
						NotificationManager.SendWithAppIcon(TimeSpan.FromDays(3) + diff, "Namaloom Afraad 2", "Do you have what it takes to reach the top?", Color.green, NotificationIcon.Heart);
					}
					if (PlayerPrefs.GetInt("notification") == 1)
					{
						NotificationManager.SendWithAppIcon(TimeSpan.FromDays(7) + diff, "Namaloom Afraad 2", "Reach the top and win prize!", Color.green, NotificationIcon.Heart);
					}
				}
				else if (now.TimeOfDay.Hours > 12)
				{
					// At 15:20, diff is 21 h, so the first notification fires 1 day 21 h later, at
					// 12:20 two days on.
					diff = TimeSpan.FromHours(36 - now.TimeOfDay.Hours);
					if (PlayerPrefs.GetInt("notification") == 1)
					{
						NotificationManager.SendWithAppIcon(TimeSpan.FromDays(1) + diff, "Namaloom Afraad 2", "Challenge your friends!", Color.green, NotificationIcon.Heart);
					}
					if (PlayerPrefs.GetInt("notification") == 1)
					{
						NotificationManager.SendWithAppIcon(TimeSpan.FromDays(3) + diff, "Namaloom Afraad 2", "Do you have what it takes to reach the top?", Color.green, NotificationIcon.Heart);
					}
					if (PlayerPrefs.GetInt("notification") == 1)
					{
						NotificationManager.SendWithAppIcon(TimeSpan.FromDays(7) + diff, "Namaloom Afraad 2", "Reach the top and win prize!", Color.green, NotificationIcon.Heart);
					}
				}
				isScheduled = true;
			}
		}
	}
}
