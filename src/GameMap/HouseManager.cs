/*
 * Keeps every loaded house keyed by its house index and turns map clicks on houses and dogs into
 * harvesting, friend visits, building or moving houses, and four dog mini-games. OnInit must run
 * before LoadHouse, because it builds HouseAreaDictionary from houseAreaRoot's children and hooks
 * the decorate-unlock event. OnStart fetches the pool that SpawnFlowItemShow draws its flying
 * items from. The dogGame1 to dogGame4 fields, IsBuilding and Visiting work as shared mode flags:
 * OnHouseClick and OnDogClick test them first, and Update finishes whichever dog game is pending
 * on the next left mouse press.
 */
using Cinemachine;
using DG.Tweening;
using LitJson;
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Audio;
using Assets.Scripts.ConfigData;
using Assets.Scripts.Production;
using Assets.Scripts.UI;
using Assets.Scripts.UI.UIPanel;
using Assets.Scripts.Wealth;
using Assets.Scripts.Achievement;

namespace Assets.Scripts.GameMap
{
    public class HouseManager : MonoBehaviour, IManagerInit, IManagerStart
    {
        /// <summary>
        /// Holds loaded houses keyed by House.HouseIndex; LoadHouse and a confirmed new build add
        /// to it. Lookups index it directly, so an unknown index throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, House> houseDictionary = new Dictionary<int, House>();
        /// <summary>
        /// Houses in the areas next to the visiting house, highlighted as valid targets; while
        /// Visiting is set, OnHouseClick ignores any house not in this list.
        /// </summary>
        private readonly List<House> visiteList = new List<House>();

        private CinemachineVirtualCamera cinemachineVirtualCamera;
        private AchievementManager achievementManager;
        private ConfigDataManager configDataManager;
        private ProduceManager produceManager;
        private WealthManager wealthManager;
        private AudioManager audioManager;
        private UiManager uiManager;

        private SpawnPool flowItemPool;
        private DialogPanel dialog;

        public Transform houseAreaRoot;
        /// <summary>
        /// Area index of a house being moved, or -1 when a new house is being placed;
        /// OnBuildHouseSureClick chooses its branch from it and then resets it to -1.
        /// </summary>
        private int oriHousePos = -1;
        /// <summary>
        /// Each holds the house index of the dog whose mini-game (idea 1 to 4) is pending, or 0
        /// when none is; Update checks them in order 1 to 4 and runs only one branch per press.
        /// </summary>
        private int dogGame1;
        private int dogGame2;
        private int dogGame3;
        private int dogGame4;

        /// <summary>
        /// Area components keyed by their AreaIndex, filled once in OnInit.
        /// </summary>
        public Dictionary<int, HouseAreaInteractable> HouseAreaDictionary { get; set; }
        /// <summary>
        /// Stays true while the hide-and-seek panel runs, because dogGame4 is not cleared until a
        /// result comes back.
        /// </summary>
        public bool IsDogGame4 { get; private set; }
        public bool IsBuilding { get; private set; }
        /// <summary>
        /// House index of the house making the visit, or 0 when no visit is active, so house
        /// indices are taken to be positive.
        /// </summary>
        public int Visiting { get; private set; }

        public void OnInit()
        {
            cinemachineVirtualCamera = FindObjectOfType<CinemachineVirtualCamera>();
            achievementManager = FindObjectOfType<AchievementManager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            produceManager = FindObjectOfType<ProduceManager>();
            wealthManager = FindObjectOfType<WealthManager>();
            audioManager = FindObjectOfType<AudioManager>();
            uiManager = FindObjectOfType<UiManager>();

            HouseAreaDictionary = new Dictionary<int, HouseAreaInteractable>();

            // Every direct child of houseAreaRoot needs a HouseAreaInteractable with a unique
            // AreaIndex; a missing component gives a null reference and a repeated index makes Add
            // throw.
            for (int i = 0; i < houseAreaRoot.childCount; i++)
            {
                HouseAreaInteractable area = houseAreaRoot.GetChild(i).GetComponent<HouseAreaInteractable>();
                HouseAreaDictionary.Add(area.AreaIndex, area);
            }

            // Indexes houseDictionary directly, so the house must already be loaded when the
            // unlock event fires.
            wealthManager.OnUnlockHouseDecorate += (index, lv) => houseDictionary[index].UnlockDecorate(lv, false);
        }

