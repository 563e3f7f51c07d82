/*
 * Queues tip messages so tips pushed together appear one after another.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{

    public class TipPanel : UiPanelBase
    {
        // 显示消息文本框
        public Text tipText;

        // 消息队列
        private readonly Queue<string> tipQueue =
           new Queue<string>();

        public void SetTip(string tip)
        {
            // A tip displays at once only when none is showing.
            if (tipQueue.Count == 0)
            {
                tipText.text = tip;
            }

            tipQueue.Enqueue(tip);
        }

        /// <summary>
        /// Closing drops the current tip and shows the next; the panel hides only when the queue is
        /// empty.
        /// </summary>
        public override void HideBox()
        {
            tipQueue.Dequeue();
            if (tipQueue.Count == 0)
            {
                base.HideBox();
            }
            else
            {
                tipText.text = tipQueue.Peek();
            }
        }
    }
}
