/*
 * Runs a tap-to-feed minigame: each click reveals the next food child under allDogFood, and once
 * all are shown it raises CompleteAction, then two seconds later closes itself and the dialog
 * panel. ShowBox resets the counter and hides every food piece, so each showing starts over.
 */
using Assets.Scripts.Audio;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.UIPanel
{
    public class DogGame3Panel : UiPanelBase, IPointerClickHandler
    {
        public Transform allDogFood;

        private int currentIndex;
        private AudioManager audioManager;
        private bool isHide;

        public System.Action CompleteAction { get; set; }

        public override void OnInit()
        {
            audioManager = FindObjectOfType<AudioManager>();
        }

        public override void ShowBox()
        {
            base.ShowBox();
            currentIndex = 0;
            isHide = false;

            for (int i = 0; i < allDogFood.childCount; i++)
            {
                allDogFood.GetChild(i).gameObject.SetActive(false);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isHide)
            {
                return;
            }

            audioManager.PlaySound(ClipName.FeedDogTap);
            Transform eatObj = allDogFood.GetChild(currentIndex);
            eatObj.gameObject.SetActive(true);
            currentIndex++;
            // With four food children, the fourth tap sets currentIndex to 4 and falls through to
            // completion.
            if (currentIndex < allDogFood.childCount)
                return;

            if (CompleteAction != null)
            {
                CompleteAction();
            }

            StartCoroutine(LateHidePanel());
        }

        private IEnumerator LateHidePanel()
        {
            // Set before the first yield, so taps during the two-second wait are ignored at once.
            isHide = true;

            yield return new WaitForSeconds(2f);
            HideBox();
            GetPanel(UiPanelType.DialogPanel).HideBox();
        }
    }
}
