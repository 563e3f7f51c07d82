/*
 * Counts down a fixed wait on screen, then runs the caller's callback and hides the panel.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class Game2LeaveTime : UiPanelBase
    {
        /// <summary>
        /// 剩余时间文本
        /// </summary>
        public Text leaveTimeText;

        /// <summary>
        /// 等待游戏的时间，单位为秒
        /// </summary>
        private const float WAIT_GAME_SECONDES = 10f;

        /// <summary>
        /// 等待游戏结束进入下一个阶段
        /// </summary>
        /// <param name="complete">完成的回調</param>
        public void WaitGame2(Action complete)
        {
            StartCoroutine(CalculateLeaveTime(complete));
        }

        private IEnumerator CalculateLeaveTime(Action complete)
        {
            float leaveTime = WAIT_GAME_SECONDES;
            // Starting from 10, the text reads 00:10, 00:09 and so on down to 00:01, each shown
            // for one second. When the count reaches 0 the loop ends without showing 00:00. A
            // 75-second wait would start at 01:15.
            while (leaveTime > 0)
            {
                string minute = ((int) (leaveTime / 60)).ToString().PadLeft(2, '0');
                string second = ((int) (leaveTime % 60)).ToString().PadLeft(2, '0');
                leaveTimeText.text = $"剩余时間 {minute}:{second}";
                leaveTime--;
                yield return new WaitForSeconds(1);
            }
            // complete is invoked directly, so it must not be null.
            complete();
            HideBox();
        }
    }
}