        public void OnStart()
        {
            // Looks the pool up by name, so a pool named FlowItemPool has to exist by start time.
            flowItemPool = PoolManager.Pools["FlowItemPool"];
        }

        public int GetHousePos(int houseIndex)
        {
            House house = houseDictionary[houseIndex];
            return house.PosIndex;
        }

        public bool OpenDogAction(int index, int actionIndex, bool isShow)
        {
            audioManager.PlayRandomDogSound();
            return houseDictionary[index].OpenDogAction(actionIndex, isShow, true);
        }

        public bool GetDogActionState(int index, int actionIndex)
        {
            return houseDictionary[index].GetDogActionState(actionIndex);
        }

        /// <summary>
        /// Instantiates the House prefab for this index, places it in the area, applies the saved
        /// decoration level, and reopens dog actions 1 through UnlockDogActionCount with a third
        /// argument of false, not the true that OpenDogAction above passes.
        /// </summary>
        public void LoadHouse(int areaIndex, int houseIndex, int decorate)
        {
            House house1 = Resources.Load<House>("MapHouse/House" + houseIndex);
            House house = Instantiate(house1);

            HouseAreaInteractable area = HouseAreaDictionary[areaIndex];
            area.SetHouse(house);
            house.UnlockDecorate(decorate, true);
            int count = wealthManager.HouseInfoDictionary[houseIndex].UnlockDogActionCount;
            for (int i = 1; i <= count; i++)
            {
                house.OpenDogAction(i, true, false);
            }

            // Keyed by the prefab's HouseIndex rather than the houseIndex argument; loading the
            // same house twice makes Add throw.
            houseDictionary.Add(house.HouseIndex, house);

            // Includes inactive children. Only renderers on the "house" sorting layer are shifted:
            // in area 3, an order of 2 becomes 32, so higher-numbered areas draw over lower ones
            // while orders inside one house stay below 10.
            SpriteRenderer[] renderers = area.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer sr in renderers)
            {
                if (sr.sortingLayerName != "house") continue;
                sr.sortingOrder += 10 * areaIndex;
            }
        }

        /// <summary>
        /// A state of 0 marks the house harvestable, and a nonzero state is a dog idea. A
        /// harvestable flag that is already set is not cleared by a nonzero state; only a harvest
        /// click clears it.
        /// </summary>
        public void SetCanHarvestOrDogIdea(int houseIndex, int state)
        {
            House house = houseDictionary[houseIndex];
            if (!house.IsCanHarvest)
            {
                house.IsCanHarvest = state == 0;
            }

            if (state == 0) return;
            // Caps dog ideas at five houses. With 4 houses holding ideas, this one gets the state;
            // with 5, the new idea is dropped. The count includes this house if it already has an
            // idea.
            int dogIndeaHouse = houseDictionary.Values.Count(h => h.DogIdea > 0);
            if (dogIndeaHouse >= 5) return;
            house.DogIdea = state;
        }

        public void OnVisiteFriend(int houseIndex)
        {
            visiteList.Clear();
            // First throws InvalidOperationException if no area holds this house. ExtendList gives
            // the neighbouring areas, and empty ones are skipped.
            List<HouseAreaInteractable> ul = HouseAreaDictionary.Values.First(area => area.House && area.House.HouseIndex == houseIndex).ExtendList;
            foreach (HouseAreaInteractable houseArea in ul)
            {
                if (!houseArea.House) continue;
                houseArea.House.SetHouseClickColor(true);
                visiteList.Add(houseArea.House);
            }

            VisitePanel visitePanel = (VisitePanel)uiManager.ShowBox(UiPanelType.VisitePanel);
            visitePanel.SetBottomTip(true);
            // Set last. The target is then chosen through OnHouseClick.
            Visiting = houseIndex;
        }

