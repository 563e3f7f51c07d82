/*
 * Queued two-choice prompt. SetSureTip appends a text and two callbacks and displays them at once
 * only when nothing is already queued. Each button runs the current callback and then HideBox,
 * which removes the front entry and either hides the panel or shows the next entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class AskTipPanel:UiPanelBase
    {
        public Text tipText;
        public Action sureAction;
        public Action cancelAction;
        
        private readonly Queue<string> tipQueue=new Queue<string>();
        private readonly Queue<Action> sureQueue=new Queue<Action>();
        private readonly Queue<Action> cancelQueue=new Queue<Action>();

        /// <summary>
        /// 显示双选框（属于队列,会一个一个显示，直到显示完毕）
        /// </summary>
        public void SetSureTip(string tip,Action sure,Action cancel)
        {
            // Only a prompt added to an empty queue is shown immediately; later ones wait until
            // HideBox advances, so the visible text is always the head of the queue.
            if (tipQueue.Count == 0)
            {
                tipText.text = tip;
            }

            if (sureQueue.Count == 0)
            {
                sureAction = sure;
            }

            if (cancelQueue.Count == 0)
            {
                cancelAction = cancel;
            }

            tipQueue.Enqueue(tip);
            sureQueue.Enqueue(sure);
            cancelQueue.Enqueue(cancel);
        }
        
        /// <summary>
        /// 确定按钮
        /// </summary>
        public void OnSureButtonClick()
        {
            // Callbacks may be null, and callers pass null for cancel.
            sureAction?.Invoke();
            HideBox();
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        public void OnCancelButtonClick()
        {
            cancelAction?.Invoke();
            HideBox();
        }

        public override void HideBox()
        {
           // The three queues are dequeued together and kept the same length, so the same position
           // in each belongs to one prompt.
           tipQueue.Dequeue();
           sureQueue.Dequeue();
           cancelQueue.Dequeue();
            if (tipQueue.Count == 0 && sureQueue.Count == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                tipText.text = tipQueue.Peek();
                sureAction = sureQueue.Peek();
                cancelAction = cancelQueue.Peek();
            }
            
            
        }
    }
}
