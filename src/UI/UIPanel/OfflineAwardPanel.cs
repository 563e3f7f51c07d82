/*
 * Grants the hearts earned while away only after the player watches an ad to the end.
 * SetAwardHeartCount stores the amount and shows it, and OnSureAchieveClick plays an ad whose
 * result picks one of two callbacks; each callback pushes a tip and hides the box.
 */
using Assets.Scripts.Wealth;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    /// <summary>
    /// 离线奖励界面: offers the hearts earned while away, granted when the player watches an ad
    /// through.
    /// </summary>
    public class OfflineAwardPanel : UiPanelBase
    {
        public Text awardHeartCountText;

        /// <summary>
        /// Set this through SetAwardHeartCount before the click. The finished callback grants
        /// whatever value the field holds when it runs, which is zero if the count was never set.
        /// </summary>
        private int awardHeartCount;
        private WealthManager wealthManager;
        private UnityAdsHelper unityAdsHelper;

        public override void OnInit()
        {
            wealthManager = FindObjectOfType<WealthManager>();
            unityAdsHelper = FindObjectOfType<UnityAdsHelper>();
        }

        public void SetAwardHeartCount(int count)
        {
            awardHeartCount = count;
            awardHeartCountText.text = count.ToString();
        }

        /// <summary>
        /// 看广告领取离线爱心
        /// </summary>
        public void OnSureAchieveClick()
        {
            System.Action adFinished = () =>
            {
                TipPanel tipPanel = (TipPanel)PushPanel(UiPanelType.TipPanel);
                tipPanel.SetTip(string.Format("看完了广告,主人獲得了{0}个愛心呢~", awardHeartCount));
                wealthManager.AddHeart(awardHeartCount);
                HideBox();
            };
            System.Action adSkipped = () =>
            {
                TipPanel tipPanel = (TipPanel)PushPanel(UiPanelType.TipPanel);
                tipPanel.SetTip("您跳過了广告,不能獲得奖励哦~");
                HideBox();
            };
            unityAdsHelper.ShowAd(null, adFinished, adSkipped);
        }
    }
}
