/*
 * On devices whose model string is in the list, shifts this object once by relativeMove when it
 * wakes; on other devices it stays in place.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
   public class IphoneXAdapter : MonoBehaviour
   {
      private readonly string[] adpterList = new[]
      {
         "iPhone10,3", "iPhone10,6", "iPhone11,8", "iPhone11,2", "iPhone11,6"
      };

      /// <summary>
      /// Translate applies this offset in the object's local space, with z set to 0.
      /// </summary>
      public Vector2 relativeMove;

      private void Awake()
      {
         var platformName = SystemInfo.deviceModel;
         if (adpterList.Contains(platformName))
         {
            transform.Translate(this.relativeMove);
         }
      }
   }
}