        public bool IsNeighbor(int visiteIndex, int usIndex)
        {
            // Uses the same neighbour lookup as OnVisiteFriend; returns true when visiteIndex's
            // house sits in one of usIndex's neighbouring areas.
            List<HouseAreaInteractable> ul = HouseAreaDictionary.Values.First(area => area.House && area.House.HouseIndex == usIndex).ExtendList;
            List<House> friendList = ul.Where(area => area.House).Select(area => area.House).ToList();

            House visitedHouse = houseDictionary[visiteIndex];
            return friendList.Contains(visitedHouse);
        }

        /// <summary>
        /// Skips highlighting and confirmation: runs the visit coroutine from visiteIndex's house
        /// to usIndex's house, and clears Visiting when the coroutine calls back.
        /// </summary>
        public void OnVisiteFriendDirect(int visiteIndex, int usIndex)
        {
            Visiting = visiteIndex;
            House visiteHouse = houseDictionary[usIndex];
            VisitePanel visitePanel = (VisitePanel)uiManager.ShowBox(UiPanelType.VisitePanel);
            StartCoroutine(visitePanel.VisiteCoroutine(houseDictionary[Visiting], visiteHouse, () => Visiting = 0));
        }

        public void OnCanbuildHouse(int houseIndex, bool isChange)
        {
            House house;
            // When moving, the house is already placed and its area index is remembered. Otherwise
            // a new house is instantiated from the prefab.
            if (isChange)
            {
                house = houseDictionary[houseIndex];
                oriHousePos = house.PosIndex;
            }
            else
            {
                House house1 = Resources.Load<House>("MapHouse/House" + houseIndex);
                house = Instantiate(house1);
            }

            // Hidden until an area shows it. Every area gets the candidate, and IsBuilding blocks
            // house and dog clicks until the build is confirmed.
            house.gameObject.SetActive(false);
            foreach (int key in HouseAreaDictionary.Keys)
            {
                HouseAreaDictionary[key].OnCanBuildHouse(house);
            }

            IsBuilding = true;
        }

        public void OnBuildHouseSureClick(int areaIndex, House house)
        {
            // The lambda reads oriHousePos when OK is pressed, not when it is created. A move
            // removes the house from its old area, while a new house is registered with the wealth
            // and produce managers. Either way it is then placed and the build state is reset.
            Action okAction = () =>
            {
                foreach (int key in HouseAreaDictionary.Keys)
                {
                    HouseAreaDictionary[key].CancelCanBuildHouse();
                }
                if (oriHousePos >= 0)
                {
                    HouseAreaDictionary[oriHousePos].RemoveCompleteHouse();
                }
                else
                {
                    houseDictionary.Add(house.HouseIndex, house);
                    wealthManager.PutHouse(house.houseIndex, house.Quality);
                    produceManager.AddHouse(house.houseIndex, house.Quality);
                }

                HouseAreaDictionary[areaIndex].SetHouse(house);
                IsBuilding = false;
                oriHousePos = -1;
            };
            // Cancel only hides the house. IsBuilding and oriHousePos stay as they are, so another
            // area can still be chosen.
            Action cancleAction = () =>
            {
                house.gameObject.SetActive(false);
            };
            AskTipPanel tipPanel = (AskTipPanel)uiManager.ShowBox(UiPanelType.AskTipPanel);
            tipPanel.SetSureTip("确定要在這里建造房子吗？", okAction, cancleAction);
        }

        public void OnBuildHouseClick(int areaIndex)
        {
            foreach (int key in HouseAreaDictionary.Keys)
            {
                // Only the clicked area gets true; every other area is switched off.
                HouseAreaDictionary[key].MakesureClickSwitch(key == areaIndex);
            }
        }

