/*
 * When the train is clicked, shows a one-line dialog over it and hides the dialog on a later
 * press. A drag that starts on the train sets GamemapBackground.IsBackgroundTap for the length of
 * the drag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.UI;
using Assets.Scripts.UI.UIPanel;

namespace Assets.Scripts.GameMap
{
    public class TrainInteractable : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        GamemapBackground gamemapBackground;
        private UiManager uiManager;

        void Awake()
        {
            gamemapBackground = FindObjectOfType<GamemapBackground>();
            uiManager = FindObjectOfType<UiManager>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            StartCoroutine(ShowTrainDialog());
        }

        /// <summary>
        /// Ignores presses during the first second; after that, the next left press hides the
        /// dialog.
        /// </summary>
        IEnumerator ShowTrainDialog()
        {
            DialogPanel dialogPanel = (DialogPanel)uiManager.ShowBox(UiPanelType.DialogPanel);
            dialogPanel.SetInfomation(1, transform);
            dialogPanel.SetDialog("穿越森林，\n会到達未知的地方…");

            yield return new WaitForSeconds(1);

            // GetMouseButtonDown is true only in the frame of a press, so WaitUntil checks it each
            // frame until one occurs.
            yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

            dialogPanel.HideBox();
        }

        #region Event
        /// <summary>
        /// OnDrag is left empty, but Unity's EventSystem only starts a drag on objects that
        /// implement IDragHandler, so these begin and end handlers depend on it.
        /// </summary>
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
