/*
 * Keeps the player's name, level, hearts and currencies as UniRx ReactiveProperties, together with
 * one HouseInfo per placed house, and applies every resource change that unlocks, level-ups and
 * dog draws cause. OnInit must run before OnStart and before any other method, because it creates
 * the properties and the dictionary and finds the sibling managers. OnStart then binds Level to
 * LevelUpHeart through the config, so AddHeart leads to AddLevel, which in turn rewrites the heart
 * threshold. Spending and rewards go through the Add methods, and side effects go out to UI
 * panels, achievement and daily-task counters, and the public callbacks.
 */
namespace Assets.Scripts.Wealth
{
    using System;
    using Assets.Scripts.Achievement;
    using Assets.Scripts.ConfigData;
    using Assets.Scripts.GameMap;
    using Assets.Scripts.Memory;
    using Assets.Scripts.UI;
    using Assets.Scripts.UI.UIPanel;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;
    using UnityEngine;
    public class WealthManager : MonoBehaviour, IManagerInit, IManagerStart
    {
        /// <summary>
        /// The sibling managers below are located once in OnInit with FindObjectOfType and stay
        /// null until then.
        /// </summary>
        private AchievementManager achievementManager;

        private ConfigDataManager configDataManager;

        private MemoryManager memoryManager;

        private HouseManager houseManager;

        private UiManager uiManager;

        #region 玩家财富相关

        public ReactiveProperty<string> PlayerName
        {
            get;
            private set;
        }

        public ReactiveProperty<string> DogComment
        {
            get;
            private set;
        }

        /// <summary>
        /// 等级
        /// </summary>
        public ReactiveProperty<int> Level
        {
            get;
            private set;
        }

        /// <summary>
        /// 升级所需爱心
        /// </summary>
        public ReactiveProperty<int> LevelUpHeart
        {
            get;
            private set;
        }

        /// <summary>
        /// 爱心
        /// </summary>
        public ReactiveProperty<int> Heart
        {
            get;
            private set;
        }

        /// <summary>
        /// 骨头
        /// </summary>
        public ReactiveProperty<int> Bone
        {
            get;
            private set;
        }

        /// <summary>
        /// 罐头
        /// </summary>
        public ReactiveProperty<int> Can
        {
            get;
            private set;
        }

        /// <summary>
        /// 玩具
        /// </summary>
        /// <value>The toy.</value>
        public ReactiveProperty<int> Toy
        {
            get;
            private set;
        }

        /// <summary>
        /// 成就抽狗成功概率
        /// </summary>
        public ReactiveProperty<int> AchieveScore
        {
            get;
            private set;
        }

        /// <summary>
        /// 玩家解锁的房屋皮肤，houseIndex, skinIndex
        /// </summary>
        public Action<int, int> OnUnlockHouseDecorate
        {
            // UnlockDogOrHouse invokes it only for house unlocks, passing the house index and the
            // new unlock level; null means nobody listens.
            get;
            set;
        }

        /// <summary>
        /// 玩家狗信息
        /// </summary>
        public Dictionary<int, HouseInfo> HouseInfoDictionary
        {
            get;
            private set;
        }

        /// <summary>
        /// 狗升级，houseIndex, dogLevel
        /// </summary>
        public Action<int, int> OnDogLevelUp
        {
            // HouseOrDogLevelUp raises it after adding the levels, so the second argument is the
            // resulting dog level.
            get;
            set;
        }

        /// <summary>
        /// 房屋升级回调，houseIndex, houseLevel
        /// </summary>
        public Action<int, int> OnHouseLevelUp
        {
            // Raised in the same way for houses, carrying the resulting house level.
            get;
            set;
        }

        // 此属性是每日新闻出现时需要设置的，（大于0表示每日新闻发生了城堡狗的，不大于0表示没有）
        public int TodayScoreAchieveDogIndex
        {
            // Read only by the achieveLevel 2 draw in AchieveNewDog, where it also becomes the
            // drawn index and is looked up in HouseDogInfoDictionary.
            get;
            set;
        }

        // 娃娃农场中坐在椅子上的数量
        public int BabyFarmSeatCount
        {
            get;
            set;
        }
        #endregion

