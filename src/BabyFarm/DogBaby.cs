/*
 * Controls one baby dog in the pet garden: its body and head sprites, a looping head animation, an
 * info popup on click, and drag-and-drop between seats. SetInfo builds the head from BabyInfo via
 * ConfigDataManager and keeps the chosen sprites and colour. A drag copies them onto a shared head
 * under the garden panel's hand-drag area. During a drag the real head and body are hidden and
 * BabyFarmMamager.DragDogIdentity holds this dog's id, so the receiving seat can move it. Ending
 * the drag restores both and clears the id.
 */
using Assets.Scripts.UI;
using Assets.Scripts.UI.UIPanel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.BabyFarm
{
    public class DogBaby : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// 狗身体
        /// </summary>
        Image bodyImage;
        /// <summary>
        /// 狗头
        /// </summary>
        Transform headTrs;

        /// <summary>
        /// 狗头抖动动画
        /// 动画没被杀死，则不会创建新动画
        /// </summary>
        Tweener headTweener;
        /// <summary>
        /// 狗头初始位置
        /// </summary>
        Vector3 initlocalPos;
        /// <summary>
        /// 狗头初始角度
        /// </summary>
        Quaternion initlocalRotation;

        UiManager uiManager;
        BabyFarmMamager babyFarmMamager;
        ConfigData.ConfigDataManager configDataManager;

        /// <summary>
        /// 放在Handdrag下的狗头
        /// </summary>
        Transform handDragTrs;

        /// <summary>
        /// 狗狗的信息
        /// </summary>
        public BabyInfo Info { get; private set; }
        /// <summary>
        /// 农场区域标识
        /// </summary>
        public int Raw { get; set; }
        /// <summary>
        /// 座位标识
        /// </summary>
        public int SeatIndex { get; set; }

        Sprite bottomSprite;
        Sprite overSprite;
        Color headColor;

        private void Awake()
        {
            // Children named Head and Body must exist. Otherwise Find returns null and the next
            // GetComponent call throws.
            headTrs = transform.Find("Head");
            bodyImage = transform.Find("Body").GetComponent<Image>();
            uiManager = FindObjectOfType<UiManager>();
            babyFarmMamager = FindObjectOfType<BabyFarmMamager>();
            configDataManager = FindObjectOfType<ConfigData.ConfigDataManager>();

            // The head's rest pose is captured once, so every restarted animation begins from the
            // same position and angle.
            initlocalPos = headTrs.localPosition;
            initlocalRotation = headTrs.localRotation;
        }

        private void OnEnable()
        {
            // A new random body sprite is chosen each time the object is enabled.
            bodyImage.sprite = configDataManager.RandomDogBabyBodySprite();
            PlayHeadTweener();
        }

        public void SetInfo(BabyInfo info)
        {
            Info = info;
            var bottom = headTrs.Find("Bottom").GetComponent<Image>();
            var over = headTrs.Find("Over").GetComponent<Image>();

            bottomSprite = configDataManager.GetDogBabyHeadBottomSprite(info.ShapeIndex);
            overSprite = configDataManager.GetDogBabyHeadOverSprite(info.ShapeIndex, info.StyleIndex);

            bottom.sprite = bottomSprite;
            over.sprite = overSprite;
            // Only the bottom layer is tinted; the Over sprite keeps its own colours.
            headColor = Constant.HexToColor(info.ColorHexStr);
            bottom.color = headColor;
        }

        void PlayHeadTweener()
        {
            // A coin flip chooses between a vertical bob and a tilt.
            bool isMove = UnityEngine.Random.Range(0, 2) == 0;
            System.Action playTween = () =>
            {
                headTrs.localPosition = initlocalPos;
                headTrs.localRotation = initlocalRotation;
                // A loop count of -1 with Yoyo runs forever, one second per leg: the head moves 10
                // units down and back, or rotates 5 degrees about z and back.
                headTweener = isMove
                ? headTrs.DOLocalMoveY(-10, 1f).SetRelative(true).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear)
                    : headTrs.DORotate(Vector3.forward * 5, 1f).SetRelative(true).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            };

            // On a repeat call, killing the existing tween runs the OnKill handler attached on the
            // previous call. That handler's closure holds the previous isMove, so the rebuilt
            // tween keeps the old motion, and this call's choice only takes effect at the next
            // kill.
            if (headTweener != null)
            {
                //如果已经有动画，则杀死动画，并在动画销毁时重播
                headTweener.Kill();
            }
            else
            {
                //没有则立即播放
                playTween();
            }
            //狗狗状态切换，动画“跟随死亡”，切换后再生
            headTweener.OnKill(() =>
            {
                playTween();
            });
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The result is cast with as, so the panel registered for DogBabyInfoPanel must be a
            // DogBabyInfoPanel.
            var panel = uiManager.ShowBox(UiPanelType.DogBabyInfoPanel) as DogBabyInfoPanel;
            panel.SetShowInfo(Info);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            //先加载hand拖拽区域下的狗
            if (!handDragTrs)
            {
                BabyFarmPanel bfp = uiManager.GetUiPanel(UiPanelType.BabyFarmPanel) as BabyFarmPanel;
                handDragTrs = bfp.GetHandDragTrs();
            }
            handDragTrs.gameObject.SetActive(true);
            // The drag object is shared by all dogs, so each drag rewrites its Coat/Head images
            // with this dog's stored sprites and colour.
            var newHead = handDragTrs.Find("Coat/Head");
            var bottom = newHead.Find("Bottom").GetComponent<Image>();
            var over = newHead.Find("Over").GetComponent<Image>();
            bottom.sprite = bottomSprite;
            over.sprite = overSprite;
            bottom.color = headColor;

            //关闭源图片
            headTrs.gameObject.SetActive(false);
            bodyImage.gameObject.SetActive(false);
            // OnDropDogbaby reads this id when a seat receives the drop.
            babyFarmMamager.DragDogIdentity = Info.Identity;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Follows the pointer's screen position directly.
            handDragTrs.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            handDragTrs.gameObject.SetActive(false);
            headTrs.gameObject.SetActive(true);
            bodyImage.gameObject.SetActive(true);
            babyFarmMamager.DragDogIdentity = string.Empty;
            handDragTrs.gameObject.SetActive(false);
        }
    }
}
