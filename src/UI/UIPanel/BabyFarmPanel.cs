/*
 * Panel for the baby farm. OnInit waits one frame, then spawns one pooled seat for each seat
 * counted by WealthManager, registers each with BabyFarmMamager and binds the blackboard text to
 * the manager's reactive content. The buy button asks for confirmation through AskTipPanel. On
 * confirm it checks the bone total, spawns the next seat, deducts the price, increments the seat
 * count and refreshes the displayed price.
 */
using Assets.Scripts.BabyFarm;
using Assets.Scripts.Wealth;
using PathologicalGames;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class BabyFarmPanel:UiPanelBase
    {
        private BabyFarmMamager babyFarmMamager;
        private WealthManager wealthManager;


        private SpawnPool itemPool;


        public Transform seatRoot;

        [Tooltip("购买桌椅所需的骨头显示")]
        public Text buySeatButtonSpendText;

        [Tooltip("黑板上显示的文字")]
        public Text balckboardText;

        [Tooltip("拖动显示物体")]
        public Transform handDragTrs;

        public override void OnInit()
        {
            itemPool = PoolManager.Pools["ItemPool"];
            wealthManager = FindObjectOfType<WealthManager>();
            babyFarmMamager = FindObjectOfType<BabyFarmMamager>();
            // Seat spawning is deferred by one frame, and AddTo ties the subscription to this
            // component so it is disposed if the panel is destroyed first.
            Observable.TimerFrame(1).Subscribe(_ =>
            {
                int seatCount = wealthManager.BabyFarmSeatCount;
                for (int i = 0; i < seatCount; i++)
                {
                    SpawnSeat(i);
                }
               
                
            }).AddTo(this);
            //绑定黑板显示内容
            babyFarmMamager.BlackboardContent.SubscribeToText(balckboardText);
        }


        /// <summary>
        /// 实例化一个座位节点
        /// </summary>
        private void SpawnSeat(int raw)
        {
            //实例化座位节点
            var seat = itemPool.Spawn("BabyFarmSeat", seatRoot);
            // raw+1 puts each seat after the first child of seatRoot and in row order, so row 0
            // becomes sibling index 1.
            seat.SetSiblingIndex(raw + 1);
            var babyFarmSeat = seat.GetComponent<BabyFarmSeat>();
            babyFarmSeat.SeatRaw = raw;
            // Each spawned seat is appended to the manager's list, so the list grows by one per
            // spawned seat.
            babyFarmMamager.BabyFarmSeatList.Add(babyFarmSeat);
        }
        
        public override void ShowBox()
        {
            base.ShowBox();
            ShowBuySeatSpend();
        }

        /// <summary>
        /// 购买桌椅按钮点击
        /// </summary>
        public void OnBuySeatClick()
        {
            int seatCount = wealthManager.BabyFarmSeatCount;
            //第三个桌椅开始花费 15000 骨头
            int spendBone = (seatCount - 2) * 15000 + 50000;
            AskTipPanel askTipPanel = (AskTipPanel)PushPanel(UiPanelType.AskTipPanel);
            System.Action sureFun = () =>
            {
                //骨头不够不给出花费
                if (wealthManager.Bone.Value < spendBone)
                {
                    TipPanel tipPanel = (TipPanel)PushPanel(UiPanelType.TipPanel);
                    tipPanel.SetTip("您的骨頭不足不能扩充哦!~");
                }
                else
                {
                    // seatCount and spendBone were captured when the prompt opened, so the new
                    // seat uses that row index and that price.
                    SpawnSeat(seatCount);
                    wealthManager.AddBone(-spendBone);
                    wealthManager.BabyFarmSeatCount++;
                    ShowBuySeatSpend();
                }
            };
            // Cancel is null, so declining only closes the prompt.
            askTipPanel.SetSureTip(string.Format("您要花費{0}骨头，扩充3个座位吗？", spendBone), sureFun, null);
        }

        /// <summary>
        /// 显示和购买桌椅相关的信息
        /// </summary>
        private void ShowBuySeatSpend()
        {
            // Uses the same formula as OnBuySeatClick, so the button text matches the price that
            // will be asked.
            int seatCount = wealthManager.BabyFarmSeatCount;
            //第三个桌椅开始花费 15000 骨头
            int spendBone = (seatCount - 2) * 15000 + 50000;
            buySeatButtonSpendText.text=spendBone.ToString();
        }

        /// <summary>
        /// 获取手持变量
        /// </summary>
        public Transform GetHandDragTrs()
        {
            return handDragTrs;
        }
    }
}
