/*
 * Confirmation panel for one draw tier. SetAchieveInfo stores the tier and fills the title, the
 * rarities offered, the toy range and the price, showing the bone icon for tier 0 and the can icon
 * for tiers 1 and 2. ShowBox picks one of two tips by comparing player level with the number of
 * owned dogs. The button wired in OnInit passes the stored tier to WealthManager.AchieveNewDog and
 * closes the panel.
 */
using Assets.Scripts.Wealth;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class AchievePanel:UiPanelBase
    {
        public Text titleText;

        public Text achieveTypeText;

        public Text awardToyText;

        public Transform spendTrs;

        public Button achieveButton;

        public GameObject canAchieveTip;

        public GameObject cannotAchieveTip;
        
        /// <summary>
        /// Tier from SetAchieveInfo, 0, 1 or 2, read later by the confirm button and the introduce
        /// button.
        /// </summary>
        private int achieveLevel;

        private WealthManager wealthManager;
        public override void OnInit()
        {
            wealthManager = FindObjectOfType<WealthManager>();
            achieveButton.onClick.AddListener(() =>
            {
                // The tier is read when the button is clicked, so the latest SetAchieveInfo call
                // decides the draw.
                wealthManager.AchieveNewDog(false, achieveLevel);
                HideBox();
            });
        }

        public override void ShowBox()
        {
            base.ShowBox();
            // True only when level exceeds the dog count: level 5 with 4 dogs shows the
            // can-achieve tip, level 4 with 4 dogs shows the other one.
            var canAchieve = wealthManager.Level.Value>wealthManager.HouseInfoDictionary.Count;
            canAchieveTip.SetActive(canAchieve);
            cannotAchieveTip.SetActive(!canAchieve);
        }

        /// <summary>
        /// 设置领取狗狗的相关信息
        /// </summary>
        public void SetAchieveInfo(int l)
        {
            achieveLevel = l;
            var spendText = spendTrs.Find("Text").GetComponent<Text>();
            var boneIcon = spendTrs.Find("BoneImg").gameObject;
            var canIcon = spendTrs.Find("CanImg").gameObject;
            // A value outside 0 to 2 matches no case and leaves the texts and icons from the
            // previous call.
            switch (l)
            {

                case 0:
                    titleText.text = "普通抽取";
                    achieveTypeText.text = "普通、稀有";
                    awardToyText.text = "5-10个";
                    spendText.text = 6000.ToString();
                    boneIcon.SetActive(true);
                    canIcon.SetActive(false);
                    break;
                case 1:
                    titleText.text = "高級抽取";
                    achieveTypeText.text = "普通、稀有、超稀有";
                    awardToyText.text = "5-20个";
                    spendText.text = 600.ToString(); 
                    boneIcon.SetActive(false);
                    canIcon.SetActive(true);
                    break;
                case 2:
                    titleText.text = "活动抽取";
                    achieveTypeText.text = "普通、稀有、超稀有";
                    awardToyText.text = "10-40个";
                    spendText.text = 1200.ToString();
                    boneIcon.SetActive(false);
                    canIcon.SetActive(true);
                    break;

            }
        }

        public void OnAchieveIntroduceClick()
        {
            var achieveIntroducePanel = (AchieveIntroduce)PushPanel(UiPanelType.AchieveIntroduce);
            // The introduce panel receives the same tier that this panel is showing.
            achieveIntroducePanel.SetAchieveLevel(achieveLevel);
        }
    }
}