        public void OnInit()
        {
            // Created here, so PutHouse and LoadHouseInfo must not be called before OnInit.
            HouseInfoDictionary = new Dictionary<int, HouseInfo>();
            achievementManager = FindObjectOfType<AchievementManager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            memoryManager = FindObjectOfType<MemoryManager>();
            houseManager = FindObjectOfType<HouseManager>();
            uiManager = FindObjectOfType<UiManager>();
            PlayerName = new ReactiveProperty<string>();
            DogComment = new ReactiveProperty<string>("狗狗们還不太了解你");
            Level = new ReactiveProperty<int>(2);
            // Starts at int.MaxValue, so AddHeart cannot level up until OnStart replaces it with
            // the configured threshold.
            LevelUpHeart = new ReactiveProperty<int>(int.MaxValue);
            Heart = new ReactiveProperty<int>(0);
            Bone = new ReactiveProperty<int>(500);
            Can = new ReactiveProperty<int>(100);
            Toy = new ReactiveProperty<int>(20); //玩具初始化数量
            AchieveScore = new ReactiveProperty<int>(0);
        }

        public void OnStart()
        {
            // A UniRx ReactiveProperty pushes its current value to a new subscriber, so this runs
            // at once for level 2 and again after every change; UpLevelDictionary needs a key for
            // each level Level takes, such as 2 up to the cap of 30 in AddLevel.
            Level.Subscribe(lv => { LevelUpHeart.Value = configDataManager.UpLevelDictionary[lv].PlayerLevelUpHeart; });
        }

        /// <summary>
        /// 放一个房屋
        /// </summary>
        public void PutHouse(int index, int quality)
        {
            HouseInfo temp = new HouseInfo(index, quality);
            // Dictionary.Add throws if this index is already placed, and the save is then never
            // reached.
            HouseInfoDictionary.Add(index, temp);
            // Placing saves right away, whereas LoadHouseInfo does not save.
            memoryManager.SaveGameData();
        }

        public void LoadHouseInfo(HouseSaveData houseData)
        {
            // The initializer runs after the constructor, so the saved friend tables replace the
            // default-filled ones; the saved UnlockDecorateCount feeds UnlockDecorateIndex.
            HouseInfo temp = new HouseInfo(houseData.Index, houseData.Quality)
            {
                HouseLevel = houseData.HouseLevel,
                DogLevel = houseData.DogLevel,
                UnlockDecorateIndex = houseData.UnlockDecorateCount,
                UnlockDogActionCount = houseData.UnlockActionCount,
                FriendValueDic = houseData.FriendValueDic,
                FriendBabyDic = houseData.FriendBabyDic
            };
            // A duplicate index in the saved data throws ArgumentException.
            HouseInfoDictionary.Add(temp.HouseIndex, temp);
        }

        public void AddLevel()
        {
            // Level 30 is the ceiling; there only the tip appears and Level stays the same, which
            // AddHeart detects by comparing levels.
            if (Level.Value >= 30)
            {
                var tipPanel = uiManager.ShowBox(UiPanelType.TipPanel);
                ((TipPanel)tipPanel).SetTip("您的等級已達到上限，不能再升級了！");
                return;
            }
            // Incrementing Value fires the OnStart subscription, so LevelUpHeart already holds the
            // next level's threshold when this returns.
            Level.Value++;
        }

        public void AddHeart(int count)
        {
            Heart.Value += count;
            if (Heart.Value < LevelUpHeart.Value)
            {
                return;
            }
            // Captured before AddLevel because raising Level rewrites LevelUpHeart. Example: Heart
            // 90 and threshold 100; AddHeart(30) gives 120, the level rises, Heart drops to 20,
            // and the next level's threshold applies.
            var needHeart = LevelUpHeart.Value;
            // At the cap AddLevel only shows its tip, and the hearts are kept.
            var level = Level.Value;
            AddLevel();
            if (Level.Value == level)
            {
                return;
            }
            // Only one level is gained per call; any surplus above the new threshold stays in
            // Heart until the next AddHeart.
            Heart.Value -= needHeart;
            uiManager.ShowBox(UiPanelType.LevelUpPanel);
        }

