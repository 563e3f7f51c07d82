/*
 * Holds one placed house's state: its index, dog quality, house and dog levels, unlock counts, and
 * two tables keyed by the other house indices, one of relation values and one of baby names. A new
 * record starts with house and dog at level 1, one dog action unlocked, decoration index 0, every
 * relation at 0 and every baby name empty.
 */
namespace Assets.Scripts.Wealth
{
    using System.Collections.Generic;
    using UnityEngine;

    public class HouseInfo
    {
        public HouseInfo(int index, int quality)
        {
            HouseIndex = index;
            Quality = quality;
            HouseLevel = 1;
            DogLevel = 1;
            UnlockDecorateIndex = 0;
            UnlockDogActionCount = 1;
            FriendValueDic = new Dictionary<int, int>();
            // Indices 1 to 30 are filled and this house's own index is skipped, so a house never
            // holds an entry for itself.
            for (int i = 1; i <= 30; ++i)
            {
                if (index == i)
                {
                    continue;
                }
                FriendValueDic[i] = 0;
            }
            FriendBabyDic = new Dictionary<int, string>();
            for (int i = 1; i <= 30; ++i)
            {
                if (index == i)
                {
                    continue;
                }
                FriendBabyDic[i] = string.Empty;
            }
        }

        public int HouseIndex
        {
            get;
            private set;
        }

        public int HouseLevel
        {
            get;
            set;
        }

        /// <summary>
        ///狗等级
        /// </summary>
        public int DogLevel
        {
            get;
            set;
        }

        /// <summary>
        /// 已解锁的装饰的索引
        /// </summary>
        public int UnlockDecorateIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 解锁狗交互的动作个数
        /// </summary>
        public int UnlockDogActionCount
        {
            get;
            set;
        }

        /// <summary>
        /// 狗的品质
        /// </summary>
        public int Quality
        {
            get;
            set;
        }

        /// <summary>
        /// 狗关系值（HouseIndex为key, dogRelationValue为value）
        /// </summary>
        public Dictionary<int, int> FriendValueDic
        {
            get;
            set;
        }

        public Dictionary<int, string> FriendBabyDic
        {
            get;
            set;
        }

        /// <summary>
        /// 最多是100
        ///  0表示绝交
        /// </summary>
        public void ChangeFriendValue(int key, int v, bool isAdd)
        {
            // The own index and any key outside 1 to 30 are absent, so the add path throws
            // KeyNotFoundException for them, while the set path would insert a new key.
            if (isAdd)
            {
                // Add mode offsets and then clamps: 95 with v 10 gives 100, and 3 with v -5 gives
                // 0; set mode clamps v alone.
                FriendValueDic[key] = Mathf.Clamp(FriendValueDic[key] + v, 0, 100);
            }
            else
            {
                FriendValueDic[key] = Mathf.Clamp(v, 0, 100);
            }
        }
    }
}
