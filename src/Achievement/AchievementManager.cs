/*
 * Holds progress for fourteen daily tasks, thirteen achievements and eleven dog-group reward
 * flags, and reports through callbacks whether anything can be claimed. Stored values come in
 * through the Load methods and gameplay increments through the Set methods. Both paths end in a
 * scan, TaskProgressComplete or CheckAchievementProgressOk, which compares progress with
 * thresholds from ConfigDataManager and raises one bool. OnInit must run first, because it creates
 * the dictionaries and finds the configuration manager that every scan reads.
 */
using Assets.Scripts.ConfigData;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Achievement
{
    public class AchievementManager : MonoBehaviour, IManagerInit
    {
        /// <summary>
        /// 配置管理器
        /// </summary>
        ConfigDataManager configDataManager;

        /// <summary>
        /// 每日任务数据字典
        /// </summary>
        public Dictionary<int, DayTaskData> EveryDayTaskDictionary { get; set; }

        /// <summary>
        /// 成就状态类向量数据字典
        /// </summary>
        public Dictionary<int, AchievementState> AchievementStateDictionary { get; set; }

        /// <summary>
        /// 排行榜狗组领取奖励状态bool字典
        /// </summary>
        public Dictionary<int, bool> DogGroupAwardStateDictionary { get; set; }

        /// <summary>
        /// 天数任务被完成事件，int表示要显示的任务完成数
        /// </summary>
        public Action<int> OnTaskComplete { get; set; }

        /// <summary>
        /// 日常任务某个进度达成
        /// </summary>
        public Action<bool> OnTaskProgressComplete { get; set; }

        /// <summary>
        /// 成就进度更新事件
        /// </summary>
        public Action<bool> OnAchievementComplete { get; set; }

        /// <summary>
        /// Keys start at 1, not 0. The counts 14 and 13 must match keys in ConfigDataManager's task
        /// and achievement dictionaries, because each scan looks up every key from here in those
        /// dictionaries and an absent key throws KeyNotFoundException.
        /// </summary>
        public void OnInit()
        {
            // Found by type in the scene, so a ConfigDataManager must already exist when OnInit
            // runs.
            configDataManager = FindObjectOfType<ConfigDataManager>();
            EveryDayTaskDictionary = new Dictionary<int, DayTaskData>();
            for (int i = 1; i <= 14; i++)
            {
                DayTaskData dayTaskData = new DayTaskData();
                EveryDayTaskDictionary.Add(i, dayTaskData);
            }
            AchievementStateDictionary = new Dictionary<int, AchievementState>();
            for (int i = 1; i <= 13; i++)
            {
                AchievementState achievementState = new AchievementState();
                AchievementStateDictionary.Add(i, achievementState);
            }

            DogGroupAwardStateDictionary = new Dictionary<int, bool>();
            for (int i = 1; i <= 11; i++)
            {
                DogGroupAwardStateDictionary.Add(i, false);
            }
        }

        /// <summary>
        /// 读取数据进度
        /// </summary>
        /// <param name="taskIndex"></param>
        /// <param name="isComplete"></param>
        /// <param name="progress"></param>
        public void LoadEveryDayTaskProgress(int taskIndex, bool isComplete, int progress)
        {
            // The indexer throws for keys outside 1..14. Values are written directly, without the
            // IsComplete early return that SetEveryDayTaskProgress uses.
            DayTaskData taskData = EveryDayTaskDictionary[taskIndex];
            taskData.Progress = progress;
            taskData.IsComplete = isComplete;
            if (isComplete)
            {
                // A restored completed task goes through TaskComplete, so the completed-count
                // callback and the claimable scan fire for it just as they do during play.
                TaskComplete(taskIndex);
            }
        }

        /// <summary>
        /// 更新完成度
        /// </summary>
        /// <param name="taskIndex"></param>
        /// <param name="progress"></param>
        public void SetEveryDayTaskProgress(int taskIndex, int progress = 1)
        {
            DayTaskData taskData = EveryDayTaskDictionary[taskIndex];
            // A completed task is frozen: further progress is dropped, and no scan or callback
            // runs.
            if (taskData.IsComplete)
                return;
            //增加task的进度
            taskData.Progress += progress;
            //检查所有进度是否达成
            TaskProgressComplete();
        }

        public void TaskComplete(int taskIndex)
        {
            DayTaskData taskData = EveryDayTaskDictionary[taskIndex];
            taskData.IsComplete = true;
            // Counts every completed task, not only the one just marked. For example, with tasks 2
            // and 5 already complete, completing task 7 passes 3.
            int completelCount = EveryDayTaskDictionary.Count(task => task.Value.IsComplete);
            if (OnTaskComplete != null)
            {
                OnTaskComplete.Invoke(completelCount);
            }
            // Runs after the count callback so listeners also learn whether any other task still
            // has a reward waiting.
            TaskProgressComplete();
        }

        /// <summary>
        /// 公告有可领取的奖励
        /// </summary>
        public void TaskProgressComplete()
        {
            // Becomes true if at least one task has reached its configured CompleteCount but is
            // not yet marked complete. For example, Progress 3 with CompleteCount 3 and IsComplete
            // false sets it, while the same task with IsComplete true does not.
            bool isComplete = false;
            var taskConfigDic = configDataManager.EveryDayTaskDictionary;
            foreach (var task in EveryDayTaskDictionary)
            {
                //当前进度是否达到完成的条件
                bool isProgressCompleteOk = task.Value.Progress >= taskConfigDic[task.Key].CompleteCount;
                if (isProgressCompleteOk && !task.Value.IsComplete)
                {
                    isComplete = true;
                }
            }

            // Fires on every scan, with false as well as true, so a listener can clear its
            // indicator.
            if (OnTaskProgressComplete != null)
            {
                OnTaskProgressComplete.Invoke(isComplete);
            }
        }

        public void LoadAchievementProgress(int index, int lv, int progress)
        {
            var achievementState = AchievementStateDictionary[index];
            achievementState.CompleteLevel = lv;
            achievementState.Progress = progress;
            // Restoring an achievement immediately rescans all thirteen, so the callback fires
            // once per loaded entry.
            CheckAchievementProgressOk();
        }

        /// <summary>
        /// 更新成就进度
        /// </summary>
        /// <param name="index"></param>
        /// <param name="progress"></param>
        public void SetAchievementProgress(int index, int progress = 1)
        {
            var achievementState = AchievementStateDictionary[index];
            // Progress has no cap, and nothing here resets it when a level is gained.
            achievementState.Progress += progress;
            CheckAchievementProgressOk();
        }

        /// <summary>
        /// 检查成就的完成情况并改变状态
        /// </summary>
        private void CheckAchievementProgressOk()
        {
            bool isComplete = false;
            foreach (var achievement in AchievementStateDictionary)
            {
                var config = configDataManager.AchievementDictionary[achievement.Key];
                // The threshold depends on the current level, so the config entry supplies a
                // separate count for each level.
                int completeCount = config.GetCompleteCount(achievement.Value.CompleteLevel);
                // Level 5 is the top. An achievement at level 5 or above never counts as
                // claimable, whatever its progress.
                bool isCompleteLevelOk = achievement.Value.CompleteLevel >= 5;
                bool isProgressCompleteOk = achievement.Value.Progress >= completeCount;
                if (isProgressCompleteOk && !isCompleteLevelOk)
                {
                    isComplete = true;
                }
            }
            if (OnAchievementComplete != null)
            {
                OnAchievementComplete.Invoke(isComplete);
            }
        }

        /// <summary>
        /// Raises the stored level by one and stops at 5, matching the cap checked in
        /// CheckAchievementProgressOk. Progress is left unchanged and no scan runs here.
        /// </summary>
        public void AchievementLevelUp(int index)
        {
            var achievementState = AchievementStateDictionary[index];
            //如果达到最高等阶
            if (achievementState.CompleteLevel >= 5)
            {
                return;
            }
            achievementState.CompleteLevel++;
        }
    }

    /// <summary>
    /// Mutable per-task record held by reference in EveryDayTaskDictionary, so changes made through
    /// a fetched instance are seen by the manager.
    /// </summary>
    public class DayTaskData
    {
        /// <summary>
        /// 当前进度（有些任务是当天结束重置，有些是一直存在：一辈子完成100次吠叫）
        /// </summary>
        public int Progress { get; set; } = 0;

        /// <summary>
        /// 是否完成了整个任务
        /// </summary>
        public bool IsComplete { get; set; } = false;
    }

    /// <summary>
    /// Per-achievement record. CompleteLevel starts at 0 and AchievementLevelUp stops raising it at
    /// 5.
    /// </summary>
    public class AchievementState
    {
        /// <summary>
        /// 完成的等级
        /// </summary>
        public int CompleteLevel { get; set; } = 0;

        /// <summary>
        /// 当前进度
        /// </summary>
        public int Progress { get; set; } = 0;
    }

}
