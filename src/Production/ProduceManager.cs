/*
 * Tracks bone production for each house and runs several timed game events. OnInit finds the other
 * managers and subscribes to wealth level-up events. Houses are then registered through AddHouse
 * or LoadHouse into a dictionary keyed by house index, which the other methods read. Update
 * advances four independent timers: every 30 seconds each house's produce minutes grow by 0.5,
 * every second the dog-game and award countdowns tick, and every hour friend values are settled.
 * Offline time is folded in on load and when the app resumes from pause. OnInit must therefore run
 * before any load method or Update.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Achievement;
using Assets.Scripts.ConfigData;
using Assets.Scripts.GameMap;
using Assets.Scripts.Memory;
using Assets.Scripts.Wealth;
using UnityEngine;

namespace Assets.Scripts.Production
{
    public class ProduceManager:MonoBehaviour,IManagerInit
    {
        private HouseManager houseManager;
        private WealthManager wealthManager;
        private ConfigDataManager configDataManager;
        private AchievementManager achievementManager;

        /// <summary>
        /// Keyed by house index. AddHouse and LoadHouse use Add, so a repeated index throws. The
        /// level-up handlers and most getters index it directly, so an unregistered index throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<int, ProduceInfo> produceDictionary;

        /// <summary>
        /// Once a house's produce minutes exceed this, it is flagged with idea 0 through
        /// SetCanHarvestOrDogIdea.
        /// </summary>
        private const float MAX_PRODUCE_MINUTE = 5f;

        private const float INTERVAL_HOUSE_TIME = 30f;
        /// <summary>
        /// Starts above the 30-second interval, so the first Update already runs a production tick.
        /// </summary>
        private float houseTimer = 60;


        private float friendTimer;
        /// <summary>
        /// One hour in seconds, used for the hourly friend-value settlement.
        /// </summary>
        private float INTERVAL_FRIEND_TIME = 3600f;

        private const float INTERVAL_DOG_GAME_TIME = 1f;
        private float dogGameTimer;

        private const float INTERVAL_AWARD_TIME = 1f;
        private float awardTimer;

        public float DogGameWaitSecond { get; set; }
        public float AwardLeaveSeconds { get; set; }
        public void OnInit()
        {
            produceDictionary = new Dictionary<int, ProduceInfo>();
            houseManager = FindObjectOfType<HouseManager>();
            wealthManager = FindObjectOfType<WealthManager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            achievementManager = FindObjectOfType<AchievementManager>();
            // Both handlers index the dictionary directly, so the house must be registered before
            // a level-up event for it arrives.
            wealthManager.OnHouseLevelUp += (index, lv) =>
            {
                produceDictionary[index].HouseLevel = lv;
            };
            wealthManager.OnDogLevelUp += (index, lv) =>
            {
                produceDictionary[index].DogLevel = lv;
            };
        }

        public void AddHouse(int index, int quatity)
        {
            var info = new ProduceInfo(index, quatity);
            produceDictionary.Add(index, info);
        }

        public void LoadHouse(HouseSaveData saveData, long offlineSeconds)
        {
            // Integer division drops partial minutes: 150 offline seconds add 2 minutes.
            var offlineMinute = (int)(offlineSeconds / 60);
            var info = new ProduceInfo(saveData.Index, saveData.Quality)
            {
                HouseLevel = saveData.HouseLevel,
                DogLevel = saveData.DogLevel,
                ProduceMinute = saveData.HouseProduceMinute + offlineMinute
            };
            produceDictionary.Add(saveData.Index, info);
        }

        public void LoadAwardSecond(int awardLeave, long offlineSeconds)
        {
            AwardLeaveSeconds = awardLeave;
            // Offline time is subtracted and the result clamped at zero: 600 seconds left with 900
            // offline gives 0.
            AwardLeaveSeconds -= offlineSeconds;
            if (AwardLeaveSeconds < 0)
            {
                AwardLeaveSeconds = 0;
            }
        }

        public void LoadOfflineFriendValue(long offlineSeconds)
        {
            // Only whole hours count, and each one runs the full random settlement: 7300 offline
            // seconds give 2 runs.
            var hourChange = offlineSeconds / 3600;
            for (int i = 0; i < hourChange; i++)
            {
                OnFriendValueChangePreHour();
            }
        }

        private void Update()
        {
            houseTimer += Time.deltaTime;
            dogGameTimer += Time.deltaTime;
            awardTimer += Time.deltaTime;
            friendTimer += Time.deltaTime;

            // Each timer resets to 0 instead of subtracting its interval, so the part of a frame
            // past the interval is dropped.
            if (friendTimer > INTERVAL_FRIEND_TIME) {
                OnFriendValueChangePreHour();
                friendTimer = 0;
            }
            if (houseTimer > INTERVAL_HOUSE_TIME) {
                foreach (var index in produceDictionary.Keys) {
                    var info = produceDictionary[index];
                    // Adding 0.5 every 30 seconds makes ProduceMinute track real minutes. Once it
                    // is above 5, the house is flagged again on every later tick while it stays
                    // above the limit.
                    info.ProduceMinute += 0.5f;
                    if (info.ProduceMinute > MAX_PRODUCE_MINUTE) {
                        houseManager.SetCanHarvestOrDogIdea(index, 0);
                    }
                }
                houseTimer = 0;
            }
            if (dogGameTimer > INTERVAL_DOG_GAME_TIME) {
                DogGameWaitSecond += 1;
                // The counter grows by one per second, so a game is chosen on the tick where it
                // reaches 11, then restarts from 0.
                if (DogGameWaitSecond > 10) {
                    DogGameWaitSecond = 0;
                    // Float Random.Range includes both ends. The chances work out to game 1 at
                    // 40%, game 2 at 15% (0.4 to 0.55), game 3 at 35% (0.55 to 0.9) and game 4 at
                    // 10%.
                    var randNum = Random.Range(0f, 1f);
                    var gameIndex = 0;
                    if (randNum < 0.4f) {
                        gameIndex = 1;
                    } else if (randNum < 0.55f) {
                        gameIndex = 2;
                    } else if (randNum < 0.9f) {
                        gameIndex = 3;
                    } else {
                        gameIndex = 4;
                    }
                    // The chosen game is sent to one house index taken from the dictionary keys
                    // through RandomElement.
                    int index = produceDictionary.Keys.RandomElement();
                    houseManager.SetCanHarvestOrDogIdea(index, gameIndex);
                }
                dogGameTimer = 0;
            }
            if (awardTimer > INTERVAL_AWARD_TIME) {
                // The countdown stops at zero; PickupAward restarts it at 3600.
                if (AwardLeaveSeconds > 0) {
                    AwardLeaveSeconds -= 1;
                }
                awardTimer = 0;
            }
        }



        /// <summary>
        /// 每小时对所有好友进行友好度结算
        /// </summary>
        private void OnFriendValueChangePreHour()
        {
            var houseInfoDic = wealthManager.HouseInfoDictionary;
            var houseAreaDic = houseManager.HouseAreaDictionary;
            // The house keys are copied so the loop works on a fixed list of indices.
            var indexList = houseInfoDic.Keys.ToList();
            for (int i = 0; i < indexList.Count; i++) {
                int index = indexList[i];
                // Finds the map area that holds this house. First throws InvalidOperationException
                // if no area holds it.
                var area = houseAreaDic.Values.First(area1 => area1.House && area1.House.HouseIndex == index);
                // Each neighbouring area with a house raises friendship by a random 2 to 30, since
                // the integer Random.Range excludes its maximum.
                foreach (var a in area.ExtendList) {
                    if (!a.House) {
                        continue;
                    }
                    var key = a.House.HouseIndex;
                    var value = Random.Range(2, 31);
                    houseInfoDic[index].ChangeFriendValue(key, value, true);
                }
                // Every friend entry, including the neighbours just raised, then loses 2.
                // Neighbours net between 0 and 28 per hour, and all other friends drift down by 2.
                var friendDic = houseInfoDic[index].FriendValueDic;
                // The keys are copied so writes to FriendValueDic during the loop cannot
                // invalidate an enumerator.
                var friendKeyList = friendDic.Keys.ToList();
                for (int j = 0; j < friendKeyList.Count; j++) {
                    int friendKey = friendKeyList[j];
                    houseInfoDic[index].ChangeFriendValue(friendKey, -2, true);
                }
            }
        }

        public void PickupAward()
        {
            // Restarts the one-hour award countdown that Update ticks down.
            AwardLeaveSeconds = 3600;
        }

        public int OnHarvestBoneClick(int index)
        {
            // The same harvested amount is credited as bones and reported to daily task 2 and
            // achievement 7.
            var result = produceDictionary[index].HarvestBone();
            wealthManager.AddBone(result);
            
            achievementManager.SetEveryDayTaskProgress(2, result);
            achievementManager.SetAchievementProgress(7, result);
            return result;
        }

        public float GetProduceMinute(int index)
        {
            // The only getter that tolerates an unregistered index; it returns 0 instead of
            // throwing.
            if (!produceDictionary.ContainsKey(index)) {
                return 0;
            }
            var info = produceDictionary[index];
            return info.ProduceMinute;
        }

        public int GetDogGameAwardHeartBase(int index, int gameIndex)
        {
            var info = produceDictionary[index];
            var aa = ConfigDataManager.GetQualityStr(info.Quatity);
            // The config key is the quality string, then "AwardHeartBase", then the game index;
            // game 3 ends in "AwardHeartBase3".
            var key = aa + "AwardHeartBase" + gameIndex;
            var awardHeartBase = Constant.CastInt(configDataManager.DogGameAward[key]);
            return awardHeartBase;
        }

        public int GetHouseProduceBone(int index, int lv, bool isSpeed)
        {
            var info = produceDictionary[index];
            // isSpeed chooses the hourly rate for level lv; otherwise it returns the most bones
            // the house can store at that level.
            return isSpeed ? info.GetProduceBonePreHour(lv) : info.GetMaxProduceBone(lv);
        }

        private void OnApplicationPause(bool ispause)
        {
            // Only the resume call (ispause false) does any work here.
            if (ispause) {
                return;
            }
            {
                var timeNow = System.DateTime.Now;
                var pauseTimeInStr = PlayerPrefs.GetString("PauseTime");
                if (string.IsNullOrEmpty(pauseTimeInStr)) {
                    return;
                }
                var pauseTime = System.Convert.ToInt64(pauseTimeInStr);
                // DateTime ticks are 100 ns each, so dividing by 10,000,000 turns both times into
                // whole seconds.
                var pauseSeconds = pauseTime/10000000L;
                var nowSeconds = timeNow.Ticks/10000000L;
                var offlineSeconds = nowSeconds - pauseSeconds;
                // The whole offline time goes into the dog-game counter, so a resume after more
                // than 10 seconds triggers a game on the next one-second tick.
                DogGameWaitSecond += offlineSeconds;
                // Float division keeps partial minutes here, unlike LoadHouse: 90 seconds add 1.5.
                var offlineMinute = offlineSeconds / 60f;
                {
                    foreach (var index in produceDictionary.Keys) {
                        var info = produceDictionary[index];
                        info.ProduceMinute += offlineMinute;
                        if (info.ProduceMinute > MAX_PRODUCE_MINUTE) {
                            houseManager.SetCanHarvestOrDogIdea(index, 0);
                        }
                    }
                }
            }
        }
    }
}