        public void AddBone(int count)
        {
            // No bounds are applied; a negative count spends.
            Bone.Value += count;
        }

        public void AddCan(int count)
        {
            Can.Value += count;

            // Any negative count, whether from feeding or from a paid level 1 or 2 draw in
            // AchieveNewDog, advances daily task 5 by one whatever the amount; gains such as
            // unlock rewards do not.
            if (count < 0)
            {
                achievementManager.SetEveryDayTaskProgress(5, 1);// 记录今日喂了多少个罐头
            }
        }

        public void AddToy(int count)
        {
            Toy.Value += count;
        }

        public void AddAchieveScore(int count)
        {
            AchieveScore.Value += count;
        }

        public void UnlockDogOrHouse(int index, int lv, bool isDog)
        {
            // Unlock levels go up to 4; a larger value only logs an error and changes nothing.
            if (lv > 4)
            {
                Debug.LogError("要升级的等级超过4了！");
                return;
            }
            // The index must already be placed, otherwise KeyNotFoundException is thrown before
            // anything changes.
            var houseInfo = HouseInfoDictionary[index];
            int quality = houseInfo.Quality;
            // The last argument picks the config value: 0 for bones spent, 1 for toys spent and 2
            // for cans gained, judging by how each is used below.
            int needBone = configDataManager.GetUnlockConfigCount(lv, quality, isDog, 0);
            int needToy = configDataManager.GetUnlockConfigCount(lv, quality, isDog, 1);
            int gainCan = configDataManager.GetUnlockConfigCount(lv, quality, isDog, 2);

            if (isDog)
            {
                // The count is set to lv rather than incremented, so callers pass the target
                // unlock level.
                houseInfo.UnlockDogActionCount = lv;
                houseManager.OpenDogAction(index, lv, true);
                achievementManager.SetEveryDayTaskProgress(11, 1);
            }
            else
            {
                houseInfo.UnlockDecorateIndex = lv;
                if (OnUnlockHouseDecorate != null)
                {
                    OnUnlockHouseDecorate(index, lv);
                }
                achievementManager.SetEveryDayTaskProgress(12, 1);
            }
            // Costs are applied after the unlock without any balance check here, so affordability
            // is the caller's precondition.
            AddBone(-needBone);
            AddToy(-needToy);
            AddCan(gainCan);
        }

        public void HouseOrDogLevelUp(int index, bool isDog, int addLevel)
        {
            var houseInfo = HouseInfoDictionary[index];
            int quality = houseInfo.Quality;
            // Costs are summed level by level from the current one. Example: DogLevel 3 with
            // addLevel 2 sums the config values for levels 3 and 4, and DogLevel ends at 5.
            int lv = isDog ? houseInfo.DogLevel : houseInfo.HouseLevel;
            int costBone = 0;
            int gainCan = 0;
            for (int i = 0; i < addLevel; i++)
            {
                // true selects the bone cost and false the can reward, as the totals are used
                // below.
                costBone += configDataManager.GetLevelDataConfigCount(lv, quality, isDog, true);
                gainCan += configDataManager.GetLevelDataConfigCount(lv, quality, isDog, false);
                lv++;
            }
            // The totals are applied once after the loop; with addLevel 0 nothing is spent or
            // gained, yet the callback and the panel still fire.
            AddBone(-costBone);
            AddCan(gainCan);

            if (isDog)
            {
                houseInfo.DogLevel += addLevel;
                if (OnDogLevelUp != null)
                {
                    OnDogLevelUp(index, houseInfo.DogLevel);
                }
                // The panel receives the resulting level and the cans gained across all the added
                // levels.
                var panel = (DogLevelUpPanel)uiManager.ShowBox(UiPanelType.DogLevelUpPanel);
                panel.SetLevelUpInfo(index, houseInfo.DogLevel, gainCan);

                // Daily task 3 and achievement 10 advance by the number of levels gained, not by
                // one.
                achievementManager.SetEveryDayTaskProgress(3, addLevel);
                achievementManager.SetAchievementProgress(10, addLevel);
            }
            else
            {
                houseInfo.HouseLevel += addLevel;
                if (OnHouseLevelUp != null)
                {
                    OnHouseLevelUp(index, houseInfo.HouseLevel);
                }
                var panel = (HouseLevelUpPanel)uiManager.ShowBox(UiPanelType.HouseLevelUpPanel);
                panel.SetLevelUpInfo(index, houseInfo.HouseLevel, gainCan);

                // House level-ups feed daily task 4 and achievement 11 in the same way.
                achievementManager.SetEveryDayTaskProgress(4, addLevel);
                achievementManager.SetAchievementProgress(11, addLevel);
            }
        }

