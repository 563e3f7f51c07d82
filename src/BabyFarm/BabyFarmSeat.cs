/*
 * One row of the pet garden, with three fixed slots for DogBaby objects; each slot is matched by
 * index to a child transform. It fills slots and reparents dogs under the slot transform. On a
 * drop it picks the child nearest the pointer and passes this row and that slot to
 * BabyFarmMamager, which does the move or swap.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.BabyFarm
{
    /// <summary>
    /// 宠物园的座位
    /// </summary>
    public class BabyFarmSeat : MonoBehaviour, IDropHandler
    {
        public int SeatRaw { get; set; }
        List<DogBaby> dogBabyList;

        BabyFarmMamager babyFarmMamager;
        public bool IsFull
        {
            get
            {
                // Full only when all three slots are non-null.
                return dogBabyList.All(b => b != null);
            }
        }
        private void Awake()
        {
            // Three fixed slots. The GameObject needs at least three children, because SetDogBaby
            // finds the slot transform by child index.
            dogBabyList = new List<DogBaby>() { null, null, null };
            babyFarmMamager = FindObjectOfType<BabyFarmMamager>();
        }

        /// <summary>
        /// 放置宠物狗宝
        /// </summary>
        /// <param name="dogBaby"></param>
        /// <returns></returns>
        public bool PutDogBaby(DogBaby dogBaby)
        {
            for (int i = 0; i < dogBabyList.Count; i++)
            {
                // Takes the lowest free slot, or returns false and leaves the dog unplaced when
                // none is free.
                if (dogBabyList[i])
                {
                    continue;
                }
                SetDogBaby(i, dogBaby);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置宠物狗宝
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dogBaby"></param>
        public void SetDogBaby(int index, DogBaby dogBaby)
        {
            Transform seat = transform.GetChild(index);
            dogBabyList[index] = dogBaby;
            // Clearing a slot only updates the list. Reparenting and stamping the position fields
            // happen only for a real dog.
            if (!dogBaby)
            {
                return;
            }
            dogBaby.transform.SetParent(seat, false);
            // Writing Raw and SeatIndex here keeps the dog's fields in step with the list, which
            // RemoveDogBaby and OnDropDogbaby read back.
            dogBaby.Raw = SeatRaw;
            dogBaby.SeatIndex = index;
            dogBaby.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// 获取某个位置的狗宝
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public DogBaby GetDogBaby(int index)
        {
            return dogBabyList[index];
        }

        public void OnDrop(PointerEventData eventData)
        {
            int index = 0;
            // A minDis of 0 means no distance is recorded yet, so child 0 is the first pick. A
            // later child replaces it when it is not farther, so ties go to the later child. For
            // example, distances 40, 25 and 30 select index 1.
            float minDis = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                float dis = Vector2.Distance(eventData.position, child.position);
                if (minDis <= 0)
                {
                    minDis = dis;
                }
                else
                {
                    if (minDis < dis)
                    {
                        continue;
                    }
                    else
                    {
                        index = i;
                        minDis = dis;
                    }
                }
            }

            babyFarmMamager.OnDropDogbaby(SeatRaw, index);
        }
    }
}
