/*
 * Handles the share button and a code-redemption field. On redeem, the input is tried in order:
 * first as a prefix-and-number code that sets a resource directly, then as a one-time promotional
 * code remembered through player prefs, and finally as one of the listed exchange codes. A valid
 * exchange code grants house 30 through the new-dog panel and adds a level. The first path that
 * accepts the input closes the panel, and a rejection pushes a tip panel. Each path works through
 * the wealth, memory and share managers found in OnInit.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI;
using Assets.Scripts.Memory;
using Assets.Scripts.Wealth;
using System.Linq;
using System;

namespace Assets.Scripts.UI.UIPanel
{
    /// <summary>
    /// 分享奖励界面
    /// </summary>
    public class ShareAwardPanel : UiPanelBase
    {
        /// <summary>
        /// 兑换码输入框
        /// </summary>
        [Tooltip("兑换码输入框")]
        public InputField codeInputField;
        /// <summary>
        /// 分享管理器
        /// </summary>
        private ShareManager shareManager;
        /// <summary>
        /// 数据存储管理器
        /// </summary>
        private MemoryManager memoryManager;
        /// <summary>
        /// 财富管理器
        /// </summary>
        private WealthManager wealthManager;

        /// <summary>
        /// 兑换码
        /// </summary>
        private readonly string[] exchangeCodeList =
            new string[]
            {
                "A117AF0387C3015605ED3B33CE2089CF",
                "3EC1DA8DC60A8A1644E1D123830BD996",
                "1C9C113DB2D76BA547BBF685FCD1D805",
                "4BB495AAB550AE6D47D313BADE7CCEA0",
                "292E1ECBA375717CE5ECEC9A128F1829",
                "204D77D7B2B424A15AAB6CA08381B5D9",
                "062C09F08C2BBAFB94A468242B570106",
                "C22A442AEACE44D9B9D40A1C31A61347",
                "E35DD845CB957FF1764B75029215AB9F"
            };


        /// <summary>
        /// 初始化属性
        /// </summary>
        public override void OnInit()
        {
            wealthManager = FindObjectOfType<WealthManager>();
            memoryManager = FindObjectOfType<MemoryManager>();
            shareManager = FindObjectOfType<ShareManager>();
        }
        /// <summary>
        /// 当用户分享按钮点击
        /// </summary>
        public void OnShareButtonClick()
        {
            shareManager.ShareConstantTexture("GameMapShare", null);
        }
        /// <summary>
        /// 当点击兑换按钮
        /// </summary>
        public void ExchangeButtonClick()
        {
            // Order matters: value codes and promotional codes are tried before the house-30
            // check, so they still work after the exchange reward has been taken.
            if(GoldenFinger(codeInputField.text))
            {
                HideBox();
                return;
            }
            if (PopularizeCode(codeInputField.text))
            {
                HideBox();
                return;
            }

            // A key of 30 in HouseInfoDictionary counts as the reward already taken. From then on,
            // every input reaching this point gets this tip, whether or not it is a listed code,
            // and the field is cleared.
            if(wealthManager.HouseInfoDictionary.Keys.Contains(30))
            {
                TipPanel tipPanel = PushPanel(UiPanelType.TipPanel) as TipPanel;
                tipPanel.SetTip("您已經領取過了!");
                codeInputField.text = string.Empty;
                return;
            }

            // Matching uses default string equality, so it is exact and case-sensitive.
            if (!exchangeCodeList.Contains(codeInputField.text))
            {
                TipPanel tipPanel = PushPanel(UiPanelType.TipPanel) as TipPanel;
                tipPanel.SetTip("不存在這个兑换码，請检查后重試");
                return;
            }

            AchieveNewDogPanel achieveNewDogPanel = PushPanel(UiPanelType.AchieveNewDogPanel) as AchieveNewDogPanel;
            achieveNewDogPanel.SetAchieveIndex(30, 0);

            wealthManager.AddLevel();
            codeInputField.text = string.Empty;
            HideBox();
        }
        /// <summary>
        /// 金手指
        /// </summary>
        /// <param name="inputStr">32位加密+"-"+数值</param>
        private bool GoldenFinger(string inputStr)
        {
            // The input must split on '-' into exactly two parts, as in prefix-250. Input with no
            // dash, or with more than one, is rejected here.
            string[] arry = inputStr.Split('-');
            if (arry.Length != 2)
                return false;
            try
            {
                // A suffix that is not an integer throws and yields false, and so does an
                // unmatched prefix.
                int value = Convert.ToInt32(arry[1]);
                // Known prefixes either set level, bones, cans or toys to the number outright,
                // open the new-dog panel for the house with that number, or raise friend values.
                // An unknown prefix returns false, so the next redemption path is tried.
                switch (arry[0])
                {
                    case "339362955fa10a544eb428afdab37cb7":
                        wealthManager.Level.Value = value;
                        break;
                    case "ce0547170b9e78ff5537c536c07a39bc":
                        wealthManager.Bone.Value = value;
                        break;
                    case "6800be12295f9c0b16a5e79b5decbc55":
                        wealthManager.Can.Value = value;
                        break;
                    case "7518e2dfff68d5a0f55c99eba6c41152":
                        wealthManager.Toy.Value = value;
                        break;
                    case "c7eb359a90209a325ea5ed143d2ed555":
                        AchieveNewDogPanel achieveNewDogPanel = PushPanel(UiPanelType.AchieveNewDogPanel) as AchieveNewDogPanel;
                        achieveNewDogPanel.SetAchieveIndex(value, 0);
                        break;
                    case "78df98f3ad9777798d3bb21ebadacffb"://全部狗狗的好友度
                        foreach (int key1 in wealthManager.HouseInfoDictionary.Keys)
                        {
                            // For each owned dog, friend values towards indices 1 to 30, except
                            // its own, become 100, the value at which the friend factor in the
                            // success rate is 1. The parsed number must still be valid here, but
                            // it is not used.
                            for (int i = 1; i <= 30; i++)
                            {
                                if (key1 == i)
                                    continue;
                                wealthManager.HouseInfoDictionary[key1].FriendValueDic[i] = 100;
                            }
                        }
                        break;
                    default:
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                // An exception thrown while a change is applied is caught here too, and the input
                // then counts as not matched.
                return false;
            }
        }
        /// <summary>
        /// 推广码兑换
        /// </summary>
        /// <param name="inputStr">推广码</param>
        /// <returns>是否兑换成功</returns>
        private bool PopularizeCode(string inputStr)
        {
            // Each promotional code is flagged under its own text, so it works only once while
            // that flag persists. A used code returns false and falls through to the later checks.
            bool isUsed = memoryManager.PlayerPrefsGetBool(inputStr, false);
            if (isUsed)
                return false;
            switch (inputStr)
            {
                case "bb43a50f8e034f155a22df6f7c3a9b97":
                    // The used flag is stored before the reward is added.
                    memoryManager.PlayerPrefsSetBool(inputStr, true);
                    wealthManager.AddLevel();
                    return true;
                case "92921a0617c1c605aa1c5ee70678d365":
                    memoryManager.PlayerPrefsSetBool(inputStr, true);
                    wealthManager.AddLevel();
                    return true;
                case "268d9fec555030a8bb0822a0b31cc46c":
                    memoryManager.PlayerPrefsSetBool(inputStr, true);
                    wealthManager.AddCan(1000);
                    return true;
                case "8c18514cd55151f4ecf66fd12b5fbf45":
                    memoryManager.PlayerPrefsSetBool(inputStr, true);
                    wealthManager.AddCan(500);
                    return true;
                case "b081366d5616eea6faeb0a34270cbacd":
                    memoryManager.PlayerPrefsSetBool(inputStr, true);
                    wealthManager.AddToy(100);
                    return true;
                case "9ed5c8143573c59c5aaf95f99a165ff3":
                    memoryManager.PlayerPrefsSetBool(inputStr, true);
                    wealthManager.AddToy(50);
                    return true;
                default:
                    return false;
            }
        }
    }
}
