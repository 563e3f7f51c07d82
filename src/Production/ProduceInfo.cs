/*
 * Works out bone output for one house from its quality and level, and settles accumulated
 * production minutes into a harvest. GetProduceBonePreHour gives the hourly rate,
 * GetMaxProduceBone caps one harvest, and HarvestBone combines both at HouseLevel and then deducts
 * the settled minutes.
 */
using Assets.Scripts.ConfigData;
using UnityEngine;
namespace Assets.Scripts.Production
{
    /// <summary>
    /// 画面上的生产力信息
    /// </summary>
    public class ProduceInfo
    {
        public ProduceInfo(int index,int quatity)
        {
            Index = index;
            Quatity = quatity;
            HouseLevel = 1;
            DogLevel = 1;
        }

        public int Index { get; private set;}

        public int Quatity { get;private set;}

        public int HouseLevel { get; set; }
        public int DogLevel { get; set; }

        public float ProduceMinute { get; set; }

        /// <summary>
        /// The base is 200, 300 or 400 by Quatity, or 0 for any other value, plus 20 per level
        /// above 1: Famous at level 4 gives 460.
        /// </summary>
        public int GetProduceBonePreHour(int lv)
        {
            int count = 0;
            switch (Quatity)
            {
                case (int)QuatityEnum.Cheap:
                    count =200;
                    break;
                case (int)QuatityEnum.Normal:
                    count =300;
                    break;
                case (int)QuatityEnum.Famous:
                    count =400;
                    break;
            }
            return count + 20 * (lv - 1);
        }

        public int GetMaxProduceBone(int lv)
        {
            int count = 0;
            switch (Quatity)
            {
                case (int)QuatityEnum.Cheap:
                    count =2;
                    break;
                case (int)QuatityEnum.Normal:
                    count =3;
                    break;
                case (int)QuatityEnum.Famous:
                    count = 4;
                    break;
            }
            // lv/5 is integer division: Cheap at level 10 gives 380 × 2 × 3 = 2280.
            return GetProduceBonePreHour(lv) * count * (lv / 5 + 1);
        }

        /// <summary>
        /// 花掉庭院画面所产生的收益
        /// </summary>
        /// <returns>收获的骨头数量</returns>
        public int HarvestBone()
        {
            // Normal at HouseLevel 3 with 90.4 minutes gives round(1.5067 × 340) = 512, under the
            // 1020 cap; 90 minutes are deducted, leaving 0.4.
            if (ProduceMinute< 5f)
            {
                return 0;
            }
            float time = ProduceMinute / 60;
            int pre = GetProduceBonePreHour(HouseLevel);
            int get = Mathf.RoundToInt(time * pre);

            int max = GetMaxProduceBone(HouseLevel);
            if (get > max)
            {
                get = max;
            }
            //剩余画面分钟应该是现有分钟减去结算分钟
            ProduceMinute -= Mathf.RoundToInt(time * 60);
            return get;
        }

    }
}
