/*
 * Plays the tutorial news broadcast in two segments. Each segment starts typing a headline, queues
 * follow-up lines, and lets the player reveal them one per click. A segment ends after at least
 * one second, once its queue is empty. IsComplete is set two seconds after the second segment, and
 * GuideManager's news coroutine waits on it. OnPlayNews must be called first because it creates
 * the queue.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Guide
{
   public class GuideNews : MonoBehaviour, IPointerClickHandler
   {
      public Transform newsContent;
      public GameObject tipArrow;
      public Text newsText;

      public bool IsComplete { get; set; }
      
      /// <summary>
      /// Holds the lines still to be shown in the current segment; OnPointerClick shows and removes
      /// the head of the queue.
      /// </summary>
      private Queue<string> newsTextQueue;
      /// <summary>
      /// False during the pauses between and after segments, so clicks do nothing then.
      /// </summary>
      private bool isCanClick;
      
      public void OnPlayNews()
      {
         newsTextQueue = new Queue<string>();
         StartCoroutine(PlayNewsCoroutine());
      }

      private IEnumerator PlayNewsCoroutine()
      {
         newsContent.Find("newsTvImg1").gameObject.SetActive(true);
         newsContent.Find("newsTvImg2").gameObject.SetActive(false);

         newsText.DOText("欢迎收看今日新闻。", 0.5f);
         newsTextQueue.Enqueue("近日，本市发生了多起失踪案件。");
         newsTextQueue.Enqueue("有关人士发现其共通点为失踪者都是爱犬人士。");
         isCanClick = true;

         yield return new WaitForSeconds(1f);
         yield return new WaitUntil(() => newsTextQueue.Count == 0);
         // Clicks are off for a 3 s pause before the second segment swaps the TV image.
         isCanClick = false;
         yield return new WaitForSeconds(3f);
         isCanClick = true;

         newsContent.Find("newsTvImg1").gameObject.SetActive(false);
         newsContent.Find("newsTvImg2").gameObject.SetActive(true);

         newsText.DOText("下一条消息，近日专家发现，在罐头中有让狗狗快速成长的营养成分。", 0.5f);
         newsTextQueue.Enqueue("罐头工厂表示：你们知道的太晚了，谁用谁知道。");
         newsTextQueue.Enqueue("以上就是由《狗狗太可爱了》冠名播出的的今日新闻全部内容。");
         newsTextQueue.Enqueue("今日新闻，每日一次，我们明天见！");
         tipArrow.SetActive(true);

         yield return new WaitForSeconds(1f);
         yield return new WaitUntil(() => newsTextQueue.Count == 0);
         isCanClick = false;
         yield return new WaitForSeconds(2f);
         IsComplete = true;
      }

      public void OnPointerClick(PointerEventData eventData)
      {
         if (!isCanClick)
         {
            return;
         }
         
         var ani = newsContent.Find("ladyplayer/mouth").GetComponent<Animator>();
         ani.Play(0);

         var strText = newsTextQueue.Peek();
         // Clearing first makes DOText type the line from blank instead of morphing the previous
         // line.
         newsText.text = string.Empty;
         newsText.DOText(strText, 0.5f);
         // Checked before dequeuing, so the arrow stays visible while another line remains after
         // this one: with 2 queued it shows, with 1 it hides.
         tipArrow.SetActive(newsTextQueue.Count > 1);
         newsTextQueue.Dequeue();
      }
   }
}
