/*
 * Shows a speech bubble for one dog that stays pinned over a world object and pages through queued
 * lines of text. SetInfomation fills the head image and name and sets the transform to follow,
 * SetDialog appends lines, and each click advances through NextDialog. The head of the queue is
 * the line on screen, so the queue holds the current line plus those still waiting. HideBox drops
 * both the target and the queue, so the next use starts empty.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.ConfigData;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class DialogPanel : UiPanelBase, IPointerClickHandler
    {
        public Text tipText;
        public Image headImg;
        public Text dogNameText;
        public GameObject downArrow;

        private readonly Queue<string> dialogQueue = new Queue<string>();
        private ConfigDataManager configDataManager;
        private AudioManager audioManager;
        private Transform targetTrs;

        public int DialogCount
        {
            get { return dialogQueue.Count; }
        }

        public override void OnInit()
        {
            configDataManager = FindObjectOfType<ConfigDataManager>();
            audioManager = FindObjectOfType<AudioManager>();
        }

        public override void ShowBox()
        {
            base.ShowBox();
            audioManager.PlayRandomDogSound();
        }

        public void SetInfomation(int index, Transform t)
        {
            targetTrs = t;
            HouseDogData dogInfo = configDataManager.HouseDogInfoDictionary[index];
            Sprite headSprite = configDataManager.GetDogSprite(index);
            string dogNameStr = dogInfo.DogName;

            headImg.sprite = headSprite;
            headImg.SetNativeSize();
            dogNameText.text = dogNameStr;
        }

        /// <summary>
        /// Only a line added to an empty queue is typed out at once (over 0.3 s); later ones wait
        /// their turn. The arrow turns on when something is already queued, meaning at least one
        /// more line now follows the shown one.
        /// </summary>
        public void SetDialog(string tip)
        {
            if (dialogQueue.Count == 0)
            {
                tipText.text = string.Empty;
                tipText.DOText(tip, 0.3f);
            }

            downArrow.SetActive(dialogQueue.Count > 0);
            dialogQueue.Enqueue(tip);
        }

        public override void HideBox()
        {
            targetTrs = null;
            dialogQueue.Clear();
            base.HideBox();
        }

        private void Update()
        {
            // Unity's object-to-bool test is false both for null and for destroyed objects, so
            // following stops in either case.
            if (!targetTrs)
            {
                return;
            }

            FollowTarget();
        }

        private void FollowTarget()
        {
            // Converts the target's world position to screen space through the main camera every
            // frame, keeping the bubble over it as the camera or target moves.
            Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, targetTrs.position);
            transform.position = pos;
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            NextDialog();
        }

        /// <summary>
        /// Drops the shown line and types the next; returns how many lines remain, counting the one
        /// now shown. Example with A, B, C queued: the first call shows B and returns 2 (arrow on),
        /// the second shows C and returns 1 (arrow off), and the third returns 0 and leaves C's
        /// text on screen, since the panel does not hide itself here.
        /// </summary>
        public int NextDialog()
        {
            if (dialogQueue.Count == 0)
            {
                return 0;
            }

            dialogQueue.Dequeue();

            if (dialogQueue.Count == 0)
            {
                return 0;
            }

            tipText.text = string.Empty;
            tipText.DOText(dialogQueue.Peek(), 0.3f);
            downArrow.SetActive(dialogQueue.Count > 1);
            return dialogQueue.Count;
        }
    }
}
