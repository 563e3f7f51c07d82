/*
 * Redeems a typed exchange code once. If the house dictionary already holds key 26, it reports the
 * reward as already taken. Otherwise a code found in the list opens the new-dog panel for index
 * 26, grants a level plus cans, bones and toys, and closes the panel.
 */
using System.Linq;
using Assets.Scripts.Wealth;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class ExchangeAwardPanel : UiPanelBase
    {
        /// <summary>
        /// 兑换码输入框
        /// </summary>
        [Tooltip("兑换码输入框")] 
        public InputField codeInputField;

        /// <summary>
        /// 财富管理器
        /// </summary>
        private WealthManager wealthManager;

        /// <summary>
        /// 兑换码列表
        /// </summary>
        private readonly string[] exchangeCodeList = {"72472d3f518144440b3ab345e016b258"};

        public override void OnInit()
        {
            wealthManager = FindObjectOfType<WealthManager>();
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        public void ExchangeButtonClick()
        {
            if (wealthManager.HouseInfoDictionary.Keys.Contains(26))
            {
                TipPanel tip = (TipPanel) PushPanel(UiPanelType.TipPanel);
                tip.SetTip("您已經領取過了!");
                codeInputField.text = string.Empty;
                return;
            }
            // The match is exact and case-sensitive, with no trimming. Unlike the already-claimed
            // branch, a wrong code leaves the input text in place for editing.
            if (!exchangeCodeList.Contains(codeInputField.text))
            {
                TipPanel tip = (TipPanel) PushPanel(UiPanelType.TipPanel);
                tip.SetTip("不存在這个兑换码，請检查后重試");
                return;
            }
            
            AchieveNewDogPanel newDogPanel = (AchieveNewDogPanel) PushPanel(UiPanelType.AchieveNewDogPanel);
            newDogPanel.SetAchieveIndex(26, 0);

            // Rewards are granted after the dog panel has been pushed.
            wealthManager.AddLevel();
            wealthManager.AddCan(600);
            wealthManager.AddBone(2000);
            wealthManager.AddToy(15);
            codeInputField.text = string.Empty;
            HideBox();
        }
    }
}
