/*
 * Saves and restores the player's game state in Unity PlayerPrefs, and handles time spent offline
 * and the change to a new day. OnInit must run first to find the other managers. LoadGameData then
 * reads the stored values into the fields through Load and pushes them into the wealth, house,
 * production, baby-farm and audio managers. SaveGameData pulls the current values back from those
 * managers into the same fields before Save writes them out. Houses and babies are stored as
 * LitJson arrays, and a separate JSON object under the PrefsJson key backs the PlayerPrefsGet/Set
 * helpers. One frame after a load or a resume, LateLoadData applies the offline seconds and runs
 * the new-day checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Achievement;
using Assets.Scripts.ConfigData;
using Assets.Scripts.UI;
using Assets.Scripts.UI.UIPanel;
using LitJson;
using Assets.Scripts.Audio;
using Assets.Scripts.GameMap;
using Assets.Scripts.BabyFarm;
using Assets.Scripts.Production;
using Assets.Scripts.Wealth;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Memory
{
    public class MemoryManager : MonoBehaviour, IManagerInit
    {
        #region Field

        /// <summary>
        /// Set only at the end of LoadGameData; until then OnApplicationPause ignores resumes, so
        /// offline handling never runs on managers that have not been filled.
        /// </summary>
        private bool isLoadGameData;

        /// <summary>
        /// Whole seconds between the stored QuitTime and the moment Load ran; used for production
        /// catch-up in LoadGameData and passed to LateLoadData.
        /// </summary>
        private long offlineSeconds;

        /// <summary>
        /// Cached parse of the PrefsJson key. The PlayerPrefsSet* helpers only change this
        /// in-memory object, and their values reach PlayerPrefs only when Save serializes it.
        /// </summary>
        private JsonData prefsJd;
        #endregion

        #region Param

        #region Save

        /// <summary>
        /// The fields in this region are staging copies. Load or LoadInitData fills them,
        /// LoadGameData pushes them to the managers, SaveGameData refills them from the managers,
        /// and Save writes each one to the PlayerPrefs key of the matching name.
        /// </summary>
        private string playerName;
        private string dogComment;
        private int level;
        private int heart;
        private int bone;
        private int can;
        private int toy;
        private int achieveScore;
        /// <summary>
        /// Truncated from produceManager.AwardLeaveSeconds on save, and handed back with the
        /// offline seconds to LoadAwardSecond one frame after loading.
        /// </summary>
        private int awardLeaveSecond;
        /// <summary>
        /// The value 1 matches the default Load uses when the volume keys are missing.
        /// </summary>
        private float musicVolume = 1f;
        private float soundVolume = 1f;
        /// <summary>
        /// Defaults to 2 both in Load and in LoadInitData.
        /// </summary>
        private int babyFarmSeatCount;
        private string blackboardContent;
        #endregion

        
        private UiManager uiManager;
        private AudioManager audioManager;
        private HouseManager houseManager;
        private WealthManager wealthManager;
        private ProduceManager produceManager;
        private UnityAdsHelper unityAdsHelper;
        private StoreKitManager storeKitManager;
        private BabyFarmMamager babyFarmMamager;
        private ConfigDataManager configDataManager;
        private AchievementManager achievementManager;

        /// <summary>
        /// Load appends to this list, while SaveGameData clears it and rebuilds it from
        /// wealthManager.HouseInfoDictionary.
        /// </summary>
        private readonly List<HouseSaveData> houseDataList = new List<HouseSaveData>();
        /// <summary>
        /// The key packs Raw into x and SeatIndex into y, so each (Raw, SeatIndex) slot holds at
        /// most one baby.
        /// </summary>
        private readonly Dictionary<Vector2Int, BabyInfo> babyDataDictionary=new Dictionary<Vector2Int, BabyInfo>(); 
        #endregion
        /// <summary>
        /// Parses lazily on first access and falls back to an empty JSON object "{}" when the key
        /// was never written.
        /// </summary>
        private JsonData PrefsJd
        {
            get
            {
                if (prefsJd == null)
                {
                    prefsJd =JsonMapper.ToObject(PlayerPrefs.GetString("PrefsJson", "{}"));
                }
                return prefsJd;
            }

        }
        #region Function

        #region Save And Load

        private void Save()
        {
            // Stored as ticks (100 ns each); Load subtracts this value from the current ticks to
            // get the time spent offline.
            var nowTime = DateTime.Now;
            PlayerPrefs.SetString("QuitTime", nowTime.Ticks.ToString());
            #region 基础资料
            PlayerPrefs.SetString("PlayerName", playerName);
            PlayerPrefs.SetString("DogComment", dogComment);
            PlayerPrefs.SetInt("Level", level);
            PlayerPrefs.SetInt("Heart", heart);
            PlayerPrefs.SetInt("Bone", bone);
            PlayerPrefs.SetInt("Can", can);
            PlayerPrefs.SetInt("Toy", toy);
            PlayerPrefs.SetInt("AchieveScore", achieveScore);
            #endregion

            PlayerPrefs.SetInt("AwardLeaveSecond", awardLeaveSecond);//画面中产生收获所需时间
            PlayerPrefs.SetFloat("MusicVolume", musicVolume);
            PlayerPrefs.SetFloat("SoundVolume", soundVolume);

            PlayerPrefs.SetInt("BabyFarmSeatCount", babyFarmSeatCount);
            PlayerPrefs.SetString("BlackboardContent", blackboardContent);

            // 房屋信息列表转为JSON数组
            JsonData hSetJd = new JsonData();
            // Each house becomes one element of a JSON array, with its two friend dictionaries
            // nested as JSON objects.
            foreach (var item in houseDataList)
            {
                JsonData hData = new JsonData();
                hData["Index"] = item.Index;
                hData["PosIndex"] = item.PosIndex;
                hData["Quality"] = item.Quality;
                hData["HouseLevel"] = item.HouseLevel;
                hData["DogLevel"] = item.DogLevel;
                hData["UnlockDecorateCount"] = item.UnlockDecorateCount;
                hData["UnlockActionCount"]= item.UnlockActionCount;
                hData["HouseProduceMinute"] = item.HouseProduceMinute;

                JsonData jd1 = new JsonData();
                var dic1 = item.FriendValueDic;
                // JSON object keys must be strings, so int keys are written with ToString and Load
                // turns them back with Convert.ToInt32; for example, friend 3 is written as "3".
                foreach (var key in dic1.Keys)
                {
                    jd1[key.ToString()] = dic1[key];
                }
                hData["FriendValueDic"] = jd1;
                
                JsonData jd2 = new JsonData();
                var dic2 = item.FriendBabyDic;
                foreach (var key in dic2.Keys)
                {
                    jd2[key.ToString()] = dic2[key];
                }
                hData["FriendBabyDic"] = jd2;

                hSetJd.Add(hData);
            }
            PlayerPrefs.SetString("HouseDataList", hSetJd.ToJson());

            //房屋里BABY信息
            JsonData babySetJd = new JsonData();
            // The Vector2Int key is split into separate Raw and SeatIndex fields, because a
            // Vector2Int cannot be a JSON key.
            foreach (var pair in babyDataDictionary)
            {
                JsonData babyData = new JsonData();
                babyData["Raw"] = pair.Key.x;
                babyData["SeatIndex"] = pair.Key.y;
                babyData["BabyName"] = pair.Value.BabyName;
                babyData["Birthday"] = pair.Value.Birthday;
                babyData["ColorHexStr"] = pair.Value.ColorHexStr;
                babyData["Identity"] = pair.Value.Identity;
                babyData["ParentId1"] = pair.Value.ParentId1;
                babyData["ParentId2"] = pair.Value.ParentId2;
                babyData["Quality"] = pair.Value.Quality;
                babyData["ShapeIndex"] = pair.Value.ShapeIndex;
                babyData["StyleIndex"] = pair.Value.StyleIndex;
                babySetJd.Add(babyData);
            }
            PlayerPrefs.SetString("BabyDataDictionary", babySetJd.ToJson());

            // Clearing PauseTime makes OnApplicationPause return early until some pause time is
            // stored again.
            PlayerPrefs.SetString("PauseTime", string.Empty);
            // Reading PrefsJd parses the key if it was never touched, so PrefsJson is written back
            // even when no helper ran during the session.
            PlayerPrefs.SetString("PrefsJson",PrefsJd.ToJson());
        }
        private void Load()
        {
            // A missing QuitTime defaults to this same instant, so a first launch yields exactly 0
            // offline seconds.
            var nowTime = DateTime.Now;
            //通过记录的结束时间来计算离线时间
            var quitTime = Convert.ToInt64(PlayerPrefs.GetString("QuitTime", nowTime.Ticks.ToString()));
            var nowTime2 = nowTime.Ticks;
            // There are 10,000,000 ticks per second. Quitting two hours earlier gives
            // 72,000,000,000 ticks, which is 7200 seconds; integer division drops any partial
            // second.
            offlineSeconds = (nowTime2 - quitTime) / 10000000;


            #region 基础资料
            playerName = PlayerPrefs.GetString("PlayerName");
            dogComment = PlayerPrefs.GetString("DogComment");
            // Only Level has a non-zero default, 1; the other counters read as 0 when their keys
            // are absent.
            level = PlayerPrefs.GetInt("Level",1);
            heart = PlayerPrefs.GetInt("Heart");
            bone = PlayerPrefs.GetInt("Bone");
            can = PlayerPrefs.GetInt("Can");
            toy = PlayerPrefs.GetInt("Toy");
            achieveScore = PlayerPrefs.GetInt("AchieveScore");
            #endregion

            awardLeaveSecond = PlayerPrefs.GetInt("AwardLeaveSecond");
            musicVolume = PlayerPrefs.GetFloat("MusicVolume",1f);
            soundVolume = PlayerPrefs.GetFloat("SoundVolume",1f);

            babyFarmSeatCount = PlayerPrefs.GetInt("BabyFarmSeatCount",2);
            blackboardContent = PlayerPrefs.GetString("BlackboardContent","黑板是吸收知识的地方!");

            #region 房屋
            string houseDataListStr = PlayerPrefs.GetString("HouseDataList");
            // A missing or empty key skips house parsing, so the list stays empty on a fresh
            // install.
            if (!string.IsNullOrEmpty(houseDataListStr))
            {
                JsonData jd = JsonMapper.ToObject(houseDataListStr);
                foreach (JsonData item in jd)
                {
                    var index = Constant.CastInt(item["Index"]);
                    var houseData = new HouseSaveData(index)
                    {
                        PosIndex = Constant.CastInt(item["PosIndex"]),
                        Quality = Constant.CastInt(item["Quality"]),
                        HouseLevel = Constant.CastInt(item["HouseLevel"]),
                        DogLevel = Constant.CastInt(item["DogLevel"]),
                        UnlockDecorateCount = Constant.CastInt(item["UnlockDecorateCount"]),
                        UnlockActionCount = Constant.CastInt(item["UnlockActionCount"]),
                        HouseProduceMinute = Constant.CastInt(item["HouseProduceMinute"]),
                    };

                    // Either friend dictionary may be absent from an entry; the house's dictionary
                    // is then left as HouseSaveData's constructor set it.
                    if (Constant.IsContainKey(item, "FriendValueDic"))
                    {
                        IDictionary jd1 = item["FriendValueDic"];
                        foreach (var key in jd1.Keys)
                        {
                            int friendIndex = Convert.ToInt32(key);
                            int friendValue = Constant.CastInt((JsonData)jd1[key]);
                            houseData.FriendValueDic[friendIndex] = friendValue;
                        }
                    }

                    if (Constant.IsContainKey(item, "FriendBabyDic"))
                    {
                        IDictionary jd2 = item["FriendBabyDic"];
                        foreach (var key in jd2.Keys)
                        {
                            int friendIndex = Convert.ToInt32(key);
                            var info = jd2[key].ToString();
                            houseData.FriendBabyDic[friendIndex] = info;
                        }
                    }


                    houseDataList.Add(houseData);
                }
            }
            #endregion
            #region 房屋内BABY数据

            string babyDicJson = PlayerPrefs.GetString("BabyDataDictionary");
            // As with houses, an absent key leaves babyDataDictionary unchanged.
            if (!string.IsNullOrEmpty(babyDicJson))
            {
                JsonData jd = JsonMapper.ToObject(babyDicJson);
                foreach (JsonData item in jd)
                {
                    var raw = Constant.CastInt(item["Raw"]);
                    var seatIndex = Constant.CastInt(item["SeatIndex"]);
                    var identity = item["Identity"].ToString();
                    var babyName = item["BabyName"].ToString();
                    var birthday = item["Birthday"].ToString();
                    var colorHexStr = item["ColorHexStr"].ToString();
                    var parentId1 = Constant.CastInt(item["ParentId1"]);
                    var parentId2 = Constant.CastInt(item["ParentId2"]);
                    var quality = Constant.CastInt(item["Quality"]);
                    var shapeIndex = Constant.CastInt(item["ShapeIndex"]);
                    var styleIndex = Constant.CastInt(item["StyleIndex"]);

                    var key = new Vector2Int(raw, seatIndex);
                    var info = new BabyInfo
                    {
                        BabyName = babyName,
                        Birthday = birthday,
                        ColorHexStr = colorHexStr,
                        Identity = identity,
                        ParentId1 = parentId1,
                        ParentId2 = parentId2,
                        Quality = quality,
                        ShapeIndex = shapeIndex,
                        StyleIndex = styleIndex,
                    };
                    // Dictionary.Add throws an ArgumentException if two saved entries share the
                    // same Raw and SeatIndex.
                    babyDataDictionary.Add(key, info);
                }
            }
            #endregion
        }
        #endregion



        //载入
        public void OnInit()
        {
            // OnInit must run before LoadGameData or SaveGameData, because both dereference these
            // references. FindObjectOfType returns null when no such component is active in the
            // scene.
            uiManager = FindObjectOfType<UiManager>();
            audioManager = FindObjectOfType<AudioManager>();
            houseManager = FindObjectOfType<HouseManager>();
            wealthManager = FindObjectOfType<WealthManager>();
            produceManager = FindObjectOfType<ProduceManager>();
            unityAdsHelper = FindObjectOfType<UnityAdsHelper>();
            storeKitManager = FindObjectOfType<StoreKitManager>();
            babyFarmMamager = FindObjectOfType<BabyFarmMamager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            achievementManager = FindObjectOfType<AchievementManager>();
          }

        public void LoadGameData()
        {
            Load();
            audioManager.MusicVolume = musicVolume;
            audioManager.SoundVolume = soundVolume;
            wealthManager.PlayerName.Value = playerName;
            wealthManager.DogComment.Value = dogComment;
            wealthManager.Level.Value = level;
            wealthManager.Heart.Value = heart;
            wealthManager.Bone.Value = bone;
            wealthManager.Can.Value = can;
            wealthManager.Toy.Value = toy;
            wealthManager.AchieveScore.Value = achieveScore;
            wealthManager.BabyFarmSeatCount = babyFarmSeatCount;
            babyFarmMamager.BlackboardContent.Value = blackboardContent;
            // Each house goes to three managers in turn; produceManager also receives
            // offlineSeconds so it can account for the time away.
            foreach (var item in houseDataList)
            {
                wealthManager.LoadHouseInfo(item);
                houseManager.LoadHouse(item.PosIndex,item.Index,item.UnlockDecorateCount);
                produceManager.LoadHouse(item, offlineSeconds);
            }
            foreach (var pair in babyDataDictionary)
            {
                babyFarmMamager.LoadDogBaby(pair.Value,pair.Key.x,pair.Key.y);
            }
            // Offline rewards and day rollover are deferred by one frame; the flag is set straight
            // after scheduling, so resumes from then on are handled.
            LateLoadData(offlineSeconds);
            isLoadGameData = true;
        }

        /// <summary>
        /// 更新新的一天数据
        /// </summary>
        private void LoadNewDayData()
        {
            // Works on DayOfYear. OfflineDay defaults to yesterday, so a first launch takes the
            // consecutive-day branch with a ContinuousDay of 1, while EnterGameDay reads 0.
            var nowTime = DateTime.Now;
            //获取记录的时间天数
            int offlineDay = PlayerPrefs.GetInt("OfflineDay", nowTime.AddDays(-1).DayOfYear);
            int enterGameDay = PlayerPrefs.GetInt("EnterGameDay");
            int continuousDay = PlayerPrefs.GetInt("ContinuousDay", 1);

            if (offlineDay != nowTime.DayOfYear)
            {
                PlayerPrefs.SetInt("OfflineDay", nowTime.DayOfYear);

                // Only an exactly consecutive day continues the streak; any gap restarts it at day 1.
                if (offlineDay == nowTime.AddDays(-1).DayOfYear)
                {
                    // The streak panel shows the stored ContinuousDay, which is the day number the
                    // previous visit saved for today.
                    var dayAward =
                        (ContinuousDayAward) uiManager.ShowBox(UiPanelType.ContinuousDayAward);
                    dayAward.SetNewPlayerAward(continuousDay);

                    // The new-player panel appears only during the first seven entry days and only
                    // while the streak is at most seven.
                    if (enterGameDay <= 7 && continuousDay <= 7)
                    {
                        var newPlayerAward =
                            (NewPlayerDayAward) uiManager.ShowBox(UiPanelType.NewPlayerDayAward);
                        newPlayerAward.SetNewPlayerAward(continuousDay);
                    }

                    // This caps the streak at 28 days: a value of 28 is reset to 0, so 1 is stored
                    // and the next day starts the cycle again.
                    if (continuousDay >= 28f)
                    {
                        continuousDay = 0;
                    }

                    // Stores tomorrow's streak number; it is used only if the player comes back on
                    // the very next day.
                    PlayerPrefs.SetInt("ContinuousDay", continuousDay + 1);
                }
                else
                {
                    // A gap shows day 1 again and, as above, stores the next day, 2.
                    PlayerPrefs.SetInt("ContinuousDay", 2);

                    var dayAward = (ContinuousDayAward)uiManager.ShowBox(UiPanelType.ContinuousDayAward);
                    dayAward.SetNewPlayerAward(1);
                }
                //每日秘闻
                int todayNewsIndex =
                    enterGameDay % configDataManager.EveryDayNewsData.Count;
                // Skipped on the first entry day (EnterGameDay 0). The news index cycles through
                // the list: with 10 entries, EnterGameDay 13 shows index 3. The Playnews flag
                // marks that entry as seen.
                if (enterGameDay > 0)
                {
                    var everyDayNewsPanelBox =
                        (EveryDayNewsPanel)uiManager.ShowBox(UiPanelType.EveryDayNewsPanel);
                    everyDayNewsPanelBox.SetNewsInfo(todayNewsIndex, false);
                    PlayerPrefs.SetInt("Playnews" + todayNewsIndex, 1);

                    //弹出评论打分框
                    storeKitManager.GoToComment();
                }

                // EnterGameDay counts distinct days on which the game was entered, not calendar
                // days since the first launch.
                PlayerPrefs.SetInt("EnterGameDay", enterGameDay + 1);

                /* 每日任务重置 */
                ClearDayTask();

                /* 成就日任务记录读取 */
                LoadAchievementDayTask();

                /* 每天设置得分最高的小狗过一天并获得相应奖励 */
                //得分排除遗产狗
                int index;
                // The int overload of Random.Range excludes the maximum, so indices 0 to 30 are
                // drawn again until one is not in ExceptAchieveDogIndex.
                do
                {
                    index = Random.Range(0, 31);
                } while (Constant.ExceptAchieveDogIndex.Contains(index));
                PlayerPrefs.SetInt("TodayScoreAchieveDogIndex", index);
                wealthManager.TodayScoreAchieveDogIndex = index;
            }
            else
            {
                // On the same day the stored dog index is restored, and the task progress is
                // reloaded without being cleared.
                wealthManager.TodayScoreAchieveDogIndex = PlayerPrefs.GetInt("TodayScoreAchieveDogIndex");
                LoadAchievementDayTask();
            }

        }

        //新玩家初始化数据
        public void LoadInitData()
        {
            // Only fills the staging fields and PlayerPrefs. playerName, heart and achieveScore
            // keep their current values, and no manager is updated here.
            dogComment = "狗狗们還不太了解你";
            level = 2;

            bone = 500;
            can = 100;
            toy = 20;

            babyFarmSeatCount = 2;
            blackboardContent = "黑板是吸收知识的地方!";

            // The starter houses use indices 1 and 2, at position indices 37 and 30.
            var house1Data = new HouseSaveData(1)
            {
                PosIndex = 37,
                Quality = 0,
                HouseLevel = 1,
                DogLevel = 1,
                UnlockDecorateCount = 0,
                UnlockActionCount = 1,
                HouseProduceMinute = 0
                };

            var house2Data = new HouseSaveData(2)
            {
                PosIndex = 30,
                Quality = 0,
                HouseLevel =1,
                DogLevel = 1,
                UnlockDecorateCount = 0,
                UnlockActionCount = 1,
                HouseProduceMinute = 0
            };
            houseDataList.Add(house1Data);
            houseDataList.Add(house2Data);
            //存储 因为是新玩家 有点开引导或游戏过程中有使用prefs储存的自动布局
            Save();
        }

        public void SaveGameData()
        {
            //同步属性信息
            playerName = wealthManager.PlayerName.Value;
            dogComment = wealthManager.DogComment.Value;
            level = wealthManager.Level.Value;
            heart = wealthManager.Heart.Value;
            bone = wealthManager.Bone.Value;
            can = wealthManager.Can.Value;
            toy = wealthManager.Toy.Value;
            achieveScore = wealthManager.AchieveScore.Value;
            // The cast truncates the fractional seconds, for example 59.8 becomes 59.
            awardLeaveSecond = (int)produceManager.AwardLeaveSeconds;

            babyFarmSeatCount = wealthManager.BabyFarmSeatCount;
            blackboardContent = babyFarmMamager.BlackboardContent.Value;
            musicVolume = audioManager.MusicVolume;
            soundVolume = audioManager.SoundVolume;

            // Both collections are cleared before being rebuilt, so houses and babies that no
            // longer exist are not saved again.
            houseDataList.Clear();
            //获取房间list的信息
            foreach (var houseIndex in wealthManager.HouseInfoDictionary.Keys)
            {
                var houseInfo = wealthManager.HouseInfoDictionary[houseIndex];
                // GetProduceMinute is truncated to whole minutes, so 12.9 is saved as 12 and the
                // fraction is lost across the save.
                var houseData = new HouseSaveData(houseIndex)
                {
                    PosIndex = houseManager.GetHousePos(houseIndex),
                    HouseLevel = houseInfo.HouseLevel,
                    DogLevel = houseInfo.DogLevel,
                    HouseProduceMinute = (int)produceManager.GetProduceMinute(houseIndex),
                    Quality = houseInfo.Quality,
                    UnlockActionCount = houseInfo.UnlockDogActionCount,
                    UnlockDecorateCount = houseInfo.UnlockDecorateIndex,
                    FriendValueDic = houseInfo.FriendValueDic,
                    FriendBabyDic = houseInfo.FriendBabyDic,
                };
                houseDataList.Add(houseData);
            }

            babyDataDictionary.Clear();

            foreach (var baby in babyFarmMamager.DogBabyDictionary.Values)
            {
                // The key is rebuilt from each baby's Raw and SeatIndex; two babies in the same
                // slot would make Add throw.
                Vector2Int key = new Vector2Int(baby.Raw,baby.SeatIndex);
                BabyInfo info = baby.Info;
                babyDataDictionary.Add(key,info);
            }  

            //保存每日任务信息
            SaveAchievementDayTask();

            //保存数据
            Save();

        }

        /// <summary>
        /// 清空每日任务记录
        /// </summary>
        public void ClearDayTask()
        {
            // Only the fourteen daily-task keys are zeroed. The achievement manager sees the
            // change only when LoadAchievementDayTask reads them, which LoadNewDayData does
            // straight after.
            for (int i = 1; i <= 14; i++)
            {
                PlayerPrefs.SetInt("EveryDayTaskProgress" + i, 0);
                PlayerPrefs.SetInt("EveryDayTaskComplete" + i, 0);
            }
        }

        /// <summary>
        /// 储存成就日任务记录
        /// </summary>
        public void SaveAchievementDayTask()
        {
            //每日任务
            for (int i = 1; i <= 14; i++)
            {
                // Reads keys 1 to 14 by indexer, so EveryDayTaskDictionary must hold all of them
                // or a KeyNotFoundException is thrown.
                var taskDictionary = achievementManager.EveryDayTaskDictionary;

                PlayerPrefs.SetInt("EveryDayTaskProgress" + (i), taskDictionary[i].Progress);
                PlayerPrefs.SetInt("EveryDayTaskComplete" + (i), taskDictionary[i].IsComplete ? 1 : 0);
            }

            //成就进度
            for (int i = 1; i <= 13; i++)
            {
                // Achievements 1 to 13 store both their progress and their completed level.
                var achievementDictionary = achievementManager.AchievementStateDictionary;
                PlayerPrefs.SetInt("AchievementProgress" + i, achievementDictionary[i].Progress);
                PlayerPrefs.SetInt("AchievementLevel" + i, achievementDictionary[i].CompleteLevel);
            }

            //精英犬组完成状态
            for (int i = 1; i <= 11; i++)
            {
                // Dog groups 1 to 11 store 1 if their award has been received and 0 otherwise.
                var isReceive = achievementManager.DogGroupAwardStateDictionary[i];
                PlayerPrefs.SetInt("DogGroup" + i, isReceive ? 1 : 0);
            }
        }

        /// <summary>
        /// 读取储存的成就日任务记录
        /// </summary>
        public void LoadAchievementDayTask()
        {
            //载入当天每日任务信息
            for (int i = 1; i <= 14; i++)
            {
                // Missing keys read as 0, so a task with no record loads as incomplete with no
                // progress.
                int progress = PlayerPrefs.GetInt("EveryDayTaskProgress" + (i), 0);
                bool isComplete = PlayerPrefs.GetInt("EveryDayTaskComplete" + (i), 0) == 1;

                achievementManager.LoadEveryDayTaskProgress(i, isComplete, progress);
            }

            // Runs once, after all fourteen daily tasks are loaded and before the achievement
            // progress is loaded.
            achievementManager.TaskProgressComplete();

            for (int i = 1; i <= 13; i++)
            {
                int process = PlayerPrefs.GetInt("AchievementProgress" + i, 0);
                int level = PlayerPrefs.GetInt("AchievementLevel" + i, 0);

                achievementManager.LoadAchievementProgress(i, level, process);
            }

            for (int i = 1; i <= 11; i++)
            {
                bool isReceive = PlayerPrefs.GetInt("DogGroup" + i, 0) == 1;
                achievementManager.DogGroupAwardStateDictionary[i] = isReceive;
            }
        }

        /// <summary>
        /// Unity passes true when the app pauses and false when it resumes; only resumes after the
        /// game data has loaded go on to the offline handling.
        /// </summary>
        private void OnApplicationPause(bool ispause)
        {
            if (ispause||!isLoadGameData) return;
            var nowTime = DateTime.Now;
            var pauseTime = PlayerPrefs.GetString("PauseTime");
            if (string.IsNullOrEmpty(pauseTime)) return;
            // Both times are reduced to whole seconds before they are subtracted.
            var pauseSeconds = Convert.ToInt64(pauseTime) / 10000000;
            var nowSeconds = nowTime.Ticks / 10000000;
            var offSeconds = nowSeconds - pauseSeconds;
            LateLoadData(offSeconds);
        }

        private void LateLoadData(long offSeconds)
        {
            // TimerFrame(1) fires after one frame; AddTo(this) disposes the subscription if this
            // component is destroyed first.
            Observable.TimerFrame(1).Subscribe(_ =>
            {
                produceManager.LoadAwardSecond(awardLeaveSecond, offSeconds);
                produceManager.LoadOfflineFriendValue(offSeconds);
                ShowOfflineAwardHeart(offSeconds);
                // The day rollover runs last, after the production catch-up and the offline reward
                // panel.
                LoadNewDayData();
            }).AddTo(this);
        }

        /// <summary>
        /// Needs the ad helper to be ready and more than an hour offline. It awards 2 hearts per
        /// whole minute, up to 600: 7200 seconds gives 120 minutes and 240 hearts, and the cap is
        /// reached at 300 minutes.
        /// </summary>
        private void ShowOfflineAwardHeart(long offlineSecondes)
        {
            if (!unityAdsHelper.IsReady()) return;
            if (offlineSecondes <= 3600) return;
            long take = offlineSecondes / 60;
            long awardCount = take * 2;
            if (awardCount > 600)
            {
                awardCount = 600;
            }
            var offlineAwardPanel =
                (OfflineAwardPanel) uiManager.ShowBox(UiPanelType.OfflineAwardPanel);
            offlineAwardPanel.SetAwardHeartCount((int)awardCount);
        }
        #endregion

        #region 外部调用
        #region PlayerPrefs
        /// <summary>
        /// These helpers read and write the in-memory PrefsJd only; Save persists them under
        /// PrefsJson.
        /// </summary>
        public void PlayerPrefsSetBool(string key,bool v)
        {
            PrefsJd[key] = v;
        }

        public bool PlayerPrefsGetBool(string key, bool defaultValue = false)
        {
            // The stored value is parsed from its string form; an absent key returns defaultValue.
            bool rtn = Constant.IsContainKey(PrefsJd, key) ? Convert.ToBoolean(PrefsJd[key].ToString()) : defaultValue;
            return rtn;
        }


        public void PlayerPrefsSetString(string key,string v)
        {
            PrefsJd[key] = v;
        }

        public string PlayerPrefsGetString(string key, string defaultValue = "")
        {
            string rtn = Constant.IsContainKey(PrefsJd, key) ? PrefsJd[key].ToString() : defaultValue;
            return rtn;
        }

        public void PlayerPrefsSetInt(string key,int v=0)
        {
            PrefsJd[key] = v;
        }

        public int PlayerPrefsGetInt(string key, int defaultValue)
        {
            // An absent key returns defaultValue; a present one goes through Constant.CastInt.
            int rtn = Constant.IsContainKey(PrefsJd, key) ?Constant.CastInt(PrefsJd[key]) : defaultValue;
            return rtn;
        }

        public void PlayerPrefsSetDouble(string key,double v=0)
        {
            PrefsJd[key] = v;
        }

        public double PlayerPrefsGetDouble(string key, double defaultValue)
        {
            // Like the bool getter, the value is parsed from its string form.
            double rtn = Constant.IsContainKey(PrefsJd, key) ?Convert.ToDouble(PrefsJd[key].ToString()) : defaultValue;
            return rtn;

        }
        #endregion
        #endregion

    }
}
