/*
 * Gathers game tuning constants together with extension helpers: integer and float reads from
 * LitJson nodes, a key check on JSON objects, random picking from a sequence, RGBA hex conversion
 * both ways, and percentage text. The config classes read their integer fields through CastInt,
 * while award counts split from strings use int.Parse.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;
using UnityEngine;

namespace Assets.Scripts
{
    public static class Constant
    {
        public const float MAX_ORTHOGRAPHIC_SIZE = 35;
        public const float MIN_ORTHOGRAPHIC_SIZE = 7.5f;

        public const float MAIN_MENU_WAIT_SHOW_SECONDS = 5;
        /// <summary>
        /// Also the number of LevelUp rows ConfigDataManager reads by position.
        /// </summary>
        public const int MAX_LEVEL_HOUSE = 30;
		public const int HARVEST_BONE_TIP_INTERVAL = 5;

        public const int NORMAL_PRODUCE_BONE_BASE = 200;
        public const int FEW_PRODUCE_BONE_BASE = 300;
        public const int RARE_PRODUCE_BONE_BASE = 400;
        public const int PRODUCE_BONE_RISE_RATE = 20;

        public const float DOG_GAME_TIP_SECONDS = 10;
        /// <summary>
        /// The four appear rates add up to 1.0 (0.4 + 0.15 + 0.35 + 0.1).
        /// </summary>
        public const float DOG_GAME_APPEAR_RATE_1 = 0.4f;
        public const float DOG_GAME_APPEAR_RATE_2 = 0.15f;
        public const float DOG_GAME_APPEAR_RATE_3 = 0.35f;
        public const float DOG_GAME_APPEAR_RATE_4 = 0.1f;

        public const int INIT_HOUSE_INDEX_1 = 1;
        public const int INIT_HOUSE_POS_1 = 37;
        public const int INIT_HOUSE_QUALITY_1 = 0;
        public const int INIT_HOUSE_INDEX_2 = 2;
        public const int INIT_HOUSE_POS_2 = 30;
        public const int INIT_HOUSE_QUALITY_2 = 0;
        public const int INIT_LEVEL = 2;
        public const int INIT_BONE = 500;
        public const int INIT_CAN = 100;
        public const int INIT_TOY = 20;
        public const string INIT_DOG_COMMENT = "狗狗们還不太了解你";
        public const int INIT_BABY_FARM_SEAT_COUNT = 2;

        public const int NORMAL_ARCHIEVE_SPEND_BONE = 6000;
        public const int FEW_ARCHIEVE_SPEND_CAN = 600;
        public const int RARE_ARCHIEVE_SPEND_CAN = 1200;
        public const int MAX_ACHIEVE_SCORE = 10;

        public const float WAIT_AWARD_CAN_AD_SECONDES = 300;
        public const float WAIT_AWARD_BONE_AD_SECONDES = 300;
        public const float WAIT_AWARD_HEART_AD_SECONDES = 300;
        public const float WAIT_AWARD_BUTTON_SECONDES = 3600;
        public const float CONTINUOUS_AWARD_DAYS = 28;

        public const int MAX_DOG_PLAY_GAME = 5;
        public const int EVERY_DAY_TASK_COUNT = 14;
        public const int ACHIEVEMENT_COUNT = 13;
        public const int DOG_GROUP_AWARD_COUNT = 11;
        /// <summary>
        /// Caps the tier number in AchievementData and matches its five AwardSprite slots and its
        /// Award1 to Award5 columns.
        /// </summary>
        public const int ACHIEVEMENT_LEVEL_COUNT = 5;

        public const int CHANGE_HOUSE_POS_SPEND_BONE = 900;
        public const int VISITE_FRIEND_SPEND_BONE = 520;
        public const int SEX_SPEND_BONE = 1314;
        public const int MAX_OFFLINE_AWARD_HEART = 600;

        public const int MIN_FRIEND_CHANGE_VALUE = 2;
        public const int MAX_FIREND_CHANGE_VALUE = 7;
        public const int FULL_FRIEND_VALUE = 100;
        public const int MAX_OFFLINE_FRIEND_VALUE_HOUR = 4;

        public const float NORMAL_SEX_RATE = 0.87f;
        public const float FEW_SEX_RATE = 0.8f;
        public const float RARE_SEX_RATE = 0.65f;
        public const float AD_ADD_SEX_SUCCESS = 0.2f;
        public const int SEX_FAIL_CHANGE_FRIEND_VALUE = -10;
        public const int SEX_SUCCESS_AWARD_BONE = 1000;

        /// <summary>
        /// Exclusive upper bound for the random body index, giving body sprites 0 to 11.
        /// </summary>
        public const int DOG_BABY_BODY_COUNT = 12;
        public const int BABY_FARM_SEAT_SPEND_BONE_BASE = 50000;
        public const int BABY_FARM_SEAT_SPEND_BONE_ADD = 15000;
        public const string INIT_BABYFARM_BALCKBOARD_CONTENT = "黑板是吸收知识的地方!";
        public const int DOG_BABY_HEAD_OVER_COUNT = 2;

        public static readonly int[] ExceptAchieveDogIndex = { 26, 30 };

        public static readonly string[] FriendLevelName =
        {
            "点头之交", "怦然心动", "情窦初开", "小鹿乱撞", "情投意合",
            "輾轉反侧", "意乱情迷", "情意滿滿", "与子偕老", "海枯石烂"
        };

        /// <summary>
        /// Uses LitJson's explicit int conversion, so the node must hold an integer; a float or
        /// string value throws InvalidCastException.
        /// </summary>
        public static int CastInt(this JsonData data)
        {
            return (int)data;
        }

        /// <summary>
        /// Converts through double, so the node must hold a floating value such as 2.0; an integer
        /// like 2 fails the double conversion.
        /// </summary>
        public static float CastFloat(this JsonData data)
        {
            return System.Convert.ToSingle((double)data);
        }

        /// <summary>
        /// Treats the node as an IDictionary, so it expects a JSON object. A missing key returns
        /// false, which lets callers test optional columns before indexing.
        /// </summary>
        public static bool IsContainKey(this JsonData jd, string key)
        {
            IDictionary dictionary = jd;
            return dictionary.Contains(key);
        }

        /// <summary>
        /// Copies the sequence to a list, then draws with int Random.Range, whose upper bound is
        /// exclusive, so every element can be picked. An empty sequence gives index 0, and
        /// ElementAt then throws.
        /// </summary>
        public static T RandomElement<T>(this IEnumerable<T> enumerable)
        {
            var list = enumerable.ToList();
            var index = Random.Range(0, list.Count);
            return list.ElementAt(index);
        }

        /// <summary>
        /// Produces uppercase RRGGBBAA with no leading '#': Color(1, 0.5, 0, 1) gives FF8000FF,
        /// since 127.5 rounds to 128. A component outside 0 to 1 yields more than two digits for
        /// that channel.
        /// </summary>
        public static string ToHexStr(this Color color)
        {
            var r = Mathf.RoundToInt(color.r * 255f);
            var g = Mathf.RoundToInt(color.g * 255f);
            var b = Mathf.RoundToInt(color.b * 255f);
            var a = Mathf.RoundToInt(color.a * 255f);
            var hex = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
            return hex;
        }

        /// <summary>
        /// Inverse of ToHexStr: reads the first eight characters as RRGGBBAA, so FF8000FF becomes
        /// roughly (1, 0.502, 0, 1). A leading '#' or fewer than eight characters makes byte.Parse
        /// or Substring throw.
        /// </summary>
        public static Color HexToColor(this string hex)
        {
            var br = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            var bg = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            var bb = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            var ba = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            var r = br / 255f;
            var g = bg / 255f;
            var b = bb / 255f;
            var a = ba / 255f;
            return new Color(r, g, b, a);
        }

        /// <summary>
        /// Scales by 100 and truncates toward zero: 0.876 gives 87%, and -0.5 gives -50%.
        /// </summary>
        public static string CutPointToString(this float f)
        {
            var percent = (int)(f * 100f);
            return string.Format("{0}%", percent);
        }
    }
}
