using System;

namespace Assets.Scripts
{
   public class IosNotification
   {
      /// <summary>
      /// Empty body: scheduling a notification does nothing here.
      /// </summary>
      public static void NotificationMessage(string message, DateTime newDate, bool isRepatDay)
      {
         
      }

      public static void CleanNotification()
      {
         
      }
   }
}
