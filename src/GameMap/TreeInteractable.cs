/*
 * When the tree is clicked, plays its animation and runs HideFindAction once, then clears it. A
 * drag that starts on the tree sets GamemapBackground.IsBackgroundTap until the drag ends.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.GameMap
{
    public class TreeInteractable : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private Animator animator;
        GamemapBackground gamemapBackground;

        public Action HideFindAction { get; set; }

        void Awake()
        {
            gamemapBackground = FindObjectOfType<GamemapBackground>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The Animator is fetched on the first click and cached.
            if (!animator)
            {
                animator = GetComponent<Animator>();
            }
            animator.Play(0);

            // The action is cleared after it runs, so each assignment fires at most once.
            if (HideFindAction == null) return;
            HideFindAction();
            HideFindAction = null;
        }

        #region Event
        public void OnBeginDrag(PointerEventData eventData)
        {
            gamemapBackground.IsBackgroundTap = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            gamemapBackground.IsBackgroundTap = false;
        }
        #endregion
    }
}
