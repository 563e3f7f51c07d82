/*
 * Represents one house on the map and the dogs inside it, driven by HouseManager and by the area
 * that holds it. It finds named children at call time (harvestLogo, dogIdeas, Decorate, DogAction,
 * ground) and toggles or fades them: a harvest marker, one idea bubble, unlocked decorations and
 * dog actions. Clicks go to HouseManager according to the tag of the object hit, but only once the
 * house is placed and no drag is in progress. Update rescales the marker and the bubble as the
 * camera zooms.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.GameMap
{
    /// <summary>
    /// 房子生成的小狗主类，负责和房子管理交互
    /// </summary>
    public class House : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Tooltip("房屋和狗的品质")]
        public int quality;

        [Tooltip("房子种类的唯一编号")]
        public int houseIndex;

        public int Quality => quality;

        private bool isCanHarvest;
        private int dogIdea;

        public int HouseIndex => houseIndex;
        /// <summary>
        /// Holds the index of the area the house sits on; HouseAreaInteractable.SetHouse sets it.
        /// </summary>
        public int PosIndex { get; set; }

        public bool IsCanHarvest
        {
            get => isCanHarvest;
            set
            {
                isCanHarvest = value;
                // The harvest marker child is looked up on the first set and then cached.
                if (!harvestLogo)
                {
                    harvestLogo = transform.Find("harvestLogo");
                }
                harvestLogo.gameObject.SetActive(value);
            }
        }

        public int DogIdea
        {
            get => dogIdea;
            set
            {
                dogIdea = value;
                Transform dogIdeas = transform.Find("dogIdeas");
                for (int i = 0; i < dogIdeas.childCount; i++)
                {
                    Transform child = dogIdeas.GetChild(i);
                    child.gameObject.SetActive(false);
                }
                // Zero means no idea, so all bubbles stay hidden. A value n shows the n-th child,
                // so DogIdea = 2 shows child index 1. CurrentDog must already be set, because the
                // bubble is positioned relative to it.
                if (dogIdea == 0)
                {
                    return;
                }
                currentDogIdea = dogIdeas.GetChild(dogIdea - 1);
                currentDogIdea.gameObject.SetActive(true);
                // Places the bubble up and to the left of the current dog.
                currentDogIdea.transform.position = CurrentDog.position + new Vector3(-0.5f, 1.3f);
            }
        }

        /// <summary>
        /// 已经解锁的装饰的迭代
        /// </summary>
        public int UnlockDecorateIndex { get; private set; }

        /// <summary>
        /// 房子是否已经放置在游戏地图了
        /// </summary>
        public bool IsPut2HouseArea { get; set; }

        /// <summary>
        /// 房子里的小狗携带者，主要用于有镜头跟随的工作
        /// </summary>
        public Transform CurrentDog { get; private set; }

        private void Awake()
        {
            houseManager = FindObjectOfType<HouseManager>();
            gamemapBackground = FindObjectOfType<GamemapBackground>();
        }

        //解锁装饰
        public void UnlockDecorate(int index, bool isLoad)
        {
            UnlockDecorateIndex = index;
            //已经解锁的装饰集合
            Transform unlockDecorates = transform.Find("Decorate");
            // Shows the first index decoration children, so index is a count: index 3 activates
            // children 0, 1 and 2. Children that are already active are left alone.
            for (int i = 0; i < index; i++)
            {
                Transform child = unlockDecorates.GetChild(i);
                //如果装饰已经显示就不用再管
                if (child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                child.gameObject.SetActive(true);
                //读取购买记录就不做动效,直接显示
                if (isLoad)
                {
                    continue;
                }
                //初始化特效
                SpriteRenderer decorateRenderer = child.GetComponent<SpriteRenderer>();
                decorateRenderer.color = new Color(255, 255, 255, 0);
                // Tweens each newly shown decoration's color to white over 2 seconds.
                DOTween.To(() => decorateRenderer.color, c => decorateRenderer.color = c, Color.white, 2);
            }
        }

        /// <summary>
        /// 房屋里的动作都淡入淡出
        /// </summary>
        /// <param name="isFade"></param>
        public void FadeAllDogs(bool isFade)
        {
            // When isFade is true, every dog-action sprite is tweened from opaque white toward
            // transparent over 2 seconds; when it is false, the reverse happens.
            Transform actionRoot = transform.Find("DogAction");
            SpriteRenderer[] renderers = actionRoot.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sRenderer in renderers)
            {
                if (isFade)
                {
                    sRenderer.color = Color.white;
                    DOTween.To(() => sRenderer.color, c => sRenderer.color = c, new Color(255, 255, 255, 0), 2);
                }
                else
                {
                    sRenderer.color = new Color(255, 255, 255, 0);
                    DOTween.To(() => sRenderer.color, c => sRenderer.color = c, Color.white, 2);
                }
            }
        }

        /// <summary>
        /// 在房屋的DogAction子物体里设置动作
        /// </summary>
        /// <param name="actionIndex">活动了的动画索引</param>
        /// <param name="isShow"></param>
        /// <param name="isfollow">是否在关闭动画之后再看看有没有可以执行的动画</param>
        /// <returns></returns>
        public bool OpenDogAction(int actionIndex, bool isShow, bool isfollow = false)
        {
            Transform actionRoot = transform.Find("DogAction");
            // Hiding is refused with false when one or fewer actions are active, so the last
            // active action can never be switched off.
            if (!isShow)//如果只剩最后一个还启用就不能关了，至少要给狗一个行为
            {
                int activeNum = 0;
                for (int i = 0; i < actionRoot.childCount; i++)
                {
                    Transform child = actionRoot.GetChild(i);
                    if (child.gameObject.activeInHierarchy)
                    {
                        activeNum++;
                    }
                }
                bool canCloseDogAction = activeNum > 1;
                if (!canCloseDogAction)
                {
                    return false;
                }
            }
            // actionIndex is one-based: action 1 is the first child of DogAction.
            Transform action = actionRoot.GetChild(actionIndex - 1);
            action.gameObject.SetActive(isShow);
            //在启用的动作里随便抽一个狗,并跟随
            var activeDogs = new System.Collections.Generic.List<Transform>();
            for (int i = 0; i < actionRoot.childCount; i++)
            {
                Transform child = actionRoot.GetChild(i);
                if (child.gameObject.activeInHierarchy)
                {
                    activeDogs.Add(child);
                }
            }
            // After the change, a random active action becomes CurrentDog, which DogIdea positions
            // against and the camera can follow.
            CurrentDog = Constant.RandomElement(activeDogs);
            //是否要追随该狗
            if (!isfollow)
            {
                return true;
            }

            // With isfollow set, HouseManager points the camera at the chosen dog.
            houseManager.CameraLookAt(CurrentDog);
            return true;
        }

        /// <summary>
        /// 当前房间对应的dogaction的状态
        /// </summary>
        /// <param name="actionIndex"></param>
        /// <returns></returns>
        public bool GetDogActionState(int actionIndex)
        {
            Transform actionRoot = transform.Find("DogAction");
            // Uses the same one-based index as OpenDogAction.
            GameObject dog = actionRoot.GetChild(actionIndex - 1).gameObject;
            return dog.activeInHierarchy;
        }

        public void SetHouseClickColor(bool isSelect)
        {
            // A light yellow tint marks the selected house's ground; white restores it.
            Color selectColor = new Color32(255, 247, 153, 255);
            Color color = isSelect ? selectColor : Color.white;
            Transform ground = transform.Find("ground");
            ground.GetComponent<SpriteRenderer>().color = color;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (gamemapBackground.IsBackgroundTap)
            {
                return;
            }

            if (Input.touchCount > 1)//多点触碰取消
            {
                return;
            }

            if (!IsPut2HouseArea)//房屋正在跳动中忽略触碰
            {
                return;
            }
            GameObject obj = eventData.pointerCurrentRaycast.gameObject;
            // The tag of the exact object hit picks the handler; hits with any other tag do
            // nothing.
            switch (obj.tag)
            {
                case "house":
                    houseManager.OnHouseClick(houseIndex);
                    break;

                case "dog":
                    houseManager.OnDogClick(houseIndex, obj);
                    break;
            }
        }

        private GamemapBackground gamemapBackground;
        private HouseManager houseManager;
        private Transform currentDogIdea;
        private Transform harvestLogo;

        private void Update()
        {
            // Skips the work unless the harvest marker or the idea bubble is active.
            if (!harvestLogo || !harvestLogo.gameObject.activeInHierarchy)
            {
                if (!currentDogIdea || !currentDogIdea.gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            float disSize = Camera.main.orthographicSize - 7.5f;
            // Scale grows linearly with orthographic size: size 7.5 gives 1x and 35 gives 2x, and
            // the harvest marker gets an extra 1.5 factor.
            float addScale = disSize / 27.5f;
            if (harvestLogo)
            {
                harvestLogo.localScale = (1 + addScale) * Vector3.one * 1.5f;
            }
            if (currentDogIdea)
            {
                currentDogIdea.localScale = (1 + addScale) * Vector3.one;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Sets the shared flag while a drag is in progress, so the click handlers on houses,
            // areas and the fish return early.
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
