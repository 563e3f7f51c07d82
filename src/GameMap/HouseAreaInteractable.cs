/*
 * Manages one building plot on the map through an integer state: 0 unavailable, 1 buildable, 2
 * waiting for sure or cancel, 3 occupied. A click in state 1 previews the pending House on the
 * plot and tells HouseManager. MakesureClickSwitch(true) then moves the plot to state 2, where the
 * sure and cancel buttons are handled. After SetHouse fills the plot, OnCanBuildHouse opens the
 * empty neighbours in extendList. RemoveCompleteHouse returns the plot to 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.GameMap
{
    /// <summary>
    /// 小房子放置区域，负责与房子管理交互
    /// </summary>
    public class HouseAreaInteractable : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public int areaIndex;//房子地区编号
        /// <summary>
        /// Starts at 0; only SetCanBuildHouse, MakesureClickSwitch, SetHouse, CancelCanBuildHouse
        /// and RemoveCompleteHouse change it.
        /// </summary>
        private int houseAreaState;
        public List<HouseAreaInteractable> extendList;

        public int AreaIndex => areaIndex;
        public House House { get; set; }
        public List<HouseAreaInteractable> ExtendList => extendList;

        private HouseManager houseManager;
        private Collider2D collider2;
        private Transform makesureClick;
        private GamemapBackground gamemapBackground;

        private void Awake()
        {
            houseManager = FindObjectOfType<HouseManager>();
            gamemapBackground = FindObjectOfType<GamemapBackground>();
            collider2 = GetComponent<Collider2D>();
            makesureClick = transform.Find("MakesureClick");
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (gamemapBackground.IsBackgroundTap)
            {
                return;
            }
            switch (houseAreaState)
            {
                case 0://不能放置房子
                    break;

                case 1://可以放置房子-点击即打开
                    // As a preview, the plot's House is shown at this plot's position.
                    House.gameObject.SetActive(true);
                    House.transform.position = transform.position;
                    SpriteRenderer[] houseRenderers = House.GetComponentsInChildren<SpriteRenderer>(true);
                    for (int i = 0; i < houseRenderers.Length; i++)
                    {
                        SpriteRenderer renderer = houseRenderers[i];
                        if (renderer.sortingLayerName != "house")
                        {
                            continue;
                        }
                        // Sorting orders are offset by ten per area so higher-index plots draw
                        // above lower ones; for example, renderer i = 2 in area 4 gets order 42. i
                        // counts every renderer in the array, not only those on the house layer.
                        renderer.sortingOrder = i + 10 * areaIndex;
                    }
                    houseManager.OnBuildHouseClick(areaIndex);
                    break;

                case 2://点击了建造确认
                    GameObject obj = eventData.pointerCurrentRaycast.gameObject;
                    // The name of the button hit decides the action; any other hit leaves the
                    // state at 2.
                    switch (obj.name)
                    {
                        case "sure":
                            houseManager.OnBuildHouseSureClick(areaIndex, House);
                            MakesureClickSwitch(false);
                            break;

                        case "cancel":
                            MakesureClickSwitch(false);
                            // Cancel hides the preview again, and the call above has already
                            // returned the plot to state 1.
                            House.gameObject.SetActive(false);
                            break;
                    }
                    break;

                case 3://有房子了
                    break;
            }
        }

        public void MakesureClickSwitch(bool isOpen)
        {
            makesureClick.gameObject.SetActive(isOpen);
            // An occupied plot keeps state 3; otherwise true sets state 2 and false sets state 1,
            // whatever the earlier state was.
            if (houseAreaState == 3)
            {
                return;
            }
            houseAreaState = isOpen ? 2 : 1;
        }

        /// <summary>
        /// 告诉周围的区域可以放置房子
        /// </summary>
        public void OnCanBuildHouse(House h)
        {
            // Only an occupied plot opens its neighbours.
            if (houseAreaState != 3)
            {
                return;
            }
            foreach (HouseAreaInteractable hai in extendList)
            {
                hai.SetCanBuildHouse(h);
            }
        }

        private void SetCanBuildHouse(House h)
        {
            // Only plots in state 0 become buildable, so occupied or already offered neighbours
            // are untouched; the collider is enabled so clicks can reach the plot.
            if (houseAreaState != 0)
            {
                return;
            }
            houseAreaState = 1;
            collider2.enabled = true;
            House = h;
            Transform buildMark = transform.Find("BuildMark");
            Transform houseTree = transform.Find("HouseTree");
            buildMark.gameObject.SetActive(true);
            houseTree.gameObject.SetActive(false);
        }

        public void CancelCanBuildHouse()
        {
            // Only a buildable plot that is not waiting for confirmation is reset.
            if (houseAreaState != 1)
            {
                return;
            }
            houseAreaState = 0;
            collider2.enabled = false;
            House = null;
            Transform buildMark = transform.Find("BuildMark");
            Transform houseTree = transform.Find("HouseTree");
            buildMark.gameObject.SetActive(false);
            houseTree.gameObject.SetActive(true);
        }

        /// <summary>
        /// 设置房子到该区域
        /// </summary>
        public void SetHouse(House h)
        {
            if (houseAreaState == 3)
            {
                Debug.LogError("要放置的地方有房子了!");
                return;
            }
            houseAreaState = 3;
            collider2.enabled = true;
            //设置房子父类
            h.transform.SetParent(transform);
            h.transform.localPosition = Vector3.zero;
            House = h;
            House.OpenDogAction(1, true);
            House.PosIndex = AreaIndex;
            House.IsPut2HouseArea = true;
            Transform houseTree = transform.Find("HouseTree");
            houseTree.gameObject.SetActive(false);
        }

        //关闭延申区域的树
        private void HideExtendTree()
        {
            //放置房子之后把本房子和周围房子的树都取消激活
            var houseTree = transform.Find("HouseTree");
            houseTree.gameObject.SetActive(false);
            foreach (HouseAreaInteractable hai in extendList)
            {
                houseTree = hai.transform.Find("HouseTree");
                houseTree.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 从此区域移除已经完成的房子
        /// </summary>
        public void RemoveCompleteHouse()
        {
            // Only an occupied plot is cleared; here the House is only released from the plot
            // reference, not hidden or destroyed.
            if (houseAreaState != 3)
            {
                return;
            }
            houseAreaState = 0;
            collider2.enabled = false;
            House = null;
            Transform houseTree = transform.Find("HouseTree");
            houseTree.gameObject.SetActive(true);
        }

        private void Update()
        {
            if (!makesureClick || !makesureClick.gameObject.activeInHierarchy)
            {
                return;
            }
            float disSize = Camera.main.orthographicSize - 7.5f;
            float addScale = disSize / 27.5f;
            // Uses the same zoom scaling as House: orthographic size 7.5 gives scale 1, and 21.25
            // gives 1.5.
            makesureClick.localScale = (1 + addScale) * Vector3.one;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Marks a drag in progress so the click handler returns early.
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
