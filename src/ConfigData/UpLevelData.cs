/*
 * Wraps one LevelUp row: the player's level-up requirement and rewards, twelve Bone or AwardCan
 * amounts by quality and target, and two dog comment rewards. Unlike UnlockData this row has no
 * Toy columns, so ConfigDataManager.GetLevelDataConfigCount only chooses between Bone and
 * AwardCan. Each column is read with Constant.CastInt and must hold a JSON integer.
 */
using LitJson;

namespace Assets.Scripts.ConfigData
{
    public class UpLevelData
    {
        public UpLevelData(JsonData jd)
        {
            Data = jd;
			// Level, not the row's position in the array, is the key in UpLevelDictionary.
			Level = Constant.CastInt(jd["Level"]);
            PlayerLevelUpHeart = Constant.CastInt(jd["PlayerLevelUpHeart"]);
            PlayerAwardBone = Constant.CastInt(jd["PlayerAwardBone"]);
            PlayerAwardCan = Constant.CastInt(jd["PlayerAwardCan"]);

            // Names follow the quality + target + currency pattern that GetLevelDataConfigCount
            // rebuilds, for example FewDogAwardCan.
            NormalDogBone = Constant.CastInt(jd["NormalDogBone"]);
            FewDogBone = Constant.CastInt(jd["FewDogBone"]);
            RareDogBone = Constant.CastInt(jd["RareDogBone"]);

            NormalHouseBone = Constant.CastInt(jd["NormalHouseBone"]);
            FewHouseBone = Constant.CastInt(jd["FewHouseBone"]);
            RareHouseBone = Constant.CastInt(jd["RareHouseBone"]);

            NormalDogAwardCan = Constant.CastInt(jd["NormalDogAwardCan"]);
            FewDogAwardCan = Constant.CastInt(jd["FewDogAwardCan"]);
            RareDogAwardCan = Constant.CastInt(jd["RareDogAwardCan"]);

            NormalHouseAwardCan = Constant.CastInt(jd["NormalHouseAwardCan"]);
            FewHouseAwardCan = Constant.CastInt(jd["FewHouseAwardCan"]);
            RareHouseAwardCan = Constant.CastInt(jd["RareHouseAwardCan"]);

            // The comment rewards are not part of the composed-key scheme.
            DogCommentAwardBone = Constant.CastInt(jd["DogCommentAwardBone"]);
            DogCommentAwardCan = Constant.CastInt(jd["DogCommentAwardCan"]);
        }

        public int Level { get; private set; }
        public int PlayerLevelUpHeart { get; private set; }
        public int PlayerAwardBone { get; private set; }
        public int PlayerAwardCan { get; private set; }

        public int NormalDogBone { get; private set; }
        public int FewDogBone { get; private set; }
        public int RareDogBone { get; private set; }

        public int NormalHouseBone { get; private set; }
        public int FewHouseBone { get; private set; }
        public int RareHouseBone { get; private set; }

        public int NormalDogAwardCan { get; private set; }
        public int FewDogAwardCan { get; private set; }
        public int RareDogAwardCan { get; private set; }

        public int NormalHouseAwardCan { get; private set; }
        public int FewHouseAwardCan { get; private set; }
        public int RareHouseAwardCan { get; private set; }

        public int DogCommentAwardBone { get; private set; }
        public int DogCommentAwardCan { get; private set; }

        /// <summary>
        /// Raw row kept for the composed-key lookup; its values match the typed properties of the
        /// same name.
        /// </summary>
        public JsonData Data { get; private set; }
    }
}
