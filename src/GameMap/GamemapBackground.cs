/*
 * Tracks pointer state on the map background for other map objects. IsBackgroundTap is true
 * between pointer down and pointer up. IsBackgroundClick and the click position are set on a click
 * and last only until the end of that frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.GameMap
{
    /// <summary>
    /// 游戏屋地图的背景，记录背景的按下和点击状态
    /// </summary>
    public class GamemapBackground : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public bool IsBackgroundTap { get; set; }
        public bool IsBackgroundClick { get; set; }

        public Vector2 ClickScreenPos { get; set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            IsBackgroundTap = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsBackgroundTap = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            IsBackgroundClick = true;
            ClickScreenPos = eventData.position;
            StartCoroutine(WaitFrame());
        }

        /// <summary>
        /// Clears the click flag at the end of the frame, so readers see it for that frame only.
        /// </summary>
        private IEnumerator WaitFrame()
        {
            yield return new WaitForEndOfFrame();
            IsBackgroundClick = false;
        }
    }
}