        public void OnHouseClick(int houseIndex)
        {
            // Dog games and building block clicks outright. Otherwise the checks run in order:
            // visit target, harvest, then the info panel.
            if (dogGame1 > 0 || dogGame2 > 0 || dogGame3 > 0 || dogGame4 > 0 || IsBuilding) return;
            House clickHouse = houseDictionary[houseIndex];

            if (Visiting > 0)
            {
                // While visiting, clicks on houses that are not highlighted do nothing.
                if (visiteList.All(h => h.HouseIndex != houseIndex)) return;
                // On confirm, clears the highlights and runs the visit from Visiting's house to
                // the clicked one, and Visiting returns to 0 at the end. Cancel is null, so
                // dismissing the prompt keeps the highlights and the visit mode.
                Action sureCallBack = () =>
                {
                    foreach (House h in visiteList)
                    {
                        h.SetHouseClickColor(false);
                    }
                    visiteList.Clear();

                    VisitePanel visitePanel = (VisitePanel)uiManager.GetUiPanel(UiPanelType.VisitePanel);
                    StartCoroutine(visitePanel.VisiteCoroutine(houseDictionary[Visiting], clickHouse, () => Visiting = 0));
                };

                AskTipPanel tipPanel = (AskTipPanel)uiManager.ShowBox(UiPanelType.AskTipPanel);
                string tip = string.Format("确定要去{0}家串門吗？", configDataManager.HouseDogInfoDictionary[houseIndex].DogName);
                tipPanel.SetSureTip(tip, sureCallBack, null);
                audioManager.PlaySound(ClipName.ClickHouse);

                return;
            }

            // A harvest uses up the click. ProduceManager returns the bone count, which the
            // flying-item effect shows.
            if (clickHouse.IsCanHarvest)
            {
                audioManager.PlaySound(ClipName.ClickBubble);
                int boneCount = produceManager.OnHarvestBoneClick(houseIndex);
                clickHouse.IsCanHarvest = false;
                StartCoroutine(SpawnFlowItemShow(boneCount, clickHouse.transform, "bone"));
                return;
            }

            audioManager.PlaySound(ClipName.ClickHouse);
            CameraLookAt(clickHouse.transform);
            clickHouse.SetHouseClickColor(true);
            // Clears the highlight when the info panel closes.
            Action closeCallback = () => houseDictionary[houseIndex].SetHouseClickColor(false);
            var panel = (HouseClickPanel)uiManager.ShowBox(UiPanelType.HouseClickPanel);
            panel.SetClickInfo(houseIndex, false, closeCallback);
        }

        /// <summary>
        /// Places spawned UI items at the screen point of the source object and moves them under
        /// the target's parent in the top money panel.
        /// </summary>
        IEnumerator SpawnFlowItemShow(int count, Transform from, string flowName)
        {
            TopMoneyPanel topPanel = (TopMoneyPanel)uiManager.GetUiPanel(UiPanelType.TopMoneyPanel);
            Transform target = topPanel.GetShowTrs(flowName);

            Vector3 fromPos = RectTransformUtility.WorldToScreenPoint(Camera.main, from.position);

            Transform textTrs = flowItemPool.Spawn("numText", target.parent);
            textTrs.position = fromPos;
            Text countText = textTrs.GetComponent<Text>();
            countText.text = count.ToString();
            // The number fades in to this colour over 0.3 s, holds 0.8 s, fades out over 0.5 s,
            // and is despawned after 1.6 s in all.
            Color oricolor = new Color32(0xff, 0xf7, 0x99, 0xff);
            countText.color = Color.clear;
            Sequence fade = DOTween.Sequence();
            fade.Append(countText.DOColor(oricolor, 0.3f));
            fade.AppendInterval(0.8f);
            fade.Append(countText.DOFade(0, 0.5f));
            fade.AppendCallback(() => flowItemPool.Despawn(textTrs));

            audioManager.PlaySound(ClipName.Collect);

            // Always six icons whatever the count, spawned 0.1 s apart and each flying 1.2 s; the
            // sixth spawns at 0.5 s and arrives at 1.7 s, then despawns.
            for (int i = 0; i < 6; i++)
            {
                Transform trs = flowItemPool.Spawn(flowName, target.parent);
                trs.position = fromPos;
                Tweener move = trs.DOMove(target.position, 1.2f);
                move.OnComplete(() =>
                {
                    flowItemPool.Despawn(trs);
                });
                yield return new WaitForSeconds(0.1f);
            }
        }

