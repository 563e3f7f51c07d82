/*
 * Lists the daily tasks and lets the player claim their rewards. On the first show, one row is
 * built per configured task, with a claim listener that grants the configured wealth and reports
 * the task to AchievementManager. Every show then refreshes each row's progress bar, text and
 * button state from AchievementManager's task data against the configured target counts. Afterward
 * it calls TaskProgressComplete.
 */
using System.Collections.Generic;
using Assets.Scripts.Achievement;
using Assets.Scripts.ConfigData;
using Assets.Scripts.Wealth;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class EveryDayTaskPanel : UiPanelBase
    {
        public Transform itemRoot;

        /// <summary>
        /// 成就管理器
        /// </summary>
        private AchievementManager achievementManager;
        /// <summary>
        /// 配置数据管理器
        /// </summary>
        private ConfigDataManager configDataManager;
        /// <summary>
        /// 财富管理器
        /// </summary>
        private WealthManager wealthManager;

        /// <summary>
        /// 是否已实例化item
        /// </summary>
        private bool isSpawnItem;

        public override void OnInit()
        {
            achievementManager = FindObjectOfType<AchievementManager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            wealthManager = FindObjectOfType<WealthManager>();
        }

        public override void ShowBox()
        {
            base.ShowBox();
            
            // Rows are built only on the first show. Later shows reuse them and just refresh their
            // progress.
            if (!isSpawnItem)
            {
                isSpawnItem = true;
            
                //实例化item
                Transform itemPrefab = Resources.Load<Transform>("Items/TaskItem");
                //任务配置表
                Dictionary<int, EveryDayTaskData> allTask = configDataManager.EveryDayTaskDictionary;
                // Rows are added under itemRoot in the dictionary's key order. The refresh loop
                // below maps child i to task key i+1, so keys must run 1, 2, 3 and so on in that
                // order.
                foreach (int key in allTask.Keys)
                {
                    // Passing false keeps the prefab's local position and scale relative to
                    // itemRoot instead of its world placement.
                    Transform spawnItem = Instantiate(itemPrefab, itemRoot, false);

                    var task = allTask[key]; //任务配置
                    Image taskImage = spawnItem.Find("Image/Image").GetComponent<Image>();
                    Text taskName = spawnItem.Find("TaskName").GetComponent<Text>();
                    Text description = spawnItem.Find("Description").GetComponent<Text>();
                    Text awardCount = spawnItem.Find("AchieveButton/Count").GetComponent<Text>();
                    Image awardImg = spawnItem.Find("AchieveButton/AwardImg").GetComponent<Image>();
                    
                    taskImage.sprite = task.TaskSprite;
                    taskName.text = task.TaskName;
                    description.text = task.Description;
                    awardCount.text = task.AwardCount.ToString();
                    awardImg.sprite = task.AwardSprite;
                    // The award image takes its sprite's native size, so the sprite's dimensions
                    // set its layout size.
                    awardImg.SetNativeSize();
                    
                    //领取按钮
                    Button achieveButton = spawnItem.Find("AchieveButton").GetComponent<Button>();
                    
                    int index = key; //新建变量防止闭包
                    achieveButton.onClick.AddListener(() =>
                    {
                        string awardType = task.AwardWealthName;
                        int count = task.AwardCount;
                        // Picks the wealth to raise by the configured name. A name not listed
                        // grants nothing, but the task is still marked complete below.
                        switch (awardType)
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
                        
                        achievementManager.SetEveryDayTaskProgress(1, 1);
                        achievementManager.TaskComplete(index);
                    
                        Text buttonText = achieveButton.transform.Find("Text").GetComponent<Text>();
                        // The button is updated in place. The next ShowBox recomputes the same
                        // state from IsComplete.
                        buttonText.text = "已領取";
                        achieveButton.interactable = false;
                    });
                }
            }

            //设置任务进度
            var allAchievementTask = achievementManager.EveryDayTaskDictionary;
            // Runs on every show, including the first, so button states reflect current progress.
            for (var i = 0; i < itemRoot.childCount; i++)
            {
                var item = itemRoot.GetChild(i);
                Text taskProgressText = item.Find("TaskProgressText").GetComponent<Text>();
                Slider progressSlider = item.Find("TaskProgressSlider").GetComponent<Slider>();

                int taskIndex = i + 1;
                // Both dictionaries must hold every key from 1 to the child count, or the indexer
                // throws KeyNotFoundException.
                DayTaskData achievementTask = allAchievementTask[taskIndex];
                EveryDayTaskData taskConfig = configDataManager.EveryDayTaskDictionary[taskIndex];
                int progress = achievementTask.Progress;

                //最大显示为数据表要求的达成目标数
                if (progress > taskConfig.CompleteCount)
                {
                    progress = taskConfig.CompleteCount;
                }

                // Progress is clamped for display only. For example, progress 7 of 5 shows "5/5"
                // and a full slider, while the claim check below still uses the raw value.
                progressSlider.value = (float) progress / taskConfig.CompleteCount;
                taskProgressText.text = string.Format("{0}/{1}", progress, taskConfig.CompleteCount);
                
                //领取按钮
                Button achieveButton = item.Find("AchieveButton").GetComponent<Button>();
                bool achieved = achievementTask.Progress >= taskConfig.CompleteCount; //是否完成了
                bool canAchieve = achieved && !achievementTask.IsComplete; //达成后领取过就不能再领取了
                Text buttonText = achieveButton.transform.Find("Text").GetComponent<Text>();
                // There are three states: claimable (reached but not claimed), claimed, and not
                // reached. Only the first leaves the button interactable.
                if (canAchieve)
                {
                    buttonText.text = "可領取";
                }
                else if (achievementTask.IsComplete)
                {
                    buttonText.text = "已領取";
                }
                else
                {
                    buttonText.text = "未達成";
                }
                achieveButton.interactable = canAchieve;
            }

            // Called once, after every row has been refreshed.
            achievementManager.TaskProgressComplete();
        }
    }
}
