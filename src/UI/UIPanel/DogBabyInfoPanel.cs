/*
 * Displays one baby dog's details and offers renaming and abandoning it. SetShowInfo draws the
 * head from shape, style and colour, names both parents, shows one flower per quality point and a
 * quality-based comment, and keeps the BabyInfo for the two button handlers, so it has to run
 * before either is clicked. Renaming is gated behind a confirmation and a fully watched ad;
 * abandoning is gated behind a confirmation and removes the baby through the farm manager.
 */
using Assets.Scripts.BabyFarm;
using Assets.Scripts.ConfigData;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class DogBabyInfoPanel : UiPanelBase
    {
        public Image photoHeadBottomImage;
        public Image photoHeadOverImage;
        public Text nicknameText;
        public Text parentNameText;
        public Text birthdayText;
        public Transform flowerRoot;
        public Text commentTitleText;
        public Text commenText;

        private UnityAdsHelper unityAdsHelper;
        private BabyFarmMamager babyFarmMamager;
        private ConfigDataManager configDataManager;
        private BabyInfo babyInfo;

        public override void OnInit()
        {
            unityAdsHelper = FindObjectOfType<UnityAdsHelper>();
            babyFarmMamager = FindObjectOfType<BabyFarmMamager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
        }

        public void SetShowInfo(BabyInfo info)
        {
            babyInfo = info;
            photoHeadBottomImage.sprite = configDataManager.GetDogBabyHeadBottomSprite(info.ShapeIndex);
            photoHeadOverImage.sprite = configDataManager.GetDogBabyHeadOverSprite(info.ShapeIndex, info.StyleIndex);
            // Only the bottom layer is tinted with the baby's colour; the over layer keeps its own
            // colours.
            photoHeadBottomImage.color = info.ColorHexStr.HexToColor();
            nicknameText.text = info.BabyName;
            HouseDogData parentDogInfo1 = configDataManager.HouseDogInfoDictionary[info.ParentId1];
            HouseDogData parentDogInfo2 = configDataManager.HouseDogInfoDictionary[info.ParentId2];
            parentNameText.text = string.Format("{0}、{1}", parentDogInfo1.DogName, parentDogInfo2.DogName);
            birthdayText.text = info.Birthday;

            // Flowers light up in child order: with Quality 3 and five children, children 0 to 2
            // are shown and 3 to 4 hidden.
            for (int i = 0; i < flowerRoot.childCount; i++)
            {
                Transform flowerTrs = flowerRoot.GetChild(i);
                flowerTrs.gameObject.SetActive(i < info.Quality);
            }

            // The comment table is indexed by the same quality value, and each entry must carry
            // "Title" and "Comment" fields.
            JsonData commentJd = configDataManager.BabyCommentData[info.Quality];
            commentTitleText.text = commentJd["Title"].ToString();
            commenText.text = commentJd["Comment"].ToString();
        }

        public void OnChangeBabyNameClick()
        {
            // When no ad is ready the player only gets a tip, and the confirmation dialog never
            // opens.
            if (!unityAdsHelper.IsReady())
            {
                TipPanel tipPanel = (TipPanel)PushPanel(UiPanelType.TipPanel);
                tipPanel.SetTip("不要太頻繁的改名哦！~");
                return;
            }

            AskTipPanel askTipPanel = (AskTipPanel)PushPanel(UiPanelType.AskTipPanel);
            System.Action sureAction = () =>
            {
                // Runs only once the ad has finished; opens the rename panel for the stored baby
                // and closes this one.
                System.Action playCompleteAction = () =>
                {
                    SetDogBabyName setDogBabyNamePanel = (SetDogBabyName)PushPanel(UiPanelType.SetDogBabyName);
                    setDogBabyNamePanel.SetBabyInfo(babyInfo);
                    HideBox();
                };

                // Any other ad outcome just shows a tip, leaving this panel open and the name
                // unchanged.
                System.Action otherAction = () =>
                {
                    TipPanel tipPanel = (TipPanel)PushPanel(UiPanelType.TipPanel);
                    tipPanel.SetTip("您跳過了广告不能改名哦！~");
                };

                unityAdsHelper.ShowAd(null, playCompleteAction, otherAction);
            };

            askTipPanel.SetSureTip("看个广告才能改名，确定要繼續吗？", sureAction, null);
        }

        public void OnAbandonBabyClick()
        {
            AskTipPanel askTipPanel = (AskTipPanel)PushPanel(UiPanelType.AskTipPanel);
            System.Action sureAction = () =>
            {
                // Removal goes by the baby's Identity, after which the panel closes because its
                // shown info no longer refers to a kept baby.
                babyFarmMamager.RemoveDogBaby(babyInfo.Identity);
                HideBox();
            };

            askTipPanel.SetSureTip("确定要遺弃這个宝宝吗？\n遺弃后将无法領回～", sureAction, null);
        }
    }
}