        public void OnDogClick(int dogIndex, GameObject clickDog)
        {
            // Unlike OnHouseClick, an active visit also blocks dog clicks.
            if (dogGame1 > 0 || dogGame2 > 0 || dogGame3 > 0 || dogGame4 > 0 || IsBuilding || Visiting > 0) return;

            CameraLookAt(clickDog.transform);

            House house = houseDictionary[dogIndex];
            // A pending idea starts its mini-game: the dog's house index goes into the matching
            // dogGame field, two lines are queued, and the idea is cleared so the next click opens
            // the normal panel. Values outside 1 to 4 only open the dialog and clear the idea.
            if (house.DogIdea > 0)
            {
                audioManager.PlaySound(ClipName.ClickBubble);
                dialog = (DialogPanel)uiManager.ShowBox(UiPanelType.DialogPanel);
                dialog.SetInfomation(dogIndex, clickDog.transform);
                switch (house.DogIdea)
                {
                    case 1:
                        dogGame1 = dogIndex;
                        dialog.SetDialog("主人,好无聊啊!過来陪我聊天吧~");
                        dialog.SetDialog("就是想和你聊天,就是喜欢主人你呢。");
                        break;
                    case 2:
                        dogGame2 = dogIndex;
                        dialog.SetDialog("主人主人,快来看我可爱吗\n(●'◡'●)");
                        dialog.SetDialog("快来陪陪我吧(/▽＼)");
                        // Zooms the camera for the second game; nothing in this class restores the
                        // size.
                        cinemachineVirtualCamera.m_Lens.OrthographicSize = 7.5f;
                        break;
                    case 3:
                        dogGame3 = dogIndex;
                        dialog.SetDialog("主人我餓了!");
                        dialog.SetDialog("喂我些狗粮吧!");
                        break;
                    case 4:
                        dogGame4 = dogIndex;
                        dialog.SetDialog("主人,我想玩捉迷藏!");
                        dialog.SetDialog("快来找我吧\n(ง •_•)ง");
                        break;
                }

                house.DogIdea = 0;
                return;
            }

            // Closing the info panel also hides the dog's dialog.
            Action closeCallBack = () =>
            {
                uiManager.HideBox(UiPanelType.DialogPanel);
            };

            HouseClickPanel houseClickPanel = (HouseClickPanel)uiManager.ShowBox(UiPanelType.HouseClickPanel);
            houseClickPanel.SetClickInfo(dogIndex, true, closeCallBack);

            dialog = (DialogPanel)uiManager.ShowBox(UiPanelType.DialogPanel);
            dialog.SetInfomation(dogIndex, clickDog.transform);
            // Picks dialogCount distinct random lines; a repeated index is retried through i--, so
            // DialogData must hold at least dialogCount entries.
            int dialogCount = 1;
            Dictionary<int, string> showedTexts = new Dictionary<int, string>();
            JsonData jsonDatas = configDataManager.DialogData;
            for (int i = 0; i < dialogCount; i++)
            {
                int index = UnityEngine.Random.Range(0, jsonDatas.Count);
                if (showedTexts.ContainsKey(index))
                {
                    i--;
                }
                else
                {
                    string text = jsonDatas[index].ToString();
                    showedTexts.Add(index, text);
                    dialog.SetDialog(text);
                }
            }
        }

        /// <summary>
        /// Tweens the virtual camera's Follow transform toward the target's position, taken at call
        /// time, over 0.3 s, so the camera eases over rather than jumping.
        /// </summary>
        public void CameraLookAt(Transform target)
        {
            Transform cameraFollow = cinemachineVirtualCamera.Follow;
            DOTween.To(() => cameraFollow.position, p => cameraFollow.position = p, target.position, 0.3f);
        }

