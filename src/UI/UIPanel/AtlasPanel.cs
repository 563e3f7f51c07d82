/*
 * Collection screen with dog and house scroll views, each split into found and locked sections
 * over 30 entries. OnInit records the starting size of every content rect. Each ShowBox despawns
 * all pooled items, then spawns a found dog item and a found house item for each owned entry and a
 * locked pair for every index from 1 to 30 not owned. It then restores the saved sizes and adds
 * height for the rows. The toggle switches the active scroll view, and Update pushes the top money
 * panel again every three seconds while enabled.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.ConfigData;
using Assets.Scripts.Wealth;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class AtlasPanel:UiPanelBase
    {
        /// <summary>
        /// 列数
        /// </summary>
        private const int COLUMN_COUNT=4;


        public GameObject dogScorll;
        public GameObject houseScorll;
        public Text foundDogCountText;
        public Text lockDogCountText;
        public Text foundHouseCountText;
        public Text lockHouseCountText;
        public RectTransform dogScorllContent;
        public RectTransform houseScorllContent;
        public RectTransform dogFoundContent;
        public RectTransform houseFoundContent;
        public RectTransform dogLockContent;
        public RectTransform houseLockContent;


        /// <summary>
        /// Fetched from PoolManager on the first ShowBox and reused afterwards; every atlas item is
        /// spawned from it and despawned back into it.
        /// </summary>
        private SpawnPool itemPool;


        private AudioManager audioManager;

        private WealthManager wealthManager;

        private ConfigDataManager configDataManager;

        /// <summary>
        /// Captured once in OnInit; ShowBox resets to these before adding height so that reopening
        /// the panel does not keep growing the content.
        /// </summary>
        private Vector2 initDogContentSize;
        private Vector2 initHouseContentSize;
        private Vector2 initFoundDogSize;
        private Vector2 initFoundHouseSize;
        private Vector2 initLockDogSize;
        private Vector2 initLockHouseSize;

        public override void OnInit()
        {
            audioManager = FindObjectOfType<AudioManager>();
            wealthManager = FindObjectOfType<WealthManager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            initDogContentSize = dogScorllContent.sizeDelta;
            initHouseContentSize = houseScorllContent.sizeDelta;
            initFoundDogSize = dogFoundContent.sizeDelta;
            initFoundHouseSize = houseFoundContent.sizeDelta;
            initLockDogSize = dogLockContent.sizeDelta;
            initLockHouseSize = houseLockContent.sizeDelta;
        }

        public override void ShowBox()
        {
            base.ShowBox();
            PushPanel(UiPanelType.TopMoneyPanel);
            if (!itemPool)
            {
                itemPool = PoolManager.Pools["ItemPool"];
            }

            int foundDogCount = wealthManager.HouseInfoDictionary.Count;
            // The total of 30 matches the 1 to 30 loop below, so owning 12 dogs leaves 18 locked.
            int lockDogCount = 30 - foundDogCount;

            foundDogCountText.text = string.Format("{0}/{1}",foundDogCount,30);
            // House counts reuse the dog counts because each owned entry is one dog and its house.
            foundHouseCountText.text = string.Format("{0}/{1}",foundDogCount,30);
            lockDogCountText.text = string.Format("{0}/{1}",lockDogCount,30);
            lockHouseCountText.text = string.Format("{0}/{1}",lockDogCount,30);


            //清空图集
            var dogFoundContainer = dogFoundContent.Find("Content");
            // Children are walked from the last one down so the remaining indices stay valid if
            // despawning takes a child out of the container.
            for (int i = dogFoundContainer.childCount - 1; i >= 0; i--)
            {
                itemPool.Despawn(dogFoundContainer.GetChild(i));
            }
            var dogLockContainer = dogLockContent.Find("Content");
            for (int i = dogLockContainer.childCount - 1; i >= 0; i--)
            {
                itemPool.Despawn(dogLockContainer.GetChild(i));
            }
            var houseFoundContainer = houseFoundContent.Find("Content");
            for (int i = houseFoundContainer.childCount - 1; i >= 0; i--)
            {
                itemPool.Despawn(houseFoundContainer.GetChild(i));
            }
            var houseLockContainer = houseLockContent.Find("Content");
            for (int i = houseLockContainer.childCount - 1; i >= 0; i--)
            {
                itemPool.Despawn(houseLockContainer.GetChild(i));
            }

            // The found loop reads item.HouseIndex while the locked loop checks keys, so keys must
            // equal each entry's HouseIndex for the two sections to agree.
            var dic = wealthManager.HouseInfoDictionary;
            //已拥有
            foreach (var item in dic.Values)
            {
                //绑定参数，供按钮监听回调使用
                int clickIndex = item.HouseIndex;

                //配置信息
                var houseDogInfo = configDataManager.HouseDogInfoDictionary[item.HouseIndex];

                //狗狗图片
                Sprite dogSprite = configDataManager.GetDogSprite(item.HouseIndex);
                //初始化图集——狗相关
                //实例化，并添加到图集中
                var dogFoundItem = itemPool.Spawn("AtlasFoundDogItem", dogFoundContainer);
                //狗的稀有度
                var quality = dogFoundItem.Find("QualityText").GetComponent<Text>();
                quality.text = houseDogInfo.Quality;
                //狗的等級
                var dogLevel = dogFoundItem.Find("LevelText").GetComponent<Text>();
                dogLevel.text = "等級" + item.DogLevel;
                //狗的头像
                var image = dogFoundItem.Find("HeadImg").GetComponent<Image>();
                image.sprite = dogSprite;
                //如果不设置此属性原图不显示，会拉伸
                image.SetNativeSize();
                //狗的名称
                var text = dogFoundItem.Find("Text").GetComponent<Text>();
                text.text = houseDogInfo.DogName;
                var dogFoundItemButton = dogFoundItem.GetComponent<Button>();
                // Pooled items keep listeners from their earlier use, so they are cleared before
                // this entry's listener is added.
                dogFoundItemButton.onClick.RemoveAllListeners();
                dogFoundItemButton.onClick.AddListener(() =>
                {
                    var houseOperationPanel = (HouseOperationPanel)PushPanel(UiPanelType.HouseOperationPanel);
                    // clickIndex is a local declared in the loop body, so each closure keeps its
                    // own index; dog items pass false and house items pass true as the first
                    // argument.
                    houseOperationPanel.SetShowOption(false, 0,clickIndex);
                });

                //房子图片
                Sprite houseSprite = configDataManager.GetHouseSprite(item.HouseIndex);

                //初始化图集——房子相关
                //实例化，并添加到图集中
                var housFoundItem = itemPool.Spawn("AtlasFoundHouseItem", houseFoundContainer);
                //房子的稀有度
                var houseQuality = housFoundItem.Find("QualityText").GetComponent<Text>();
                houseQuality.text = houseDogInfo.Quality;
                //房子的等級
                var houseDogLevel = housFoundItem.Find("LevelText").GetComponent<Text>();
                houseDogLevel.text = "等級" + item.HouseLevel;
                //房子的图片
                var housImg = housFoundItem.Find("HeadImg").GetComponent<Image>();
                housImg.sprite = houseSprite;
                //房子的名称
                var houseText = housFoundItem.Find("Text").GetComponent<Text>();
                houseText.text = houseDogInfo.HouseName;
                var housFoundItemButton = housFoundItem.GetComponent<Button>();
                housFoundItemButton.onClick.RemoveAllListeners();
                housFoundItemButton.onClick.AddListener(() =>
                {
                    var houseOperationPanel = (HouseOperationPanel)PushPanel(UiPanelType.HouseOperationPanel);
                    houseOperationPanel.SetShowOption(true, 0,clickIndex);
                });


            }
            //添加未拥有的狗狗
            for (int i = 1; i <= 30; i++)
            {
                // Owned indices are skipped so that an owned entry is not also listed as locked.
                if (dic.ContainsKey(i))
                {
                    continue;
                }

                //配置信息

                var houseDogInfo = configDataManager.HouseDogInfoDictionary[i];
                //未拥有的狗狗形象
                var dogShadowSprite = configDataManager.GetDogShadowSprite(i);
                //初始化图集——狗相关
                //实例化，并添加到图集中
                var dogLockItem = itemPool.Spawn("AtlasLockDogItem", dogLockContainer);
                //狗的稀有度
                var quality = dogLockItem.Find("QualityText").GetComponent<Text>();
                quality.text = houseDogInfo.Quality;
                //狗的头像
                var image = dogLockItem.Find("HeadImg").GetComponent<Image>();
                image.sprite = dogShadowSprite;
                //如果不设置此属性原图不显示，会拉伸
                image.SetNativeSize();
                //狗的名称
                var text = dogLockItem.Find("Text").GetComponent<Text>();
                text.text = houseDogInfo.DogName;

                //初始化图集——房子
                //实例化，并添加到图集中
                var houseLockItem = itemPool.Spawn("AtlasLockHouseItem", houseLockContainer);
                //房子的稀有度
                var houseQuality = houseLockItem.Find("QualityText").GetComponent<Text>();
                houseQuality.text = houseDogInfo.Quality;
                //房子的名称
                var houseText = houseLockItem.Find("Text").GetComponent<Text>();
                houseText.text = houseDogInfo.HouseName;

            }
            
            //设置容器的初始高度
            dogScorllContent.sizeDelta = initDogContentSize;
            // Sizes are reset to the OnInit values before heights are added, so each ShowBox
            // computes from the same base.
            houseScorllContent.sizeDelta = initHouseContentSize;
            dogFoundContent.sizeDelta = initFoundDogSize;
            houseFoundContent.sizeDelta = initFoundHouseSize;
            dogLockContent.sizeDelta = initLockDogSize;
            houseLockContent.sizeDelta = initLockHouseSize;

            //扩展高度
            int dogFoundRowCount = foundDogCount / COLUMN_COUNT + 1;
            // One row is added to the integer division: 12 found gives 12/4+1 = 4 rows and
            // 4*233+15 = 947, while 18 locked gives 5 rows and 1180.
            float dogFoundHeight = dogFoundRowCount * 233 + 15;
            int dogLockRowCount = lockDogCount / COLUMN_COUNT + 1;
            float dogLockHeight = dogLockRowCount * 233 + 15;
            dogFoundContent.sizeDelta += Vector2.up * dogFoundHeight;
            dogLockContent.sizeDelta += Vector2.up * dogLockHeight;
            // The outer scroll content grows by both section heights, and the house view reuses
            // the dog heights because the counts are shared.
            dogScorllContent.sizeDelta += Vector2.up * (dogLockHeight+dogFoundHeight);
            houseFoundContent.sizeDelta += Vector2.up * dogFoundHeight;
            houseLockContent.sizeDelta += Vector2.up * dogLockHeight;
            houseScorllContent.sizeDelta += Vector2.up * (dogLockHeight+dogFoundHeight);
        }

        public void OnChangeToggleChange(bool ison)
        {
            // On shows the house view and off shows the dog view, playing the click sound either
            // way.
            dogScorll.SetActive(!ison);
            houseScorll.SetActive(ison);
            audioManager.PlaySound(ClipName.ButtonClick);
        }

        private const float CALL_INTERVAL = 3f;

        //每隔3秒，更新货币最新显示，解决app恢复后界面货币显示不是最新的问题
        private float timer = 3;

        void Update()
        {
            // timer starts at CALL_INTERVAL, so the first Update after enabling pushes at once; it
            // is reset to 0 rather than reduced, so leftover time is dropped.
            timer += Time.deltaTime;
            if (timer < CALL_INTERVAL)
            {
                return;
            }
            timer = 0;
            PushPanel(UiPanelType.TopMoneyPanel);
        }
    }
}
