// Stand-ins for the device: the Android bridge (AndroidJavaObject and AndroidJavaClass print each
// call and run an AndroidJavaRunnable handed to them) and iOS local notifications
// (UnityEngine.iOS keeps and prints what is scheduled and cleared).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Player.Log($"[android] new {className}({Describe(args)})");
            RunRunnables(args);
        }

        public void Call(string methodName, params object[] args)
        {
            Player.Log($"[android] {className}.{methodName}({Describe(args)})");
            RunRunnables(args);
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);

        public T GetStatic<T>(string fieldName)
        {
            Player.Log($"[android] {className}.{fieldName}");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T);
        }

        private static string Describe(object[] args) =>
            string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : a is Delegate ? "runnable" : a?.ToString()));

        private static void RunRunnables(object[] args)
        {
            foreach (var runnable in args.OfType<AndroidJavaRunnable>()) runnable();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.iOS
{
    public enum CalendarUnit { Era = 2, Year = 4, Month = 8, Day = 16, Hour = 32, Minute = 64 }

    public class LocalNotification
    {
        public DateTime fireDate { get; set; }
        public string alertBody { get; set; }
        public CalendarUnit repeatInterval { get; set; }
    }

    public static class NotificationServices
    {
        private static readonly List<LocalNotification> scheduled = new List<LocalNotification>();

        static NotificationServices() => Engine.Reset += scheduled.Clear;

        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            scheduled.Add(notification);
            var repeat = notification.repeatInterval == CalendarUnit.Day ? " every day" : string.Empty;
            Player.Log($"[notification] {notification.fireDate:yyyy-MM-dd HH:mm:ss}{repeat}: {notification.alertBody}");
        }

        public static void CancelAllLocalNotifications()
        {
            scheduled.Clear();
            Player.Log("[notification] cleared");
        }
    }
}
