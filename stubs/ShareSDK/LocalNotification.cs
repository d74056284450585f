// Stand-in for the LocalNotification plug-in: keeps and logs the scheduled notifications; a new one
// replaces the one scheduled under the same id, as on the device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    /// <summary>
    /// Internal here, unlike UniRx, where this trigger class is public.
    /// </summary>
    public class LocalNotification
    {
        public class Scheduled
        {
            public int id;
            public long delayMs;
            public string message;
        }

        public static readonly List<Scheduled> Notifications = new List<Scheduled>();

        public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
        {
            SendNotification(id, (long)delay.TotalMilliseconds, title, message, bgColor, sound, vibrate, lights, bigIcon);
        }

        public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
        {
            Add(id, delayMs, 0, title, message);
        }

        public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
        {
            Add(id, delayMs, timeoutMs, title, message);
        }

        public static void ClearNotifications()
        {
            Notifications.Clear();
            Debug.Log("LocalNotification cleared");
        }

        /// <summary>
        /// The title and repeat interval reach only the log, and the colour, sound, vibration,
        /// lights and icon are ignored; each entry keeps just the id, delay and message.
        /// </summary>
        private static void Add(int id, long delayMs, long repeatMs, string title, string message)
        {
            Notifications.RemoveAll(n => n.id == id);
            Scheduled notification = new Scheduled();
            notification.id = id;
            notification.delayMs = delayMs;
            notification.message = message;
            Notifications.Add(notification);
            Debug.Log("LocalNotification " + id + " in " + delayMs + " ms" + (repeatMs > 0 ? " every " + repeatMs + " ms" : "") + ": " + title + " - " + message);
        }
    }
}
