/*
 * Lists dog collections, shows how many of each group's dogs the player owns, and lets each
 * group's reward be claimed once. The first ShowBox builds one row per group from prefabs and
 * wires its claim button; every ShowBox then refreshes ownership, progress and claim state from
 * the wealth and achievement managers. Claiming adds the configured currency and records the group
 * as claimed in the achievement manager, which the refresh reads back on later showings.
 */
using Assets.Scripts.ConfigData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class DogGroupAwardPanel : UiPanelBase
    {
        public Transform itemRoot;
        private bool isSpawnItem;

        private Achievement.AchievementManager achievementManager;
        private ConfigDataManager configDataManager;
        private Wealth.WealthManager wealthManager;

        public override void OnInit()
        {
            achievementManager = FindObjectOfType<Achievement.AchievementManager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            wealthManager = FindObjectOfType<Wealth.WealthManager>();
        }

        public override void ShowBox()
        {
            base.ShowBox();
            Dictionary<int, DogGroupData> groupDic = configDataManager.DogGroupDictionary;

            // Rows are built only on the first showing; later showings reuse them and only refresh
            // their contents.
            if (!isSpawnItem)
            {
                isSpawnItem = true;
                Transform itemPrefab = Resources.Load<Transform>("Items/DogGroupItem");

                foreach (int i in groupDic.Keys)
                {
                    DogGroupData dogGroupData = groupDic[i];
                    Transform item = Instantiate<Transform>(itemPrefab, itemRoot, false);
                    Text groupNameText = item.Find("GroupName").GetComponent<Text>();
                    groupNameText.text = dogGroupData.GroupName;
                    Button achieveButton = item.Find("AchieveButton").GetComponent<Button>();
                    string wealthName = dogGroupData.AwardWealthName;
                    int count = dogGroupData.AwardCount;
                    Text awardCountText = achieveButton.transform.Find("Count").GetComponent<Text>();
                    Image awardImage = achieveButton.transform.Find("AwardImg").GetComponent<Image>();
                    awardCountText.text = count.ToString();
                    awardImage.sprite = dogGroupData.AwardSprite;

                    // Copies the key so each button's closure marks its own group as claimed.
                    int index = i;
                    achieveButton.onClick.AddListener(() =>
                    {
                        // A wealth name outside these five adds nothing, yet the button is still
                        // disabled and the group still marked as claimed.
                        switch (wealthName)
                        {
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

                        achieveButton.interactable = false;
                        Text awardStateText = achieveButton.transform.Find("Text").GetComponent<Text>();
                        awardStateText.text = "已領取";
                        achievementManager.DogGroupAwardStateDictionary[index] = true;
                    });

                    Transform dogItemPrefab = Resources.Load<Transform>("Items/DogGroupDogItem");
                    Transform dogItemRoot = item.Find("DogItemRoot");

                    // Creates one slot per dog needed to complete the group; the refresh below
                    // fills these slots in order.
                    for (int j = 1; j <= dogGroupData.CompleteCount; j++)
                    {
                        Instantiate<Transform>(dogItemPrefab, dogItemRoot, false);
                    }
                }
            }

            // Row i is matched to group key i+1, so group keys are expected to run 1, 2, 3 and so
            // on, in the order the dictionary listed them when the rows were built.
            for (int i = 0; i < itemRoot.childCount; i++)
            {
                Transform item = itemRoot.GetChild(i);
                int index = i + 1;
                DogGroupData dogGroupData = groupDic[index];
                int dogCurrentCount = 0;
                Transform dogItemRoot = item.Find("DogItemRoot");

                for (int j = 0; j < dogGroupData.CompleteCount; j++)
                {
                    // Slot j reads field DogIndex1 when j is 0, DogIndex2 when j is 1, and so on.
                    int dogIndex = Constant.CastInt(dogGroupData.DogGroupJd["DogIndex" + (j + 1)]);
                    Transform dogItem = dogItemRoot.GetChild(j);
                    Image headImg = dogItem.Find("HeadImg").GetComponent<Image>();
                    GameObject lockObj = dogItem.Find("lock").gameObject;
                    Text qualityText = dogItem.Find("QualityText").GetComponent<Text>();
                    Text dogNameText = dogItem.Find("DogNameText").GetComponent<Text>();
                    HouseDogData houseDogData = configDataManager.HouseDogInfoDictionary[dogIndex];

                    // A dog counts as owned when the player's house info has an entry for it; an
                    // unowned dog gets a shadow sprite and a lock but still shows its quality and
                    // name.
                    if (wealthManager.HouseInfoDictionary.ContainsKey(dogIndex))
                    {
                        dogCurrentCount++;
                        headImg.sprite = configDataManager.GetDogSprite(dogIndex);
                        lockObj.SetActive(false);
                        qualityText.text = houseDogData.Quality;
                        dogNameText.text = houseDogData.DogName;
                    }
                    else
                    {
                        headImg.sprite = configDataManager.GetDogShadowSprite(dogIndex);
                        lockObj.SetActive(true);
                        qualityText.text = houseDogData.Quality;
                        dogNameText.text = houseDogData.DogName;
                    }
                }

                Text progressText = item.Find("ProgressText").GetComponent<Text>();
                progressText.text = string.Format("{0}/{1}", dogCurrentCount, dogGroupData.CompleteCount);

                Button achieveButton = item.Find("AchieveButton").GetComponent<Button>();
                // Example: a group of 3 with 2 owned shows 2/3, a disabled button and the
                // unfinished label. With 3 owned and unclaimed, the button is enabled with the
                // claimable label. Once claimed, it stays disabled and the progress text is
                // replaced by the finished label.
                bool isAchieve = dogCurrentCount >= dogGroupData.CompleteCount;
                bool isAward = achievementManager.DogGroupAwardStateDictionary[index];
                bool canAward = isAchieve && !isAward;
                achieveButton.interactable = canAward;
                Text stateText = achieveButton.transform.Find("Text").GetComponent<Text>();

                if (!isAchieve)
                {
                    stateText.text = "未完成";
                }
                else if (canAward)
                {
                    stateText.text = "可領取";
                }
                else
                {
                    stateText.text = "已領取";
                    progressText.text = "完成";
                }
            }
        }
    }
}
