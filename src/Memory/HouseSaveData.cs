/*
 * Save record for one house, keyed by its index, holding its levels, quality, unlock counts,
 * production minutes and per-house friend data.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Memory
{
   public class HouseSaveData
   {
      public HouseSaveData(int index)
      {
         Index = index;
         FriendValueDic = new Dictionary<int, int>();
         FriendBabyDic = new Dictionary<int, string>();

         // Both dictionaries get the keys 1 to 30 except the house's own index. Index 5 gives keys
         // 1-4 and 6-30, which is 29 entries; an index outside 1-30 leaves all 30 keys.
         for (var i = 1; i <= 30; i++)
         {
            if (index == i)
            {
               continue;
            }

            // Friend values start at 0, and baby entries start empty.
            FriendValueDic[i] = 0;
         }

         for (var i = 1; i <= 30; i++)
         {
            if (index == i)
            {
               continue;
            }

            FriendBabyDic[i] = string.Empty;
         }
      }

      /// <summary>
      /// 从1开始的索引值
      /// </summary>
      public int Index { get; set; }

      public int PosIndex { get; set; }

      public int Quality { get; set; }

      public int HouseLevel { get; set; }

      public int DogLevel { get; set; }

      public int UnlockDecorateCount { get; set; }

      public int UnlockActionCount { get; set; }

      public int HouseProduceMinute { get; set; }

      public Dictionary<int, int> FriendValueDic { get; set; }

      public Dictionary<int, string> FriendBabyDic { get; set; }
   }
}