        public void AchieveNewDog(bool isfree, int achieveLevel)
        {
            // A single roll decides the quality and, at level 2, the featured-dog chance, so a
            // roll under 0.45 that takes the featured branch never reaches the quality thresholds.
            var randomNum = UnityEngine.Random.Range(0f, 1f);
            int achieveQuality = 0;//0代表普通品质
            int achieveIndex = 0;
            bool isNewsDog = false;
            // An unowned dog can be drawn only when the player level exceeds the number of placed
            // houses and a second, independent roll exceeds 0.5; otherwise GetRandomDogIndex is
            // limited to owned houses and the featured branch is off.
            bool canGainCurrentNewsDog = (Level.Value > HouseInfoDictionary.Count) && UnityEngine.Random.Range(0f, 1f) > 0.5f;
            // Any other achieveLevel charges and grants nothing and draws a common dog that scores
            // 0.
            switch (achieveLevel)
            {
                case 0:
                    // At level 0 a paid draw needs 6000 bones and adds 1 achieve score, while a
                    // free draw grants 1500 bones instead; quality is rare above 0.7, about 30
                    // percent, and never super rare.
                    if (!isfree && Bone.Value < 6000)
                    {
                        var tipPanel = (TipPanel)uiManager.ShowBox(UiPanelType.TipPanel);
                        tipPanel.SetTip("您的骨头数量不够哦~");
                        return;
                    }

                    //成就系统计算probability数值
                    if (!isfree)
                    {
                        AddBone(-6000);
                        AddAchieveScore(1);
                    }
                    else
                    {
                        AddBone(1500);
                    }
                    if (randomNum > 0.7f)
                    {
                        achieveQuality = 1;
                    }
                    break;
                case 1:
                    // Level 1 costs 600 cans with score +2, or grants 3000 bones when free; rolls
                    // up to 0.35 give common, up to 0.85 rare and above that super rare, roughly
                    // 35/50/15 percent.
                    if (!isfree && Can.Value < 600)
                    {
                        var tipPanel = (TipPanel)uiManager.ShowBox(UiPanelType.TipPanel);
                        tipPanel.SetTip("您的罐头数量不够哦~");
                        return;
                    }

                    if (!isfree)
                    {
                        AddCan(-600);
                        AddAchieveScore(2);
                    }
                    else
                    {
                        AddBone(3000);
                    }
                    if (randomNum > 0.35f && randomNum <= 0.85f)
                    {
                        achieveQuality = 1;
                    }
                    else if (randomNum > 0.85f)
                    {
                        achieveQuality = 2;
                    }

                    break;
                case 2:
                    // Level 2 costs 1200 cans with score +2, or grants 300 cans when free; without
                    // the featured dog, thresholds 0.25 and 0.65 give roughly 25/40/35 percent
                    // common, rare and super rare.
                    if (!isfree && Can.Value < 1200)
                    {
                        var tipPanel = (TipPanel)uiManager.ShowBox(UiPanelType.TipPanel);
                        tipPanel.SetTip("您的罐头数量不够哦~");
                        return;
                    }

                    if (!isfree)
                    {
                        AddCan(-1200);
                        AddAchieveScore(2);
                    }
                    else
                    {
                        AddCan(300);
                    }

                    if (canGainCurrentNewsDog && TodayScoreAchieveDogIndex > 0 && randomNum < 0.45f)
                    {
                        achieveIndex = TodayScoreAchieveDogIndex;
                        isNewsDog = true;
                        var quality = configDataManager.HouseDogInfoDictionary[achieveIndex].Quality;
                        // Quality comes from the config's text label; a label matching none of the
                        // three leaves quality at 0.
                        switch (quality)
                        {
                            case "普通":
                                achieveQuality = 0;
                                break;
                            case "稀有":
                                achieveQuality = 1;
                                break;
                            case "超稀有":
                                achieveQuality = 2;
                                break;
                        }
                        // This break leaves the outer switch and skips the threshold roll;
                        // isNewsDog then keeps GetRandomDogIndex from replacing the featured
                        // index.
                        break;
                    }

                    if (randomNum > 0.25f && randomNum <= 0.65f)
                    {
                        achieveQuality = 1;
                    }
                    else if (randomNum > 0.65f)
                    {
                        achieveQuality = 2;
                    }

                    break;
            }
            if (!isNewsDog)
            {
                achieveIndex = GetRandomDogIndex(achieveQuality, canGainCurrentNewsDog);
            }

            var achieveNewDogPanel = (AchieveNewDogPanel)uiManager.ShowBox(UiPanelType.AchieveNewDogPanel);
            // Score depends on draw level and quality: level 0 gives 5 or 10, level 1 gives 5, 10
            // or 20, and level 2 gives 10, 20 or 40.
            int score = 0;
            switch (achieveLevel)
            {
                case 0:
                    switch (achieveQuality)
                    {
                        case 0:
                            score = 5;
                            break;
                        case 1:
                            score = 10;
                            break;
                        case 2:
                            score = 0;
                            break;
                    }
                    break;
                case 1:
                    switch (achieveQuality)
                    {
                        case 0:
                            score = 5;
                            break;
                        case 1:
                            score = 10;
                            break;
                        case 2:
                            score = 20;
                            break;
                    }
                    break;
                case 2:
                    switch (achieveQuality)
                    {
                        case 0:
                            score = 10;
                            break;
                        case 1:
                            score = 20;
                            break;
                        case 2:
                            score = 40;
                            break;
                    }
                    break;
            }

            // 如果帅出了城堡正在幸福屋中的狗狗，那么改变抽出的狗的狗狗
            if (Constant.ExceptAchieveDogIndex.Contains(achieveIndex))
            {
                // The replacement comes from the owned house indices and is made after the score
                // is fixed, so the score reflects the originally drawn quality.
                achieveIndex = Constant.RandomElement(HouseInfoDictionary.Keys);
            }

            // The panel opened before the final index was known and receives it only here.
            achieveNewDogPanel.SetAchieveIndex(achieveIndex, score);

            // Achievement 8 counts every completed draw, paid or free; the early returns for
            // lacking funds do not count.
            achievementManager.SetAchievementProgress(8, 1);
        }

