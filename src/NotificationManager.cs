/*
 * Schedules local notifications from the notification config. RefreshNotification clears every
 * scheduled notification, then schedules one per config entry whose expiry is still in the future.
 * The other methods send fixed test notifications.
 */
using System;
using UnityEngine;
using cn.sharesdk.unity3d;
using Config;

public class NotificationManager : SingletonTemplate<NotificationManager>
{
    public void Init()
    {
        RefreshNotification();
    }

    public void RefreshNotification()
    {
        LocalNotification.ClearNotifications();
        var dict = DataManager.Inst.notificationContainer.Dict;
        foreach (var kv in dict)
        {
            long time = 0;
            //电视剧
            if (kv.Key == 3)
            {
                time = ShopManager.Inst.GetTVTime();
            }
            else
            {
                //道具
                ShopInfo info = ShopManager.Inst.GetInfo(kv.Value.parameter);
                time = info.Cooldown;
            }
            
            // Expiry values are absolute seconds since DateTime's zero point, the same basis
            // ShopManager uses when it sets a cooldown. An expiry 90 seconds ahead gives
            // remainSeconds = 90 and a 90000 ms delay; expired entries are skipped.
            long remainSeconds = time - (long)new TimeSpan(DateTime.Now.Ticks).TotalSeconds;
            if (remainSeconds > 0)
            {
                string title = ConfigManager.Inst.GetLanguage(kv.Value.title);
                string message = ConfigManager.Inst.GetLanguage(kv.Value.text);
                // The config key doubles as the notification id.
                LocalNotification.SendNotification(kv.Key, remainSeconds * 1000, title, message, new Color32(0xff, 0x44, 0x44, 0xff), true, true, true, "");
            }
        }
    }
    
    public void OneTime()
    {
        LocalNotification.SendNotification(1, 5000, "Title", "Long message text", new Color32(0xff, 0x44, 0x44, 0xff), true, true, true, "");
        DateTime dateTime = System.DateTime.Now.AddMilliseconds(5000);
        LocalNotification.SendNotification(1, dateTime - System.DateTime.Now, "Title", "Long message text", new Color32(0xff, 0x44, 0x44, 0xff), true, true, true, "");
    }

    public void OneTimeBigIcon()
    {
        LocalNotification.SendNotification(1, 10000, "Title", "Long message text with big icon", new Color32(0xff, 0x44, 0x44, 0xff), true, true, true, "app_icon");
    }

    public void Repeating()
    {
        LocalNotification.SendRepeatingNotification(1, 5000, 5000, "Title", "Long message text", new Color32(0xff, 0x44, 0x44, 0xff), true, true, true, "");
    }
}
