// Stand-in for Area730.Notifications (Android local notifications): scheduled reminders are kept in a list and printed.
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
    public class Notification
    {
        public int Id { get; internal set; }
        public string Title { get; internal set; }
        public string Body { get; internal set; }
        public string Ticker { get; internal set; }
        public long DelayMilliseconds { get; internal set; }
        public int Defaults { get; internal set; }
        public bool AutoCancel { get; internal set; }
    }

    public class NotificationBuilder
    {
        private readonly Notification _n;
        public NotificationBuilder(int id, string title, string body) { _n = new Notification { Id = id, Title = title, Body = body }; }
        public NotificationBuilder setDefaults(int defaults) { _n.Defaults = defaults; return this; }
        public NotificationBuilder setTicker(string ticker) { _n.Ticker = ticker; return this; }
        public NotificationBuilder setDelay(long delayMilliseconds) { _n.DelayMilliseconds = delayMilliseconds; return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { _n.AutoCancel = autoCancel; return this; }
        public Notification build()
        {
            return new Notification { Id = _n.Id, Title = _n.Title, Body = _n.Body, Ticker = _n.Ticker,
                DelayMilliseconds = _n.DelayMilliseconds, Defaults = _n.Defaults, AutoCancel = _n.AutoCancel };
        }
    }

    public static class AndroidNotifications
    {
        private static readonly List<Notification> List = new List<Notification>();

        /// <summary>A reminder with the same id replaces the earlier one, as on the device.</summary>
        public static void scheduleNotification(Notification notification)
        {
            List.RemoveAll(n => n.Id == notification.Id);
            List.Add(notification);
            EngineHost.Print("reminder: #" + notification.Id + " in " + FormatDelay(notification.DelayMilliseconds) + " "
                + notification.Title + ": " + notification.Body);
        }

        public static void cancelNotification(int id) { Remove(id); }
        public static void clear(int id) { Remove(id); }

        private static void Remove(int id)
        {
            if (List.RemoveAll(n => n.Id == id) > 0) EngineHost.Print("reminder: cancelled #" + id);
        }

        /// <summary>"45m", "2h 5m", "1d 0h 45m" (whole minutes; under a minute in seconds).</summary>
        private static string FormatDelay(long ms)
        {
            long minutes = ms / 60000, d = minutes / 1440, h = minutes % 1440 / 60, m = minutes % 60;
            if (minutes == 0) return (ms / 1000) + "s";
            if (d > 0) return d + "d " + h + "h " + m + "m";
            return h > 0 ? h + "h " + m + "m" : m + "m";
        }
    }
}
