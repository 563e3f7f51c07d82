/*
 * Drives the shop screen: three rewarded-ad buttons with their own cooldowns, a score-based dog
 * draw, a can-for-bone exchange and the in-app purchase waiting overlay. OnInit finds the shared
 * managers, wires the ad callbacks and subscribes to WealthManager.AchieveScore, so every score
 * change refreshes the three rings, the draw button and the new-dog tips. That handler also stores
 * score/10 in achieveScoreProgresses, which UseAchieveScore later reads to pick the draw tier.
 * ShowBox fills in today's boosted dog and SetShowArea scrolls to a section. Update, about once
 * per second, refreshes the ad buttons and their mm:ss countdowns from UnityAdsHelper.
 */
using Assets.Scripts.ConfigData;
using Assets.Scripts.Wealth;
using DG.Tweening;
using LitJson;
using UnityEngine.Purchasing;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class ShopPanel : UiPanelBase
    {
        // 滚动显示区域
        public ScrollRect shopScrollRect;
        // 领取免費道具的按钮
        public Button awardCanAdButton;
        public Button awardBoneAdButton;
        public Button awardHeartAdButton;
        // 显示带领取免费道具的倒计时
        public Text awardCanAdLeaveTimeText;
        public Text awardBoneAdLeaveTimeText;
        public Text awardHeartAdLeaveTimeText;
        // 抽取到的积分概率提升的狗
        public Transform todayScoreAchieveDogItem;
        // 五角形的积分显示
        public Slider achieveScoreSlider;
        // 抽狗按钮
        public Button achieveButton;
        // 能抽取到新伙伴的提示
        [Tooltip("能抽取到新伙伴提示")]
        public GameObject canAchieveTip;
        // 不能抽取到新伙伴的提示
        [Tooltip("不能抽取到新伙伴的提示")]
        public GameObject cannotAchieveTip;
        // 内购支付的等待面板
        [Tooltip("等待支付界面")]
        public GameObject waitPurchaseObj;
        // 抽取的积分可以使用了的提示
        [Tooltip("抽取的积分可以使用了的提示")]
        public GameObject achieveScoreCanuseTipObj;
        // 安卓平台选择支付方式的按钮
        [Tooltip("安卓支付时显示支付方式")]
        public GameObject payChannelPanel;

        // 金钱管理
        private WealthManager wealthManager;
        // 免费获得见钱
        private UnityAdsHelper unityAdsHelper;
        // 内购购买管理
        private PurchaseManager purchaseManager;
        /// <summary>
        /// Supplies the dog sprites and names, keyed by dog index, for the boosted-dog card in
        /// ShowBox.
        /// </summary>
        private ConfigDataManager configDataManager;
        // 五角形积分显示常量
        private float achieveScoreProgresses = 0f;
        // 获得活动时间时的调用时间间隔
        private const float CALL_INTERVAL = 1f;
        // 计时器
        private float timer = CALL_INTERVAL;

        /// <summary>
        /// Fills the four manager fields that ShowBox, Update and every button handler dereference,
        /// so it has to run before any of them.
        /// </summary>
        public override void OnInit()
        {
            configDataManager = FindObjectOfType<ConfigDataManager>();
            purchaseManager = FindObjectOfType<PurchaseManager>();
            unityAdsHelper = FindObjectOfType<UnityAdsHelper>();
            wealthManager = FindObjectOfType<WealthManager>();

            // All three ad buttons follow one pattern: skipping and finishing both restart that
            // ad's cooldown at 300, but only a finished ad grants the reward (10 cans here, 100
            // bones and 200 hearts for the other two).
            awardCanAdButton.onClick.AddListener(() =>
            {
                Action adSkipped = () =>
                {
                    // 观看广告跳过
                    TipPanel skipADTip = (TipPanel)PushPanel(UiPanelType.TipPanel);
                    skipADTip.SetTip("您跳過了广告,不能獲得奖励哦~");
                    // Update reads a cooldown above 0 as not ready and disables the button; 300 is
                    // shown as 05:00.
                    unityAdsHelper.AwardCanAdWaitTime = 300f;
                };
                Action adFinished = () =>
                {
                    // 广告观看完毕事件
                    TipPanel adFinishedTip = (TipPanel)PushPanel(UiPanelType.TipPanel);
                    adFinishedTip.SetTip("看完了广告,主人獲得了10个罐头呢~");
                    wealthManager.AddCan(10);
                    unityAdsHelper.AwardCanAdWaitTime = 300f;
                };
                // The first callback slot is passed null, so only the finished and skipped
                // outcomes are handled here.
                unityAdsHelper.ShowAd(null, adFinished, adSkipped);
            });

            awardBoneAdButton.onClick.AddListener(() =>
            {
                Action adSkipped = () =>
                {
                    // 观看广告跳过
                    TipPanel skipADTip = (TipPanel)PushPanel(UiPanelType.TipPanel);
                    skipADTip.SetTip("您跳過了广告,不能獲得奖励哦~");
                    unityAdsHelper.AwardBoneAdWaitTime = 300f;
                };
                Action adFinished = () =>
                {
                    // 广告观看完毕事件
                    TipPanel adFinishedTip = (TipPanel)PushPanel(UiPanelType.TipPanel);
                    adFinishedTip.SetTip("看完了广告,主人獲得了100个骨头呢~");
                    wealthManager.AddBone(100);
                    unityAdsHelper.AwardBoneAdWaitTime = 300f;
                };
                unityAdsHelper.ShowAd(null, adFinished, adSkipped);
            });

            awardHeartAdButton.onClick.AddListener(() =>
            {
                Action adSkipped = () =>
                {
                    // 观看广告跳过
                    TipPanel skipADTip = (TipPanel)PushPanel(UiPanelType.TipPanel);
                    skipADTip.SetTip("您跳過了广告,不能獲得奖励哦~");
                    unityAdsHelper.AwardHeartAdWaitTime = 300f;
                };
                Action adFinished = () =>
                {
                    // 广告观看完毕事件
                    TipPanel adFinishedTip = (TipPanel)PushPanel(UiPanelType.TipPanel);
                    adFinishedTip.SetTip("看完了广告,主人獲得了200經驗呢~");
                    wealthManager.AddHeart(200);
                    unityAdsHelper.AwardHeartAdWaitTime = 300f;
                };
                unityAdsHelper.ShowAd(null, adFinished, adSkipped);
            });

            // 积分数量变化
            Action<int> scoreChangeEvent = score =>
            {
                // Score maps to progress in tenths, e.g. score 7 gives 0.7; the value is kept in
                // the field because UseAchieveScore reads it instead of the score.
                achieveScoreProgresses = score / 10f;
                achieveScoreSlider.value = achieveScoreProgresses;

                // 获取圆环的值
                Transform toggleRoot = achieveScoreSlider.transform.Find("ToggleRoot");
                // Every ring is cleared first, so a lower score after a reset leaves none lit;
                // ToggleRoot needs at least three children for the branches below.
                for (int i = 0; i < toggleRoot.childCount; ++i)
                {
                    Toggle toggle = toggleRoot.GetChild(i).GetComponent<Toggle>();
                    toggle.isOn = false;
                }
                // Tiers: 0.5 up to 0.7 lights one ring, 0.7 up to 1 lights two, 1 or more lights
                // all three, below 0.5 none. Score 4 gives 0.4 and no rings; score 12 gives 1.2
                // and three rings.
                if (achieveScoreProgresses >= 0.5f && achieveScoreProgresses < 0.7f)
                {
                    Toggle toggle = toggleRoot.GetChild(0).GetComponent<Toggle>();
                    toggle.isOn = true;
                }
                else if (achieveScoreProgresses >= 0.7f && achieveScoreProgresses < 1f)
                {
                    Toggle toggle = toggleRoot.GetChild(0).GetComponent<Toggle>();
                    toggle.isOn = true;
                    toggle = toggleRoot.GetChild(1).GetComponent<Toggle>();
                    toggle.isOn = true;
                }
                else if (achieveScoreProgresses >= 1)
                {
                    Toggle toggle = toggleRoot.GetChild(0).GetComponent<Toggle>();
                    toggle.isOn = true;
                    toggle = toggleRoot.GetChild(1).GetComponent<Toggle>();
                    toggle.isOn = true;
                    toggle = toggleRoot.GetChild(2).GetComponent<Toggle>();
                    toggle.isOn = true;
                }

                // 检查是否有未能领养的新狗
                bool canGetNewDog = wealthManager.Level.Value >
                    wealthManager.HouseInfoDictionary.Count;
                // A new dog is drawable only while Level exceeds the number of owned houses, e.g.
                // level 5 with 4 houses shows canAchieveTip.
                canAchieveTip.SetActive(canGetNewDog);
                cannotAchieveTip.SetActive(!canGetNewDog);

                // 设置抽取积分按钮是否可以交互
                achieveButton.interactable = achieveScoreProgresses >= 0.5f;
                // The draw button and this tip share the 0.5 threshold of the first ring, so the
                // button is clickable exactly when UseAchieveScore hits one of its branches.
                achieveScoreCanuseTipObj.SetActive(achieveScoreProgresses >= 0.5f);
            };
            // A UniRx reactive property pushes its current value on Subscribe, so the rings and
            // button are set at once as well as on each later change.
            wealthManager.AchieveScore.Subscribe(scoreChangeEvent);

            // 设置抽卡按钮监听
            achieveButton.onClick.AddListener(UseAchieveScore);
        }

        ///<summary>
        /// 使用了抽取积分,消耗积分,抽取新的伙伴
        ///</summary>
        private void UseAchieveScore()
        {
            // The tier passed to AchieveNewDog is the lit ring count minus one: 0.5–0.7 gives 0,
            // 0.7–1 gives 1, 1 or more gives 2.
            if (achieveScoreProgresses >= 0.5f && achieveScoreProgresses < 0.7f)
            {
                wealthManager.AchieveNewDog(true, 0);
            }
            else if (achieveScoreProgresses >= 0.7f && achieveScoreProgresses < 1)
            {
                wealthManager.AchieveNewDog(true, 1);
            }
            else if (achieveScoreProgresses >= 1)
            {
                wealthManager.AchieveNewDog(true, 2);
            }

            // 把抽卡的积分消耗掉
            wealthManager.AchieveScore.Value = 0;

            // AchieveScore was just reset to 0, which runs the handler from OnInit, clears the
            // rings and disables achieveButton until the score builds up again.
            HideBox();
        }
        public override void ShowBox()
        {
            base.ShowBox();

            PushPanel(UiPanelType.TopMoneyPanel);

            Image head = todayScoreAchieveDogItem.Find("Head").GetComponent<Image>();
            Text name = todayScoreAchieveDogItem.Find("Dogname").GetComponent<Text>();
            Text description = todayScoreAchieveDogItem.Find("Description")
                .GetComponent<Text>();

            // An index of 0 means no boosted dog today and blanks the card; any other value is
            // used directly as the key for the sprite and the config dog dictionary.
            if (wealthManager.TodayScoreAchieveDogIndex == 0)
            {
                head.sprite = null;
                name.text = string.Empty;
                description.text = "今天没有概率提升的狗！";
            }
            else
            {
                int index = wealthManager.TodayScoreAchieveDogIndex;
                head.sprite = configDataManager.GetDogSprite(index);

                name.text = configDataManager
                    .HouseDogInfoDictionary[index].DogName;
                description.text = "概率提升至45%";
            }

            // Recomputed on each show because the score handler only refreshes these tips when the
            // score changes.
            bool canGetNewDog = wealthManager.Level.Value >
                   wealthManager.HouseInfoDictionary.Count;
            canAchieveTip.SetActive(canGetNewDog);
            cannotAchieveTip.SetActive(!canGetNewDog);
        }

        // 调至固定的区域
        public void SetShowArea(int index)
        {
            float pos = 0f;
            // Maps a section index to a ScrollRect vertical normalized position, where 1 is the
            // top and 0 the bottom, and tweens there over 0.5 s. Index 1 and any unlisted index
            // both end at 0.
            switch (index)
            {
                case 0:
                    pos = 1f;
                    break;
                case 1:
                    pos = 0f;
                    break;
                case 2:
                    pos = 0.5f;
                    break;
                case 3:
                    pos = 0.15f;
                    break;
            }
            shopScrollRect.DOVerticalNormalizedPos(pos, 0.5f);
        }

        // 点击积分显示栏
        public void OnAchieveClick(int l)
        {
            // The clicked entry index is passed straight on to the achievement panel.
            AchievePanel achievePanel = (AchievePanel)PushPanel(
                UiPanelType.AchievePanel);
            achievePanel.SetAchieveInfo(l);
        }

        // 使用罐头换取骨头
        public void OnChangeBoneUseCan(string count)
        {
            // The argument packs both amounts as "bone,can": "100,10" offers 100 bones for 10
            // cans. A string without a comma or with non-numeric parts throws here.
            string[] counts = count.Split(',');
            int bone = int.Parse(counts[0]);
            int can = int.Parse(counts[1]);
            // 数量检查
            if (wealthManager.Can.Value < can)
            {
                TipPanel tip = (TipPanel)PushPanel(UiPanelType.TipPanel);
                tip.SetTip("主人的罐头数量不够哦~");
                return;
            }
            // 执行操作
            AskTipPanel askTip = (AskTipPanel)PushPanel(UiPanelType.AskTipPanel);
            string tipText = string.Format("确定要用{0}个罐头换取{1}个骨头吗?",
                can, bone);
            // The exchange happens only in the confirm callback: bones are added, cans are removed
            // by adding a negative amount, then a success tip is queued.
            Action onYes = () =>
            {
                wealthManager.AddBone(bone);
                wealthManager.AddCan(-can);
                TipPanel suceess = (TipPanel)PushPanel(UiPanelType.TipPanel);
                suceess.SetTip("購买成功!");
            };
            askTip.SetSureTip(tipText, onYes, null);
        }

        // 购买道具的按钮被按下
        public void OnPurchasingItemClick(string productId)
        {
            // Only iOS waits for a purchase, by showing waitPurchaseObj, which OnPurchaseComplete
            // or OnPurchaseFailed hides again; Android only shows an unavailable tip, and other
            // platforms do nothing.
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    waitPurchaseObj.SetActive(true);
                    break;
                case RuntimePlatform.Android:
                    TipPanel tip = (TipPanel)PushPanel(UiPanelType.TipPanel);
                    tip.SetTip("支付不可用！");
                    break;
            }
        }

        public void OnPurchaseComplete(string productId)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                purchaseManager.OnPurchaseComplete(productId);
                waitPurchaseObj.SetActive(false);
            }
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                purchaseManager.OnPurchaseFailed(i, p);
                waitPurchaseObj.SetActive(false);
            }
        }

        ///<summary>
        /// 刷新现实免费化道具时间
        ///</summary>
        private void Update()
        {
            // timer starts at CALL_INTERVAL, so the first frame refreshes at once; afterwards the
            // body runs about once per second and the timer restarts at 0, dropping any overshoot.
            timer += Time.deltaTime;
            if (timer < CALL_INTERVAL)
                return;
            timer = 0;

            // Requests the top money bar every refresh while the shop is active, keeping balances
            // on screen.
            PushPanel(UiPanelType.TopMoneyPanel);

            // A cooldown of 0 or less means the ad can be watched; the cooldown values are held by
            // UnityAdsHelper.
            bool awardCanAdReady = unityAdsHelper.AwardCanAdWaitTime <= 0;
            bool awardBoneAdReady = unityAdsHelper.AwardBoneAdWaitTime <= 0;
            bool awardHeartAdReady = unityAdsHelper.AwardHeartAdWaitTime <= 0;

            awardCanAdButton.interactable = awardCanAdReady;
            awardBoneAdButton.interactable = awardBoneAdReady;
            awardHeartAdButton.interactable = awardHeartAdReady;

            // 刷新罐头广告倒计时显示
            if (awardCanAdReady)
            {
                awardCanAdLeaveTimeText.text = "点击看广告";
            }
            else
            {
                // Remaining seconds split into zero-padded minutes and seconds with fractions
                // truncated: 125.7 gives 2 and 5, shown as "02:05".
                int min = (int)(unityAdsHelper.AwardCanAdWaitTime / 60);
                int sec = (int)(unityAdsHelper.AwardCanAdWaitTime % 60);
                awardCanAdLeaveTimeText.text = string.Format("距离广告时間 {0}:{1}",
                        min.ToString().PadLeft(2, '0'),
                        sec.ToString().PadLeft(2, '0'));
            }
            // 刷新骨头广告倒计时显示
            if (awardBoneAdReady)
            {
                awardBoneAdLeaveTimeText.text = "点击看广告";
            }
            else
            {
                int min = (int)(unityAdsHelper.AwardBoneAdWaitTime / 60);
                int sec = (int)(unityAdsHelper.AwardBoneAdWaitTime % 60);
                awardBoneAdLeaveTimeText.text = string.Format("距离广告时間 {0}:{1}",
                        min.ToString().PadLeft(2, '0'),
                        sec.ToString().PadLeft(2, '0'));
            }
            // 刷新爱心广告倒计时显示
            if (awardHeartAdReady)
            {
                awardHeartAdLeaveTimeText.text = "点击看广告";
            }
            else
            {
                int min = (int)(unityAdsHelper.AwardHeartAdWaitTime / 60);
                int sec = (int)(unityAdsHelper.AwardHeartAdWaitTime % 60);
                awardHeartAdLeaveTimeText.text = string.Format("距离广告时間 {0}:{1}",
                        min.ToString().PadLeft(2, '0'),
                        sec.ToString().PadLeft(2, '0'));
            }
        }
    }
}
