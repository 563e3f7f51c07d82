/*
 * Handles the review button. On non-Android platforms it opens the review URL; on first use it
 * only saves a PlayerPrefs flag and closes. On later uses, if dog 26 is not yet owned, it queues a
 * confirmation whose OK opens AchieveNewDogPanel for index 26 with a zero award and raises the
 * player level; otherwise it just closes.
 */
using System.Linq;
using Assets.Scripts.ConfigData;
using Assets.Scripts.Memory;
using Assets.Scripts.Wealth;
using UnityEngine;

namespace Assets.Scripts.UI.UIPanel
{
    public class CommentAwardPanel:UiPanelBase
    {
        private WealthManager wealthManager;
        private MemoryManager memoryManager;
        public override void OnInit()
        {
            wealthManager = FindObjectOfType<WealthManager>();
            memoryManager = FindObjectOfType<MemoryManager>();
        }

        public void OnCommentButtonClick()
        {
            // On Android the method returns before opening anything or touching the saved flag.
            if (Application.platform == RuntimePlatform.Android)
            {
                return;
            }
            Application.OpenURL("https://apps.example/app/id0000000000");
            bool first = memoryManager.PlayerPrefsGetBool("IsFirstOpenComment", false);
            if (!first)
            {
                memoryManager.PlayerPrefsSetBool("IsFirstOpenComment",true);
                HideBox();
                return;
            }
            if (wealthManager.HouseInfoDictionary.Keys.Contains(26))
            {
                HideBox();
                return;
            }
            // The grant runs only when the player confirms, after this panel has already been
            // hidden.
            System.Action sure = () =>
            {
                AchieveNewDogPanel achieveNewDogPanel = (AchieveNewDogPanel)PushPanel(UiPanelType.AchieveNewDogPanel);
                achieveNewDogPanel.SetAchieveIndex(26,0);
                wealthManager.AddLevel();
            };
            var askTipPanel = (AskTipPanel)PushPanel(UiPanelType.AskTipPanel);
            askTipPanel.SetSureTip("評論成功，点击确定后領取！",sure,null);
            HideBox();

        }
    }
}
