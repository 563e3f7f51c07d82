/*
 * Plays a daily news broadcast as a series of typed lines with pictures, advanced by clicks.
 * SetNewsInfo fills a text queue and a sprite queue, placing a "next" marker in the text queue
 * wherever a new picture should appear. ShowBox then starts a coroutine that consumes both queues
 * and at the end either offers an ad for a can reward or closes; HideBox stops that coroutine if
 * it is still running. SetNewsInfo has to run before each ShowBox, because playback empties the
 * queues.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.ConfigData;
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class EveryDayNewsPanel : UiPanelBase
    {
        public Animator snowAnimator;
        public GameObject playNewsObj;
        public GameObject playAdsObj;
        public Image playHeadImg;
        public Image newsContentImg;
        public Text newsContentText;
        public GameObject replayNewsGroup;


        private AudioManager audioManager;
        private Wealth.WealthManager wealthManager;
        private UnityAdsHelper unityAdsHelper;
        private ConfigDataManager configDataManager;
        private Queue<string> newsTextQueue;
        private Queue<Sprite> newsSpriteQueue;
        /// <summary>
        /// Holds the running playback so HideBox can stop it; it is null when nothing is playing.
        /// </summary>
        private IEnumerator startPlayIEnumerator;
        private bool isReplayNews;

        public override void OnInit()
        {
            audioManager = FindObjectOfType<AudioManager>();
            wealthManager = FindObjectOfType<Wealth.WealthManager>();
            unityAdsHelper = FindObjectOfType<UnityAdsHelper>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            newsTextQueue = new Queue<string>();
            newsSpriteQueue = new Queue<Sprite>();
        }

        public override void ShowBox()
        {
            base.ShowBox();
            startPlayIEnumerator = StartPlayNews();
            StartCoroutine(startPlayIEnumerator);
        }

        public override void HideBox()
        {
            base.HideBox();

            if (startPlayIEnumerator == null)
            {
                return;
            }

            StopCoroutine(startPlayIEnumerator);
        }

        private IEnumerator StartPlayNews()
        {
            audioManager.PlaySound(ClipName.NewsSnow);
            snowAnimator.gameObject.SetActive(true);
            playNewsObj.SetActive(false);
            playAdsObj.SetActive(false);
            // Clears the previous picture, so the greeting line shows without one until the first
            // marker.
            newsContentImg.sprite = null;

            yield return new WaitForSeconds(0.8f);

            snowAnimator.gameObject.SetActive(false);
            playNewsObj.SetActive(true);

            while (newsTextQueue.Count > 0)
            {
                string newsText = newsTextQueue.Dequeue();

                // A marker swaps in the next picture and then reads the line after it. Markers and
                // sprites therefore pair up one to one, and every marker is expected to be
                // followed by a text line.
                if (newsText == "next")
                {
                    newsContentImg.sprite = newsSpriteQueue.Dequeue();
                    newsText = newsTextQueue.Dequeue();
                }

                newsContentText.text = string.Empty;
                newsContentText.DOText(newsText, 0.5f);

                // Each line stays up for at least a second, then waits for a left mouse press
                // before moving on.
                yield return new WaitForSeconds(1f);
                yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

                audioManager.PlaySound(ClipName.ButtonClick);
                // Waits one frame before starting the next line.
                yield return 0;
            }

            // Cleared before the end, so the HideBox call below does not try to stop the coroutine
            // that is making the call.
            startPlayIEnumerator = null;

            // The ad offer is skipped for replays and when no ad is ready; in those cases the
            // panel simply closes.
            if (!isReplayNews && unityAdsHelper.IsReady())
            {
                playAdsObj.SetActive(true);
                yield break;
            }

            HideBox();
        }

        /// <summary>
        /// Builds the queues for news set index: a greeting, then for each entry a marker, its
        /// picture loaded from Resources at NewsSprite/{index}_{n} with n counting from 1, and its
        /// lines, then two closing lines. Example: two entries with 3 and 2 lines yield 1 + (1+3) +
        /// (1+2) + 2 = 10 text items and 2 sprites. The presenter's head uses a dog index taken
        /// from the player's house entries by RandomElement.
        /// </summary>
        public void SetNewsInfo(int index, bool isReplay)
        {
            int dogIndex = wealthManager.HouseInfoDictionary.Keys.RandomElement();
            playHeadImg.sprite = configDataManager.GetDogSprite(dogIndex);
            JsonData date = configDataManager.EveryDayNewsData[index];
            newsTextQueue.Clear();
            newsSpriteQueue.Clear();
            newsTextQueue.Enqueue("欢迎收看今日新闻。");

            for (int i = 0; i < date.Count; i++)
            {
                JsonData newsContent = date[i];
                newsTextQueue.Enqueue("next");
                Sprite contentSprite = Resources.Load<Sprite>(string.Format("NewsSprite/{0}_{1}", index, i + 1));
                newsSpriteQueue.Enqueue(contentSprite);

                for (int j = 0; j < newsContent.Count; j++)
                {
                    string str = newsContent[j].ToString();
                    newsTextQueue.Enqueue(str);
                }
            }

            newsTextQueue.Enqueue("以上就是由《狗狗太可爱了》冠名播出的的今日新闻全部内容。");
            newsTextQueue.Enqueue("今日新闻，每日一次，我们明天见！");
            replayNewsGroup.SetActive(isReplay);
            isReplayNews = isReplay;
        }

        public void OnContinuteWatchClick()
        {
            // A fully watched ad grants 10 cans and closes the panel; any other outcome only shows
            // a tip before closing.
            System.Action playCompleteAction = () =>
            {
                TipPanel tipPanel = (TipPanel)PushPanel(UiPanelType.TipPanel);
                tipPanel.SetTip("看完了广告,奖励主人10个罐头!");
                wealthManager.AddCan(10);
                HideBox();
            };

            System.Action otherAction = () =>
            {
                TipPanel tipPanel = (TipPanel)PushPanel(UiPanelType.TipPanel);
                tipPanel.SetTip("主人没看完广告,不能獲得奖励!");
                HideBox();
            };

            unityAdsHelper.ShowAd(null, playCompleteAction, otherAction);
        }
    }
}