        private int GetRandomDogIndex(int quality, bool isCanAchieve)
        {
            string qualityName = string.Empty;
            switch (quality)
            {
                case 0:
                    qualityName = "普通";
                    break;
                case 1:
                    qualityName = "稀有";
                    break;
                case 2:
                    qualityName = "超稀有";
                    break;
            }
            List<int> dogIndexList = new List<int>();
            // Dog configs must exist for keys 1 to 30; when isCanAchieve is false only indices
            // already in HouseInfoDictionary qualify, otherwise any dog of the requested quality
            // does.
            for (int i = 1; i <= 30; i++)
            {
                var config = configDataManager.HouseDogInfoDictionary[i];
                if (config.Quality != qualityName)
                {
                    continue;
                }
                if (!isCanAchieve && !HouseInfoDictionary.ContainsKey(i))
                {
                    continue;
                }
                dogIndexList.Add(config.Index);
            }
            // The int overload of Range excludes its maximum, so each listed index is equally
            // likely.
            int randomDogIndex = UnityEngine.Random.Range(0, dogIndexList.Count);
            // An empty list falls back to the first owned house index, which needs at least one
            // placed house or First throws.
            return dogIndexList.Count == 0 ? HouseInfoDictionary.Keys.First() : dogIndexList[randomDogIndex];
        }
    }
}
