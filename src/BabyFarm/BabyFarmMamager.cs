/*
 * Keeps the pet-garden roster: spawned DogBaby objects keyed by identity, and the BabyFarmSeat
 * rows that hold them. New and restored dogs are spawned from the ItemPool pool, seated and
 * registered. Removal despawns a dog, empties its slot and clears the matching entry in the
 * parent's HouseInfo. Dragging is coordinated through DragDogIdentity, which DogBaby sets when a
 * drag begins and OnDropDogbaby reads when a seat receives the drop. OnInit, then OnStart, must
 * run before any spawn, because itemPool is only looked up in OnStart.
 */
using Assets.Scripts.Wealth;
using PathologicalGames;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.BabyFarm
{
    /// <summary>
    /// 宠物园管理器
    /// </summary>
    public class BabyFarmMamager : MonoBehaviour, IManagerInit, IManagerStart
    {
        SpawnPool itemPool;
        //财富管理器
        WealthManager wealthManager;

        /// <summary>
        /// 宠物园里的狗宝
        /// </summary>
        public Dictionary<string, DogBaby> DogBabyDictionary { get; set; }

        /// <summary>
        /// 宠物园里的座位
        /// </summary>
        public List<BabyFarmSeat> BabyFarmSeatList { get; set; }

        /// <summary>
        /// 宠物园座位已满
        /// </summary>
        public bool IsFullSeat
        {
            get
            {
                // True when every seat is full. An empty seat list also gives true, because All
                // over an empty sequence returns true.
                return BabyFarmSeatList.All(s => s.IsFull);
            }
        }

        /// <summary>
        /// 黑板的内容
        /// </summary>
        public ReactiveProperty<string> BlackboardContent { get; set; }

        /// <summary>
        /// 正在拖动的狗
        /// </summary>
        public string DragDogIdentity { get; set; }
        public void OnInit()
        {
            wealthManager = FindObjectOfType<WealthManager>();
            DogBabyDictionary = new Dictionary<string, DogBaby>();
            BabyFarmSeatList = new List<BabyFarmSeat>();
            BlackboardContent = new ReactiveProperty<string>("黑板是吸收知识的地方!");
        }

        public void OnStart()
        {
            // The pool named ItemPool must already be registered with PoolManager when OnStart
            // runs.
            itemPool = PoolManager.Pools["ItemPool"];
        }

        /// <summary>
        /// 添加一只新狗到宠物园里
        /// </summary>
        /// <param name="info"></param>
        public void AddDogBaby(BabyInfo info)
        {
            // Fills the first seat in list order that has a free slot, then stops. If every seat
            // is full, the dog is neither spawned nor registered.
            foreach (var seat in BabyFarmSeatList)
            {
                if (seat.IsFull)
                {
                    continue;
                }
                else
                {
                    Transform trs = itemPool.Spawn("SeatBaby");
                    DogBaby db = trs.GetComponent<DogBaby>();
                    db.SetInfo(info);
                    seat.PutDogBaby(db);
                    //添加到狗宝字典里
                    DogBabyDictionary.Add(info.Identity, db);
                    break;
                }
            }
        }

        /// <summary>
        /// 加载已经存在的狗宝
        /// </summary>
        public void LoadDogBaby(BabyInfo info, int raw, int seatIndex)
        {
            // The body runs two frames later, and AddTo(this) disposes the pending timer if this
            // component is destroyed first. The dog is therefore not yet in DogBabyDictionary when
            // this method returns.
            Observable.TimerFrame(2).Subscribe(_ =>
            {
                // First throws InvalidOperationException if no seat has the given raw value.
                BabyFarmSeat seat = BabyFarmSeatList.First(s => s.SeatRaw == raw);
                Transform trs = itemPool.Spawn("SeatBaby");
                DogBaby db = trs.GetComponent<DogBaby>();
                db.SetInfo(info);
                seat.SetDogBaby(seatIndex, db);
                //添加到狗宝字典里
                DogBabyDictionary.Add(info.Identity, db);
            }).AddTo(this);
        }

        /// <summary>
        /// 根据id删除狗宝
        /// </summary>
        /// <param name="id"></param>
        public void RemoveDogBaby(string id)
        {
            if (!DogBabyDictionary.ContainsKey(id))
            {
                return;
            }
            var db = DogBabyDictionary[id];
            DogBabyDictionary.Remove(id);

            BabyInfo info = db.Info;
            // The parent's HouseInfo is found by ParentId1, and the slot keyed by ParentId2 is set
            // to an empty string, detaching the baby from that house.
            HouseInfo houseInfo = wealthManager.HouseInfoDictionary[info.ParentId1];
            //删掉狗舍中的index
            houseInfo.FriendBabyDic[info.ParentId2] = string.Empty;
            itemPool.Despawn(db.transform);
            BabyFarmSeat seat = BabyFarmSeatList.First(s => s.SeatRaw == db.Raw);
            // Raw and SeatIndex are read from the dog, so they must be current. Passing null to
            // SetDogBaby only clears the list slot.
            seat.SetDogBaby(db.SeatIndex, null);
        }

        /// <summary>
        /// 放下狗狗
        /// </summary>
        public void OnDropDogbaby(int raw, int index)
        {
            // DragDogIdentity must still hold the dragged dog's id. This works because the drop
            // event reaches the seat before the drag's end event, and OnEndDrag clears the id.
            var dragDog = DogBabyDictionary[DragDogIdentity];

            // Seats are indexed by list position here but matched by SeatRaw elsewhere, so each
            // seat's SeatRaw must equal its index in BabyFarmSeatList.
            BabyFarmSeat newSeat = BabyFarmSeatList[raw];
            BabyFarmSeat oldSeat = BabyFarmSeatList[dragDog.Raw];

            DogBaby dog = newSeat.GetDogBaby(index);
            // Unity's bool conversion treats a destroyed object as absent, as well as null.
            if (!dog)
            {
                //如果新位置没有狗
                //原位置设置空
                oldSeat.SetDogBaby(dragDog.SeatIndex, null);
                //更改座位识别
                dragDog.Raw = raw;
                dragDog.SeatIndex = index;
                newSeat.SetDogBaby(index, dragDog);
            }
            else
            {
                //更换座位识别
                dog.Raw = dragDog.Raw;
                dog.SeatIndex = dragDog.SeatIndex;
                oldSeat.SetDogBaby(dragDog.SeatIndex, dog);
                //更改座位识别
                dragDog.Raw = raw;
                dragDog.SeatIndex = index;
                newSeat.SetDogBaby(index, dragDog);
            }
        }
    }
}
