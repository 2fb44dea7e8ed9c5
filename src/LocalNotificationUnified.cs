/*
 * Schedules and cancels the ad bonus local notification, keeping the scheduled notification's id
 * in PlayerPrefs so that a later call can cancel it.
 */
using System;

using UnityEngine;

public class LocalNotificationUnified {
    private static int sendLocalNotification(string title, string message, TimeSpan delay) {
        return UnityLocalNotifications.SendNotification(delay, title, message, new Color32(0xff, 0x44, 0x44, 0xff),
            true, true, true, "notify_icon_big", null, "default");
    }

    private static void cancelNotification(int id) {
        UnityLocalNotifications.CancelNotification(id);
    }
    public static void scheduledBonusNotification() {
        // Notifications count as on when nothing is stored. The previous notification is cancelled
        // first so only the latest one stays scheduled, and the delay comes from the ad reward
        // interval in game tuning.
        if (PlayerPrefs.GetInt(SettingsManager.NOTIFICATIONS, 1) == 1) {
            cancelAdBonusNotification();
            int notificationId = sendLocalNotification(
                GameDataManager.getMessage("localNotification", "watch_ad", "title"),
                GameDataManager.getMessage("localNotification", "watch_ad", "message"),
                (TimeSpan)GameDataManager.GetGameTuning().Get("ad_boost_reward_interval"));
            PlayerPrefs.SetInt("scheduledAdBonusLocalNotificationID", notificationId);
            PlayerPrefs.Save();
        }
    }

    public static void cancelAdBonusNotification() {
        // Reads 0 when no id has ever been stored.
        int notificationId = PlayerPrefs.GetInt("scheduledAdBonusLocalNotificationID", 0);
        cancelNotification(notificationId);
    }
}
