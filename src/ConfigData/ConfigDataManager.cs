/*
 * Loads every JSON config table from Resources once and keeps it for the rest of the game, along
 * with sprite caches that fill as sprites are requested. OnInit must run before anything else on
 * this object, because it creates every cache and dictionary. The achievement, daily task and dog
 * group parsing inside OnInit already calls GetWealthSprite, which relies on the wealth cache
 * created at its top. Tables that need per-row work are wrapped in data classes keyed by their
 * Index or Level field, and the rest stay as raw JsonData. The two count getters build a column
 * name from quality, target and currency and read it from the stored raw rows.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.ConfigData
{
    public class ConfigDataManager : MonoBehaviour, IManagerInit
    {
        /// <summary>
        /// Sprite caches, one per Resources folder: each is filled on first request and never
        /// cleared, and a null result from a failed load is stored like any other value.
        /// </summary>
        private Dictionary<int, Sprite> dogSpriteDictionary;
        private Dictionary<int, Sprite> houseSpriteDictionary;
        private Dictionary<int, Sprite> dogshadowSpriteDictionary;
        private Dictionary<string, Sprite> wealthSpriteDictionary;
        private Dictionary<int, Sprite> dogBabyBodySpriteDictionary;
        private Dictionary<string, Sprite> dogBabyHeadOverSpriteDictionary;
        private Dictionary<int, Sprite> dogBabyHeadBottomSpriteDictionary;

        /// <summary>
        /// Keyed by each row's Level field, not by its position in the file.
        /// </summary>
        public Dictionary<int, UpLevelData> UpLevelDictionary { get; private set; }
        /// <summary>
        /// UnlockDictionary, HouseDogInfoDictionary, EveryDayTaskDictionary, AchievementDictionary
        /// and DogGroupDictionary are all keyed by each row's Index field.
        /// </summary>
        public Dictionary<int, UnlockData> UnlockDictionary { get; private set; }
        public Dictionary<int, HouseDogData> HouseDogInfoDictionary { get; private set; }
        public Dictionary<int, EveryDayTaskData> EveryDayTaskDictionary { get; private set; }
        public Dictionary<int, AchievementData> AchievementDictionary { get; private set; }
        public Dictionary<int, DogGroupData> DogGroupDictionary { get; private set; }
        /// <summary>
        /// Holds the PurchasingItem table; the parsed JsonData is exposed through its IDictionary
        /// interface so it can be looked up by key.
        /// </summary>
        public IDictionary PurchasingDic { get; private set; }
        /// <summary>
        /// Raw tables kept as parsed JsonData, with no per-row conversion.
        /// </summary>
        public JsonData DogGameAward { get; set; }
        public JsonData DialogData { get; set; }
        public JsonData DogCommentData { get; set; }
        public JsonData EveryDayNewsData { get; set; }
        public JsonData NewPlayerDayAwardData { get; set; }
        public JsonData ContinuousDayAwardData { get; set; }
        public JsonData VisiteEventData { get; set; }
        public JsonData BabyCommentData { get; set; }

        /// <summary>
        /// Resources.Load returns null for a missing asset, so a missing or misnamed config file
        /// fails here on .text rather than later.
        /// </summary>
        public void OnInit()
        {
            // The wealth cache must exist before the daily task, achievement and dog group loops
            // below, which call GetWealthSprite.
            dogSpriteDictionary = new Dictionary<int, Sprite>();
            houseSpriteDictionary = new Dictionary<int, Sprite>();
            dogshadowSpriteDictionary = new Dictionary<int, Sprite>();
            wealthSpriteDictionary = new Dictionary<string, Sprite>();
            dogBabyBodySpriteDictionary = new Dictionary<int, Sprite>();
            dogBabyHeadOverSpriteDictionary = new Dictionary<string, Sprite>();
            dogBabyHeadBottomSpriteDictionary = new Dictionary<int, Sprite>();

            UpLevelDictionary = new Dictionary<int, UpLevelData>();
            var jsonText = Resources.Load<TextAsset>("Config/LevelUp").text;
            var levelUpJd = JsonMapper.ToObject(jsonText);
            // Reads exactly MAX_LEVEL_HOUSE rows by position, so the LevelUp array needs at least
            // that many entries; any extra rows are ignored.
            for (int i = 0; i < Constant.MAX_LEVEL_HOUSE; i++)
            {
                var itemJd = levelUpJd[i];
                var upLevelData = new UpLevelData(itemJd);
                // Dictionary.Add throws on a repeated key, so two rows with the same Level here,
                // or the same Index in the loops below, stop initialization.
                UpLevelDictionary.Add(upLevelData.Level, upLevelData);
            }

            UnlockDictionary = new Dictionary<int, UnlockData>();
            jsonText = Resources.Load<TextAsset>("Config/Unlock").text;
            var unlockJd = JsonMapper.ToObject(jsonText);
            // The other tables are read whole; the cast to IEnumerable lets foreach walk the
            // elements of the root JsonData array.
            foreach (JsonData itemJd in (IEnumerable)unlockJd)
            {
                var unlockData = new UnlockData(itemJd);
                UnlockDictionary.Add(unlockData.Index, unlockData);
            }

            HouseDogInfoDictionary = new Dictionary<int, HouseDogData>();
            jsonText = Resources.Load<TextAsset>("Config/HouseDogInfo").text;
            var houseDogJd = JsonMapper.ToObject(jsonText);
            foreach (JsonData itemJd in (IEnumerable)houseDogJd)
            {
                var houseDogData = new HouseDogData(itemJd);
                HouseDogInfoDictionary.Add(houseDogData.Index, houseDogData);
            }

            jsonText = Resources.Load<TextAsset>("Config/DogGameAward").text;
            DogGameAward = JsonMapper.ToObject(jsonText);
            jsonText = Resources.Load<TextAsset>("Config/Dialog").text;
            DialogData = JsonMapper.ToObject(jsonText);
            jsonText = Resources.Load<TextAsset>("Config/DogComment").text;
            DogCommentData = JsonMapper.ToObject(jsonText);
            jsonText = Resources.Load<TextAsset>("Config/EveryDayNews").text;
            EveryDayNewsData = JsonMapper.ToObject(jsonText);
            jsonText = Resources.Load<TextAsset>("Config/PurchasingItem").text;
            PurchasingDic = JsonMapper.ToObject(jsonText);
            jsonText = Resources.Load<TextAsset>("Config/NewPlayerDayAward").text;
            NewPlayerDayAwardData = JsonMapper.ToObject(jsonText);
            jsonText = Resources.Load<TextAsset>("Config/ContinuousDayAward").text;
            ContinuousDayAwardData = JsonMapper.ToObject(jsonText);

            EveryDayTaskDictionary = new Dictionary<int, EveryDayTaskData>();
            jsonText = Resources.Load<TextAsset>("Config/EveryDayTask").text;
            var taskJd = JsonMapper.ToObject(jsonText);
            foreach (JsonData itemJd in (IEnumerable)taskJd)
            {
                var taskData = new EveryDayTaskData();
                // The icon path is built from the row's TaskSprite string; a missing icon leaves
                // TaskSprite null without an error.
                taskData.TaskSprite = Resources.Load<Sprite>("TaskIcon/" + itemJd["TaskSprite"]);
                taskData.TaskName = itemJd["TaskName"].ToString();
                taskData.Description = itemJd["Description"].ToString();
                taskData.CompleteCount = Constant.CastInt(itemJd["CompleteCount"]);
                // Award is a wealth name and a count joined by '_': a value of the form Name_20
                // gives AwardWealthName Name and AwardCount 20.
                var awardParts = itemJd["Award"].ToString().Split('_');
                taskData.AwardWealthName = awardParts[0];
                taskData.AwardSprite = GetWealthSprite(awardParts[0]);
                taskData.AwardCount = int.Parse(awardParts[1]);
                var index = Constant.CastInt(itemJd["Index"]);
                EveryDayTaskDictionary.Add(index, taskData);
            }

            AchievementDictionary = new Dictionary<int, AchievementData>();
            jsonText = Resources.Load<TextAsset>("Config/Achievement").text;
            var achievementJd = JsonMapper.ToObject(jsonText);
            foreach (JsonData itemJd in (IEnumerable)achievementJd)
            {
                var achievementData = new AchievementData();
                // The raw row is kept because AchievementData reads CompleteCountN and AwardN per
                // tier when asked; only the five award sprites are resolved here.
                achievementData.AchievementJd = itemJd;
                achievementData.Description = itemJd["Description"].ToString();
                // Only the wealth name before '_' is used here; the counts are parsed later by
                // AchievementData.GetAwardCount.
                var awardParts = itemJd["Award1"].ToString().Split('_');
                achievementData.AwardSprite1 = GetWealthSprite(awardParts[0]);
                awardParts = itemJd["Award2"].ToString().Split('_');
                achievementData.AwardSprite2 = GetWealthSprite(awardParts[0]);
                awardParts = itemJd["Award3"].ToString().Split('_');
                achievementData.AwardSprite3 = GetWealthSprite(awardParts[0]);
                awardParts = itemJd["Award4"].ToString().Split('_');
                achievementData.AwardSprite4 = GetWealthSprite(awardParts[0]);
                awardParts = itemJd["Award5"].ToString().Split('_');
                achievementData.AwardSprite5 = GetWealthSprite(awardParts[0]);
                var index = Constant.CastInt(itemJd["Index"]);
                AchievementDictionary.Add(index, achievementData);
            }

            DogGroupDictionary = new Dictionary<int, DogGroupData>();
            jsonText = Resources.Load<TextAsset>("Config/DogGroupAward").text;
            var dogGroupJd = JsonMapper.ToObject(jsonText);
            foreach (JsonData itemJd in (IEnumerable)dogGroupJd)
            {
                var dogGroupData = new DogGroupData();
                // The raw row is kept alongside the parsed fields, as with achievements.
                dogGroupData.DogGroupJd = itemJd;
                dogGroupData.GroupName = itemJd["GroupName"].ToString();
                var awardParts = itemJd["Award"].ToString().Split('_');
                var wealthName = awardParts[0];
                dogGroupData.AwardCount = int.Parse(awardParts[1]);
                dogGroupData.AwardWealthName = wealthName;
                dogGroupData.AwardSprite = GetWealthSprite(wealthName);
                dogGroupData.CompleteCount = Constant.CastInt(itemJd["CompleteCount"]);
                var index = Constant.CastInt(itemJd["Index"]);
                DogGroupDictionary.Add(index, dogGroupData);
            }

            jsonText = Resources.Load<TextAsset>("Config/VisiteEvent").text;
            VisiteEventData = JsonMapper.ToObject(jsonText);
            jsonText = Resources.Load<TextAsset>("Config/BabyComment").text;
            BabyCommentData = JsonMapper.ToObject(jsonText);
        }

        /// <summary>
        /// Loads from WealthImg on the first request for a name and serves later calls from the
        /// cache. A name with no sprite caches null, so it is never reloaded. A null name throws
        /// from the dictionary lookup.
        /// </summary>
        public Sprite GetWealthSprite(string wealtName)
        {
            if (wealthSpriteDictionary.ContainsKey(wealtName))
            {
                return wealthSpriteDictionary[wealtName];
            }
            var sprite = Resources.Load<Sprite>("WealthImg/" + wealtName);
            wealthSpriteDictionary.Add(wealtName, sprite);
            return sprite;
        }

        /// <summary>
        /// Same cache-then-load pattern over HouseMini, keyed by index; the sprite file name is the
        /// index number itself.
        /// </summary>
        public Sprite GetHouseSprite(int index)
        {
            if (houseSpriteDictionary.ContainsKey(index))
            {
                return houseSpriteDictionary[index];
            }
            var sprite = Resources.Load<Sprite>("HouseMini/" + index);
            houseSpriteDictionary.Add(index, sprite);
            return sprite;
        }

        /// <summary>
        /// Same pattern over the DogMini folder.
        /// </summary>
        public Sprite GetDogSprite(int index)
        {
            if (dogSpriteDictionary.ContainsKey(index))
            {
                return dogSpriteDictionary[index];
            }
            var sprite = Resources.Load<Sprite>("DogMini/" + index);
            dogSpriteDictionary.Add(index, sprite);
            return sprite;
        }

        /// <summary>
        /// Same pattern over the DogShadow folder.
        /// </summary>
        public Sprite GetDogShadowSprite(int index)
        {
            if (dogshadowSpriteDictionary.ContainsKey(index))
            {
                return dogshadowSpriteDictionary[index];
            }
            var sprite = Resources.Load<Sprite>("DogShadow/" + index);
            dogshadowSpriteDictionary.Add(index, sprite);
            return sprite;
        }

        /// <summary>
        /// Cached by the full resource path, so each head and style pair is its own entry: head 3
        /// with style 1 loads DogBaby/HeadOver/3_1.
        /// </summary>
        public Sprite GetDogBabyHeadOverSprite(int headIndex, int styleIndex)
        {
            var path = string.Format("DogBaby/HeadOver/{0}_{1}", headIndex, styleIndex);
            if (dogBabyHeadOverSpriteDictionary.ContainsKey(path))
            {
                return dogBabyHeadOverSpriteDictionary[path];
            }
            var sprite = Resources.Load<Sprite>(path);
            dogBabyHeadOverSpriteDictionary.Add(path, sprite);
            return sprite;
        }

        public Sprite GetDogBabyHeadBottomSprite(int index)
        {
            if (dogBabyHeadBottomSpriteDictionary.ContainsKey(index))
            {
                return dogBabyHeadBottomSpriteDictionary[index];
            }
            var sprite = Resources.Load<Sprite>("DogBaby/HeadBottom/" + index);
            dogBabyHeadBottomSpriteDictionary.Add(index, sprite);
            return sprite;
        }

        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        /// DOG_BABY_BODY_COUNT - 1 (0 to 11). Each drawn index is cached like the other sprites.
        /// </summary>
        public Sprite RandomDogBabyBodySprite()
        {
            var index = Random.Range(0, Constant.DOG_BABY_BODY_COUNT);
            if (dogBabyBodySpriteDictionary.ContainsKey(index))
            {
                return dogBabyBodySpriteDictionary[index];
            }
            var sprite = Resources.Load<Sprite>("DogBaby/SeatBody/" + index);
            dogBabyBodySpriteDictionary.Add(index, sprite);
            return sprite;
        }

        /// <summary>
        /// Builds a column name from quality, target and currency and reads it from the raw Unlock
        /// row for lv. For example, quality 1, isDog true and moneyType 2 give FewDogAwardCan. An
        /// lv with no row throws KeyNotFoundException.
        /// </summary>
        public int GetUnlockConfigCount(int lv, int quality, bool isDog, int moneyType)
        {
            var unlockData = UnlockDictionary[lv];
            var qualityStr = GetQualityStr(quality);
            var typeStr = isDog ? "Dog" : "House";
            var moneyStr = string.Empty;
            // moneyType 0, 1 and 2 map to Bone, Toy and AwardCan; any other value leaves the
            // suffix empty.
            switch (moneyType)
            {
                case 0:
                    moneyStr = "Bone";
                    break;
                case 1:
                    moneyStr = "Toy";
                    break;
                case 2:
                    moneyStr = "AwardCan";
                    break;
            }
            var key = qualityStr + typeStr + moneyStr;
            // Reads Data rather than the typed properties, so one lookup serves all eighteen
            // columns.
            return Constant.CastInt(unlockData.Data[key]);
        }

        /// <summary>
        /// Uses the same key scheme against the LevelUp row, but that table only has Bone and
        /// AwardCan columns, hence the bool. For example, quality 0, isDog false and isBone true
        /// give NormalHouseBone.
        /// </summary>
        public int GetLevelDataConfigCount(int lv, int quality, bool isDog, bool isBone)
        {
            var upLevelData = UpLevelDictionary[lv];
            var qualityStr = GetQualityStr(quality);
            var typeStr = isDog ? "Dog" : "House";
            var moneyStr = isBone ? "Bone" : "AwardCan";
            var key = qualityStr + typeStr + moneyStr;
            return Constant.CastInt(upLevelData.Data[key]);
        }

        /// <summary>
        /// Maps the quality index to the prefix used in the config column names; any value outside
        /// 0 to 2 returns an empty prefix.
        /// </summary>
        public static string GetQualityStr(int quality)
        {
            switch (quality)
            {
                case 0:
                    return "Normal";
                case 1:
                    return "Few";
                case 2:
                    return "Rare";
                default:
                    return string.Empty;
            }
        }
    }
}
