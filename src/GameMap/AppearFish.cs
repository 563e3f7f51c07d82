/*
 * Plays a jumping-fish animation when the lake area is clicked, unless the map is being dragged.
 * The drag callbacks set the shared IsBackgroundTap flag on GamemapBackground. Clicks on an object
 * named map_share go to sharing instead of the jump. The jump sequence is built on the first click
 * from the children of jumpPathRoot and reused on later clicks.
 */
using Assets.Scripts.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.GameMap
{
    /// <summary>
    /// 游戏房屋区域地图里偶尔出现跳跃的鱼
    /// </summary>
    public class AppearFish : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private GamemapBackground gamemapBackground;
        public Transform jumpPathRoot;
        public Transform jumpTrs;
        private Sequence jumpSequence;
        private SpriteRenderer jumpRenderer;
        private AudioManager audioManager;
        private ShareManager shareManager;

        private void Awake()
        {
            shareManager = FindObjectOfType<ShareManager>();
            audioManager = FindObjectOfType<AudioManager>();
            gamemapBackground = FindObjectOfType<GamemapBackground>();
            jumpRenderer = jumpTrs.GetComponent<SpriteRenderer>();
            // Starts fully transparent, so the fish stays hidden until the sequence fades it in.
            jumpRenderer.color = new Color(1, 1, 1, 0);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (gamemapBackground.IsBackgroundTap)
            {
                return;
            }
            GameObject obj = eventData.pointerCurrentRaycast.gameObject;
            if (obj.name == "map_share")
            {
                shareManager.ShareConstantTexture("GameMapShare", null);
                return;
            }
            if (jumpSequence == null)
            {
                jumpSequence = DOTween.Sequence();
                jumpSequence.Append(jumpRenderer.DOFade(1, 0.1f));
                for (int i = 0; i < jumpPathRoot.childCount; i++)
                {
                    Transform point = jumpPathRoot.GetChild(i);
                    Tweener pointTweener = DOTween.To(() => jumpTrs.position, p => jumpTrs.position = p, point.position, 0.2f);
                    // Before each move, the fish is turned so its up axis points toward the next
                    // path point.
                    jumpSequence.AppendCallback(() => jumpTrs.up = point.position - jumpTrs.position);
                    jumpSequence.Append(pointTweener);
                }
                jumpSequence.Append(jumpRenderer.DOFade(0, 0.1f));
                // Turning auto-kill off keeps the finished sequence alive so Restart can replay
                // it; Pause stops it from playing as soon as it is built.
                jumpSequence.SetAutoKill(false);
                jumpSequence.Pause();
            }

            // Clicks during a running jump are ignored rather than restarting it midway.
            if (jumpSequence.IsPlaying())
            {
                return;
            }

            audioManager.PlaySound(ClipName.ClickLake);
            jumpSequence.Restart();
        }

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
    }
}
