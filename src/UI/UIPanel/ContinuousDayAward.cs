/*
 * Daily reward panel. SetNewPlayerAward takes a 1-based day, fills each child of itemsRoot from
 * the AwardDay1, AwardDay2 and later entries, and tints past days grey, today yellow and later
 * days white. It also shows today's reward separately. OnSureAchieveClick rereads the same day
 * entry, credits the named currency through WealthManager, adds one to achievement 4 and closes.
 * AwardData is virtual, so a subclass can supply another table with the same layout.
 */
using Assets.Scripts.Achievement;
using Assets.Scripts.ConfigData;
using Assets.Scripts.Wealth;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    /// <summary>
    /// 连续奖励界面
    /// </summary>
    public class ContinuousDayAward:UiPanelBase
    {
        public Transform itemsRoot;

        public Transform todayGetTrs;

        /// <summary>
        /// 1-based day stored by SetNewPlayerAward; it must be set before OnSureAchieveClick reads
        /// it.
        /// </summary>
        private int awardIndex;
        
        private WealthManager wealthManager;
        private ConfigDataManager configDataManager;
        private AchievementManager achievementManager;

        /// <summary>
        /// The award table, "AwardDayN" to "Wealth_Count".
        /// </summary>
        protected virtual JsonData AwardData
        {
            get { return configDataManager.ContinuousDayAwardData; }
        }
        
        public override void OnInit()
        {
            wealthManager = FindObjectOfType<WealthManager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            achievementManager = FindObjectOfType<AchievementManager>();
        }
        
        
        /// <summary>
        /// 设置新手礼包，主页面详细
        /// </summary>
        public void SetNewPlayerAward(int index)
        {
            var data = AwardData;
            awardIndex = index;
            // Earlier days count as claimed: index 3 gives 2, so children 0 and 1 turn grey, child
            // 2 is today and the rest stay white.
            int hadAchieveDay = index - 1;
            for (int i = 0; i < itemsRoot.childCount; i++)
            {
                var item = itemsRoot.GetChild(i);
                Image awardImg = item.Find("AwardImg").GetComponent<Image>();
                Text awardCount = item.Find("AwardCount").GetComponent<Text>();
                // Each value splits on underscore into a type and a count, so a value like
                // Bone_500 gives sprite key Bone and count 500; int.Parse throws if the count is
                // not an integer, and there must be an entry for every child.
                string[] award = data["AwardDay"+(i+1)].ToString().Split('_');
                string sprite = award[0];
                int count = int.Parse(award[1]);
                awardImg.sprite = configDataManager.GetWealthSprite(sprite);
                awardImg.SetNativeSize();
                awardCount.text = count.ToString();
                Image bg = item.GetComponent<Image>();
                //已经领取
                if (i < hadAchieveDay)
                {
                    bg.color = new Color32(153, 153, 153, 255);
                }
                //当天正在领取的对象
                else if (i == hadAchieveDay)
                {
                    bg.color = new Color32(253, 245, 146, 255);
                }
                //未领取
                else if (i > hadAchieveDay)
                {
                    bg.color = Color.white;
                }
            }
            
            // Today's entry is looked up by the raw index, so it matches child index-1 in the loop
            // above.
            string[] todayGet = data["AwardDay" + index].ToString().Split('_');
            string todaySpendType= todayGet[0];
            int todaySpendCount= int.Parse(todayGet[1]);
            Image todayImg = todayGetTrs.Find("Image").GetComponent<Image>();
            Text todayCountText = todayGetTrs.Find("Text").GetComponent<Text>();
            todayImg.sprite= configDataManager.GetWealthSprite(todaySpendType);
            todayCountText.text = todaySpendCount.ToString();
        }

        /// <summary>
        /// 点击确定兑换
        /// </summary>
        public void OnSureAchieveClick()
        {
            var data = AwardData;
            string[] todayGet = data["AwardDay" + awardIndex].ToString().Split('_');
            string todaySpendType= todayGet[0];
            int todaySpendCount= int.Parse(todayGet[1]);
            //增加对应的货币
            switch (todaySpendType)
            {
                case "Bone":
                    wealthManager.AddBone(todaySpendCount);
                    break;
                case "Can":
                    wealthManager.AddCan(todaySpendCount);
                    break;
                case "Toy":
                    wealthManager.AddToy(todaySpendCount);
                    break;
                case "Heart":
                    wealthManager.AddHeart(todaySpendCount);
                    break;
                case "AchieveScore":
                    wealthManager.AddAchieveScore(todaySpendCount);
                    break;
            }
            //更新成就系统的累计领取新手礼包天数
            achievementManager.SetAchievementProgress(4, 1);
            HideBox();
        }
    }
}