        void Update()
        {
            // Looks the dialog up again on each left press, because the game branches below hide
            // it and then reuse it.
            if (Input.GetMouseButtonDown(0))
            {
                dialog = (DialogPanel)uiManager.GetUiPanel(UiPanelType.DialogPanel);
                Action<int, int, Transform> addHeart = (dogindex, gameindex, trs) =>
                {
                    int baseHeartCount = produceManager.GetDogGameAwardHeartBase(dogindex, gameindex);
                    // Hearts are the base award times the dog's level; a base of 5 at level 3
                    // gives 15.
                    int heartCount = baseHeartCount * wealthManager.HouseInfoDictionary[dogindex].DogLevel;
                    wealthManager.AddHeart(heartCount);
                    StartCoroutine(SpawnFlowItemShow(heartCount, trs, "heart"));
                };

                if (dogGame1 > 0)
                {
                    // Returns while DialogCount is above 1, so the game only proceeds once the
                    // dialog is down to its last line.
                    if (dialog.DialogCount > 1) return;
                    dialog.HideBox();
                    House house = houseDictionary[dogGame1];
                    addHeart(dogGame1, 1, house.CurrentDog);
                    // The chat game pays at once and clears its flag right away.
                    achievementManager.SetAchievementProgress(9, 1);
                    dogGame1 = 0;
                }
                else if (dogGame2 > 0)
                {
                    if (dialog.DialogCount > 1) return;
                    dialog.HideBox();
                    int dogIndex = dogGame2;
                    // Cleared before the panel opens so later presses do not start it again; the
                    // reward uses the captured dogIndex when the leave-time panel calls back.
                    dogGame2 = 0;
                    Action callback = () =>
                    {
                        House house = houseDictionary[dogIndex];
                        addHeart(dogIndex, 2, house.CurrentDog);
                        achievementManager.SetEveryDayTaskProgress(7, 1);
                        achievementManager.SetAchievementProgress(2, 1);
                    };

                    Game2LeaveTime leaveTime = (Game2LeaveTime)uiManager.ShowBox(UiPanelType.DogGame2LeaveTime);
                    leaveTime.WaitGame2(callback);
                }
                else if (dogGame3 > 0)
                {
                    if (dialog.DialogCount > 1) return;
                    dialog.HideBox();
                    int dogIndex = dogGame3;
                    // Cleared at once as well; the reward and reply come when DogGame3Panel calls
                    // CompleteAction.
                    dogGame3 = 0;
                    Action callback = () =>
                    {
                        House house = houseDictionary[dogIndex];
                        addHeart(dogIndex, 3, house.CurrentDog);
                        dialog = (DialogPanel)uiManager.ShowBox(UiPanelType.DialogPanel);
                        dialog.SetDialog("真香！");
                    };
                    DogGame3Panel game3 = (DogGame3Panel)uiManager.ShowBox(UiPanelType.DogGame3Panel);
                    game3.CompleteAction = callback;
                }
                else if (dogGame4 > 0)
                {
                    if (dialog.DialogCount > 1) return;
                    // dogGame4 stays set until the panel reports, so IsDogGame4 stops presses from
                    // starting a second round.
                    if (IsDogGame4) return;
                    IsDogGame4 = true;
                    dialog.HideBox();
                    House house = houseDictionary[dogGame4];
                    int dogIndex = dogGame4;
                    Transform dogTrs = house.CurrentDog;
                    // Found: shows the dog again, pays hearts and advances progress. Not found:
                    // shows the dog without a reward. Both clear dogGame4 and IsDogGame4.
                    Action action1 = () =>
                    {
                        dogGame4 = 0;
                        dogTrs.gameObject.SetActive(true);
                        addHeart(dogIndex, 4, dogTrs);
                        dialog = (DialogPanel)uiManager.ShowBox(UiPanelType.DialogPanel);
                        dialog.SetDialog("主人真厉害，一下子就找到了");
                        IsDogGame4 = false;
                        achievementManager.SetEveryDayTaskProgress(10, 1);
                        achievementManager.SetAchievementProgress(6, 1);
                    };
                    Action action2 = () =>
                    {
                        dogGame4 = 0;
                        dogTrs.gameObject.SetActive(true);
                        dialog = (DialogPanel)uiManager.ShowBox(UiPanelType.DialogPanel);
                        dialog.SetDialog("哈哈哈,主人没找到我,下次努力吧");
                        IsDogGame4 = false;
                    };
                    // Hides the dog while the hide-and-seek panel runs.
                    dogTrs.gameObject.SetActive(false);
                    DogGame4Panel game4 = (DogGame4Panel)uiManager.ShowBox(UiPanelType.DogGame4Panel);
                    game4.PlayGame4(dogIndex, action1, action2);
                }
            }
        }
    }
}
