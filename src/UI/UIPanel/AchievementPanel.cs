/*
 * Builds and refreshes the achievement list panel. On the first ShowBox, one item is spawned under
 * itemRoot for each config entry. Every ShowBox then rebinds each child by its position to saved
 * state and config: the claim button, completed-level images, progress bar, award preview and
 * label. Clicking an enabled button grants the award, levels the achievement up and calls ShowBox
 * again to redraw. Each refresh ends with TaskProgressComplete.
 */
using System;
using Assets.Scripts.Achievement;
using Assets.Scripts.ConfigData;
using Assets.Scripts.Wealth;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class AchievementPanel:UiPanelBase
    {
        public Transform itemRoot;

        private AchievementManager achievementManager;
        private ConfigDataManager configDataManager;
        private WealthManager wealthManager;
        public override void OnInit()
        {
            achievementManager = FindObjectOfType<AchievementManager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            wealthManager = FindObjectOfType<WealthManager>();
        }

        /// <summary>
        /// Items are spawned only once; later calls reuse the existing children.
        /// </summary>
        private bool isSpawnItem;
        public override void ShowBox()
        {
            base.ShowBox();
            var configDic = configDataManager.AchievementDictionary;
            var saveDic = achievementManager.AchievementStateDictionary;
            if (!isSpawnItem) {
                isSpawnItem = true;
                var item = Resources.Load<Transform>("Items/AchievementItem");
                foreach (var key in configDic.Keys) {
                    var newItem = Instantiate(item, itemRoot, false);
                    var inputData = configDic[key];
                    var description = newItem.Find("Description").GetComponent<Text>();
                    description.text = inputData.Description;
                }
            }
            for (int i = 0; i < itemRoot.childCount; i++) {
                var item = itemRoot.GetChild(i);
                var button = item.Find("AchieveButton").GetComponent<Button>();
                // Child i maps to achievement id i + 1, so config keys must run from 1 upward in
                // the same order the dictionary gives them.
                var index = i + 1;
                var state = saveDic[index];
                var configData = configDic[index];
                //可以领取奖励
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => {
                    var wealthName = configData.GetAwardWealthName(state.CompleteLevel);
                    var count = configData.GetAwardCount(state.CompleteLevel);
                    switch (wealthName) {
                        case "AchieveScore":
                            wealthManager.AddAchieveScore(count);
                            break;
                        case "Bone":
                            wealthManager.AddBone(count);
                            break;
                        case "Can":
                            wealthManager.AddCan(count);
                            break;
                        case "Heart":
                            wealthManager.AddHeart(count);
                            break;
                        case "Toy":
                            wealthManager.AddToy(count);
                            break;
                    }
                    // Wealth names that match no case grant nothing, but the achievement still
                    // levels up.
                    achievementManager.AchievementLevelUp(index);
                    ShowBox();
                });
                var imgRoot = item.Find("ItemImg");
                // Shows the first CompleteLevel images under ItemImg, so ItemImg needs at least as
                // many children as the highest level.
                for (int j = 0; j < state.CompleteLevel; j++) {
                    imgRoot.GetChild(j).gameObject.SetActive(true);
                }
                var progressText = item.Find("ProgressText").GetComponent<Text>();
                var progressSlider = item.Find("ProgressSlider").GetComponent<Slider>();
                var progress = state.Progress;
                var completeCount = configData.GetCompleteCount(state.CompleteLevel);
                // The float cast avoids integer division: progress 3 of 10 gives 0.3, not 0.
                progressSlider.value = (float) progress/completeCount;
                progressText.text = string.Format("{0}/{1}", progress, completeCount);
                var canFinish = progress >= completeCount;
                // Level 5 is the cap; at the cap the button stays disabled even when progress is
                // met.
                var finishMax = state.CompleteLevel >= 5;
                var completeButton = canFinish&&!finishMax;

                var buttonT = button.transform;
                var awardImg = buttonT.Find("AwardImg").GetComponent<Image>();
                awardImg.sprite = configData.GetAwardSprite(state.CompleteLevel);
                awardImg.SetNativeSize();
                var countText = buttonT.Find("Count").GetComponent<Text>();
                countText.text = configData.GetAwardCount(state.CompleteLevel).ToString();
                var btnText = buttonT.Find("Text").GetComponent<Text>();
                // The label reads claimable, finished at the cap, or not yet reached, matching the
                // interactable state set below.
                if (completeButton) {
                    btnText.text = "可領取";
                } else {
                    if (finishMax) {
                        btnText.text = "已完成";
                    } else {
                        btnText.text = "未達成";
                    }
                }

                button.interactable = completeButton;
            }
            achievementManager.TaskProgressComplete();
        }
    }
}
