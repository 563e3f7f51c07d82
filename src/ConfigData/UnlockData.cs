/*
 * Wraps one Unlock config row as eighteen integer costs, one for each combination of quality
 * (Normal, Few, Rare), target (House, Dog) and currency (Bone, Toy, AwardCan). The property names
 * match the JSON column names exactly, which is what lets ConfigDataManager.GetUnlockConfigCount
 * build a column name from strings and read it from Data. Every value goes through
 * Constant.CastInt, so each column must hold a JSON integer.
 */
using LitJson;

namespace Assets.Scripts.ConfigData
{
    public class UnlockData
    {
        public UnlockData(JsonData jd)
        {
            // The raw row is kept for string-keyed lookups; the typed properties below hold the
            // same values already converted.
            Data = jd;
            // Index is the UnlockDictionary key, and GetUnlockConfigCount receives it as its lv
            // argument.
            Index = Constant.CastInt(jd["Index"]);

            NormalHouseBone = Constant.CastInt(jd["NormalHouseBone"]);
            FewHouseBone = Constant.CastInt(jd["FewHouseBone"]);
            RareHouseBone = Constant.CastInt(jd["RareHouseBone"]);

            NormalHouseToy = Constant.CastInt(jd["NormalHouseToy"]);
            FewHouseToy = Constant.CastInt(jd["FewHouseToy"]);
            RareHouseToy = Constant.CastInt(jd["RareHouseToy"]);

            NormalDogBone = Constant.CastInt(jd["NormalDogBone"]);
            FewDogBone = Constant.CastInt(jd["FewDogBone"]);
            RareDogBone = Constant.CastInt(jd["RareDogBone"]);

            NormalDogToy = Constant.CastInt(jd["NormalDogToy"]);
            FewDogToy = Constant.CastInt(jd["FewDogToy"]);
            RareDogToy = Constant.CastInt(jd["RareDogToy"]);

            NormalHouseAwardCan = Constant.CastInt(jd["NormalHouseAwardCan"]);
            FewHouseAwardCan = Constant.CastInt(jd["FewHouseAwardCan"]);
            RareHouseAwardCan = Constant.CastInt(jd["RareHouseAwardCan"]);

            NormalDogAwardCan = Constant.CastInt(jd["NormalDogAwardCan"]);
            FewDogAwardCan = Constant.CastInt(jd["FewDogAwardCan"]);
            RareDogAwardCan = Constant.CastInt(jd["RareDogAwardCan"]);
        }

        public int Index { get; private set; }

        public int NormalHouseBone { get; private set; }
        public int FewHouseBone { get; private set; }
        public int RareHouseBone { get; private set; }

        public int NormalHouseToy { get; private set; }
        public int FewHouseToy { get; private set; }
        public int RareHouseToy { get; private set; }

        public int NormalDogBone { get; private set; }
        public int FewDogBone { get; private set; }
        public int RareDogBone { get; private set; }

        public int NormalDogToy { get; private set; }
        public int FewDogToy { get; private set; }
        public int RareDogToy { get; private set; }

        public int NormalHouseAwardCan { get; private set; }
        public int FewHouseAwardCan { get; private set; }
        public int RareHouseAwardCan { get; private set; }

        public int NormalDogAwardCan { get; private set; }
        public int FewDogAwardCan { get; private set; }
        public int RareDogAwardCan { get; private set; }

        /// <summary>
        /// Source for GetUnlockConfigCount: a composed key such as RareHouseToy reads the same
        /// value as the RareHouseToy property.
        /// </summary>
        public JsonData Data { get; private set; }
    }
}
