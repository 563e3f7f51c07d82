/*
 * Lets the player pick a spot for the house. Clicking an area moves putHouse under that area's
 * HousePos child and shows confirm buttons, and cancel hides both. Confirm keeps only the chosen
 * area, shows the dog in the house and hands control back to GuideManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Guide
{
   public class PutHouseGroup : MonoBehaviour, IPointerClickHandler
   {
      public GuideManager guideManager;
      public Transform putHouse;
      public Transform sureButtons;
      private string clickAreaName;

      public void OnPointerClick(PointerEventData eventData)
      {
         var clickArea = eventData.pointerCurrentRaycast.gameObject;
         // The raycast object is expected to be a put area with a HousePos child, and its name
         // decides which area remains after confirmation.
         clickAreaName = clickArea.name;

         putHouse.gameObject.SetActive(true);

         var housePos = clickArea.transform.Find("HousePos");
         // SetParent with false keeps local values, so zeroing localPosition centres the house on
         // the marker.
         putHouse.SetParent(housePos, false);

         putHouse.localPosition = Vector3.zero;
         sureButtons.gameObject.SetActive(true);
      }

      public void OnCancelClick()
      {
         putHouse.gameObject.SetActive(false);
         sureButtons.gameObject.SetActive(false);
      }

      public void OnSureClick()
      {
         // Any name other than PutArea1 counts as the second area, so PutArea1 is hidden in that
         // case.
         if (clickAreaName == "PutArea1")
         {
            transform.Find("PutArea2").gameObject.SetActive(false);
         }
         else
         {
            transform.Find("PutArea1").gameObject.SetActive(false);
         }

         transform.Find("TopTip").gameObject.SetActive(false);

         guideManager.OnPutHouseComplete();
         sureButtons.gameObject.SetActive(false);
         putHouse.Find("Dog").gameObject.SetActive(true);
      }
   }
}
