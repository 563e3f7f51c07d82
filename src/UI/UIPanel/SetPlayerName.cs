/*
 * Lets the player type a name and stores it in the wealth manager's PlayerName value. OnInit
 * caches the manager once, ShowBox clears the field on every opening, and the click handler writes
 * the typed name and then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI;
using Assets.Scripts.Wealth;

namespace Assets.Scripts.UI.UIPanel
{
    /// <summary>
    /// 设置玩家名称界面
    /// </summary>
    public class SetPlayerName : UiPanelBase
    {
        /// <summary>
        /// 姓名输入框
        /// </summary>
        public InputField nameInputField;
        /// <summary>
        /// 金钱管理器
        /// </summary>
        private WealthManager wealthManager;

        /// <summary>
        /// 初始化游戏界面信息
        /// </summary>
        public override void OnInit()
        {
            wealthManager = FindObjectOfType<WealthManager>();
        }
        /// <summary>
        /// 展现弹窗
        /// </summary>
        public override void ShowBox()
        {
            base.ShowBox();
            nameInputField.text = string.Empty;
        }
        /// <summary>
        /// 当设置按钮被点击
        /// </summary>
        public void OnSetPlayerNameClick()
        {
            var name = nameInputField.text;

            // An empty field keeps the panel open and leaves the stored name unchanged.
            if(string.IsNullOrEmpty(name))
                return;

            wealthManager.PlayerName.Value = name;

            HideBox();
        }
    }
}
