/*
 * Wraps Unity's iOS local notification API. One call schedules a message for a given date,
 * optionally repeating daily, and the other cancels the app's scheduled local notifications.
 */
using System;
using UnityEngine.iOS;

namespace Assets.Scripts
{
   public class IosNotification
   {
      /// <summary>
      /// Schedules a local notification, repeated daily when isRepatDay is set.
      /// </summary>
      public static void NotificationMessage(string message, DateTime newDate, bool isRepatDay)
      {
         var notification = new LocalNotification
         {
            fireDate = newDate,
            alertBody = message,
         };
         if (isRepatDay)
         {
            notification.repeatInterval = CalendarUnit.Day;
         }
         NotificationServices.ScheduleLocalNotification(notification);
      }

      /// <summary>
      /// Removes all pending local notifications, not only those created by NotificationMessage.
      /// </summary>
      public static void CleanNotification()
      {
         NotificationServices.CancelAllLocalNotifications();
      }
   }
}
