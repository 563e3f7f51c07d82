/*
 * Holds one achievement row from the Achievement config and answers per-tier questions about it.
 * ConfigDataManager fills in the raw row, the description and the five award sprites. Each getter
 * turns a zero-based current level into the next tier number, capped at ACHIEVEMENT_LEVEL_COUNT,
 * and reads that tier's CompleteCountN or AwardN column from the raw row.
 */
using LitJson;
using UnityEngine;

namespace Assets.Scripts.ConfigData
{
    public class AchievementData
    {
        public JsonData AchievementJd { get; set; }
        public string Description { get; set; }
        public Sprite AwardSprite1 { get; set; }
        public Sprite AwardSprite2 { get; set; }
        public Sprite AwardSprite3 { get; set; }
        public Sprite AwardSprite4 { get; set; }
        public Sprite AwardSprite5 { get; set; }

        /// <summary>
        /// Example: lv 2 reads CompleteCount3, while lv 5 or more stays on CompleteCount5, so a
        /// finished achievement keeps reporting its last tier.
        /// </summary>
        public int GetCompleteCount(int lv)
        {
            var newLv = lv + 1;
            if (lv >= Constant.ACHIEVEMENT_LEVEL_COUNT)
            {
                newLv = Constant.ACHIEVEMENT_LEVEL_COUNT;
            }
            return Constant.CastInt(AchievementJd["CompleteCount" + newLv]);
        }

        public Sprite GetAwardSprite(int lv)
        {
            var newLv = lv + 1;
            if (lv >= Constant.ACHIEVEMENT_LEVEL_COUNT)
            {
                newLv = Constant.ACHIEVEMENT_LEVEL_COUNT;
            }
            // A negative lv gives a tier of 0 or below, which falls to the null default.
            switch (newLv)
            {
                case 1:
                    return AwardSprite1;
                case 2:
                    return AwardSprite2;
                case 3:
                    return AwardSprite3;
                case 4:
                    return AwardSprite4;
                case 5:
                    return AwardSprite5;
                default:
                    return null;
            }
        }

        public string GetAwardWealthName(int lv)
        {
            var newLv = lv + 1;
            if (lv >= Constant.ACHIEVEMENT_LEVEL_COUNT)
            {
                newLv = Constant.ACHIEVEMENT_LEVEL_COUNT;
            }
            // An AwardN value is a wealth name and a count joined by '_', with the name first.
            var awardParts = AchievementJd["Award" + newLv].ToString().Split('_');
            return awardParts[0];
        }

        public int GetAwardCount(int lv)
        {
            var newLv = lv + 1;
            if (lv >= Constant.ACHIEVEMENT_LEVEL_COUNT)
            {
                newLv = Constant.ACHIEVEMENT_LEVEL_COUNT;
            }
            var awardParts = AchievementJd["Award" + newLv].ToString().Split('_');
            // int.Parse throws on a non-numeric count, and an award with no underscore has no part
            // at index 1.
            return int.Parse(awardParts[1]);
        }
    }
}
