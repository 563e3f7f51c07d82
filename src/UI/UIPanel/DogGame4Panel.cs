/*
 * Runs a hide-and-seek minigame with a 90-second countdown. PlayGame4 places a dog sprite at a
 * random tree's hidePoint and registers a callback on that tree; the callback raises isFindDog,
 * which the countdown coroutine polls once a second. The coroutine ends on one of two paths:
 * found, which calls complete, or timed out or quit, which calls cancel. Both paths wait two
 * seconds and then close the dialog panel and this one.
 */
using Assets.Scripts.ConfigData;
using Assets.Scripts.GameMap;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class DogGame4Panel : UiPanelBase
    {
        const float WAIT_GAME_SECONDES = 90f;
        public Text leaveTimeText;

        private bool isFindDog;
        private bool isBreak;
        private GameObject hideObj;
        private ConfigDataManager configDataManager;
        private SpriteRenderer hideObjSprite;

        public override void OnInit()
        {
            configDataManager = FindObjectOfType<ConfigDataManager>();
            // The shared hide object is looked up once here and kept hidden until a game places
            // it.
            hideObj = GameObject.Find("Game4Hide");
            hideObjSprite = hideObj.GetComponent<SpriteRenderer>();
            hideObj.SetActive(false);
        }

        public void PlayGame4(int dogindex, Action complete, Action cancel)
        {
            isFindDog = false;
            isBreak = false;
            StartCoroutine(CalculateLeaveTime(complete, cancel));
            TreeInteractable[] treeInteractables = FindObjectsOfType<TreeInteractable>();
            // The int overload of Random.Range excludes its maximum, so every index in the tree
            // array is a valid pick.
            int index = UnityEngine.Random.Range(0, treeInteractables.Length);
            TreeInteractable chooseTree = treeInteractables[index];
            Vector3 hidePosition = chooseTree.transform.Find("hidePoint").position;
            hideObj.transform.position = hidePosition;
            hideObj.SetActive(true);
            hideObjSprite.sprite = configDataManager.GetDogSprite(dogindex);

            chooseTree.HideFindAction = () =>
            {
                hideObj.SetActive(false);
                isFindDog = true;
            };
        }

        private IEnumerator CalculateLeaveTime(Action complete, Action cancel)
        {
            float leaveTime = WAIT_GAME_SECONDES;

            // A find during the last second's wait still completes.
            while (leaveTime > 0 || isFindDog)
            {
                // Finding is checked before quitting, so a find and a quit within the same second
                // count as a find.
                if (isFindDog)
                {
                    complete();
                    yield return new WaitForSeconds(2f);
                    GetPanel(UiPanelType.DialogPanel).HideBox();
                    HideBox();
                    yield break;
                }

                // A quit only takes effect at the next tick, up to a second after the click, and
                // leaves through the cancel path.
                if (isBreak)
                {
                    break;
                }

                // Example: 90 shows 01:30 and 65 shows 01:05; the last value shown before time
                // runs out is 00:01.
                string minute = ((int)(leaveTime / 60)).ToString().PadLeft(2, '0');
                string second = ((int)(leaveTime % 60)).ToString().PadLeft(2, '0');
                leaveTimeText.text = string.Format("剩余时間 {0}:{1}", minute, second);
                leaveTime--;
                // Keeps this panel drawn above any sibling panels opened since the game started.
                transform.SetAsLastSibling();
                yield return new WaitForSeconds(1);
            }

            cancel();
            hideObj.SetActive(false);
            yield return new WaitForSeconds(2f);
            GetPanel(UiPanelType.DialogPanel).HideBox();
            HideBox();
        }

        public void OnBreakFindDogClick()
        {
            isBreak = true;
        }
    }
}
