// Stand-ins for the device: the Android bridge (AndroidJavaObject and AndroidJavaClass print each
// call and run an AndroidJavaRunnable handed to them) and iOS local notifications
// (UnityEngine.iOS prints what is scheduled and cleared).
using System;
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
            // Any field type other than AndroidJavaObject reads as its default value here, not the
            // Java value.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T);
        }

        private static string Describe(object[] args) =>
            string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : a is Delegate ? "runnable" : a?.ToString()));

        /// <summary>
        /// Each runnable argument runs at once on the calling thread, whereas Unity hands it to
        /// Java as a proxy to be run there.
        /// </summary>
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
    public enum CalendarUnit { Day = 16 }

    public class LocalNotification
    {
        public DateTime fireDate { get; set; }
        public string alertBody { get; set; }
        public CalendarUnit repeatInterval { get; set; }
    }

    public static class NotificationServices
    {
        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            var repeat = notification.repeatInterval == CalendarUnit.Day ? " every day" : string.Empty;
            Player.Log($"[notification] {notification.fireDate:yyyy-MM-dd HH:mm:ss}{repeat}: {notification.alertBody}");
        }

        public static void CancelAllLocalNotifications() => Player.Log("[notification] cleared");
    }
}
