/*
 * Drives a panel for one house-and-dog entry: it shows the house and dog details, the production
 * and heart rewards, level-up costs, unlockable dog actions and house decorations, and a list of
 * the dog's friends. OnInit must run first because it looks up the managers and wires the tab
 * toggles. SetShowOption then picks the tab and the entry, stores the entry in
 * currentShowDogIndex, and calls SetPanelInfo. SetPanelInfo fills every widget and rebinds all
 * button listeners, with values captured at that moment. Level-ups go through WealthManager and
 * then refresh the panel. Unlocks take two steps: the UnlockDogOrHouse animation, then
 * OnUnlockSureClick, which reads the three unlock fields.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.BabyFarm;
using Assets.Scripts.ConfigData;
using Assets.Scripts.GameMap;
using Assets.Scripts.Production;
using Assets.Scripts.Wealth;
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.UI.UIPanel
{
    /// <summary>
    /// Lets the player switch between a house tab and a dog tab, each with its own sub-pages. Every
    /// refresh is keyed by a HouseDogInfoDictionary / HouseInfoDictionary key, and the same key
    /// names the entry in both dictionaries.
    /// </summary>
    public class HouseOperationPanel : UiPanelBase
    {
        /// <summary>
        /// When on, it shows options[0] (the house side) and picks the house name; when off, it
        /// shows options[1] (the dog side).
        /// </summary>
        public Toggle changeOptionToggle;
        public Toggle[] option1ItemToggles;
        public Toggle[] option2ItemToggles;
        public GameObject[] options;
        public GameObject[] option1Items;
        public GameObject[] option2Items;
        /// <summary>
        /// Index of the toggle that changed most recently. OnOption1ToggleChange or
        /// OnOption2ToggleChange reads it to pick which page to show.
        /// </summary>
        int optionIndex;
        /// <summary>
        /// Dictionary key of the entry on display. The value 0 is treated as "nothing shown yet" by
        /// OnChangeOptionToggleChange.
        /// </summary>
        int currentShowDogIndex;
        SpawnPool itemPool;
        ShareManager shareManager;
        AudioManager audioManager;
        HouseManager houseManager;
        WealthManager wealthManager;
        ProduceManager produceManager;
        BabyFarmMamager babyFarmMamager;
        ConfigDataManager configDataManager;
        public Text toyText;
        public Text houseDogNameText;
        public Image houseImg;
        public Image dogImg;
        public Text qualityHouseText;
        public Text qualityDogText;
        public Text dogLevelText;
        public Text houseLevelText;
        public Text dogActionLevelText;
        public Text decorateLevelText;
        public Text houseDescriptionText;
        public Text houseOwnerText;
        public Text houseTypeText;
        public Text dogDescriptionText;
        public Text dogHouseNameText;
        public Text dogTypeText;
        public Text houseInfoTipText;
        public Text dogInfoTipText;
        public Button houseLevelUpButton;
        public Button dogLevelUpButton;
        public Text houseLevelUpCountText;
        public Text dogLevelUpCountText;
        /// <summary>
        /// Number of levels bought per house level-up click. The count button cycles it through 1,
        /// 5 and 10.
        /// </summary>
        int houseLevelUpCount = 1;
        int dogLevelUpCount = 1;
        public GameObject houseLevelUpBottom;
        public GameObject dogLevelUpBottom;
        /// <summary>
        /// 房屋收益信息
        /// </summary>
        public Transform houseProduceInfo;
        /// <summary>
        /// 愛心收益
        /// </summary>
        public Transform dogIdeaInfo;
        /// <summary>
        /// 裝飾選項
        /// </summary>
        public Transform decorateOption;
        /// <summary>
        /// 动作選項
        /// </summary>
        public Transform actionOption;
        /// <summary>
        /// 狗狗朋友列表
        /// </summary>
        public Transform friendItemRoot;
        /// <summary>
        /// 狗保姆已滿提示
        /// </summary>
        public GameObject babyFarmFullTipObj;
        /// <summary>
        /// Used twice: while SetPanelInfo runs, it holds how many slots are already unlocked; after
        /// the unlock animation, it holds the dictionary key that OnUnlockSureClick passes on.
        /// </summary>
        int unlockIndex;
        /// <summary>
        /// Slot number (1 to 4) chosen in the last unlock, stored when the animation ends.
        /// </summary>
        int unlockLv;
        bool unlockIsDog;
        /// <summary>
        /// Finds the managers in the scene and subscribes to the toggles. Each toggle gets two
        /// listeners, and UnityEvent runs them in the order they were added, so optionIndex is set
        /// before the show handler reads it.
        /// </summary>
        public override void OnInit()
        {
            shareManager = FindObjectOfType<ShareManager>();
            audioManager = FindObjectOfType<AudioManager>();
            houseManager = FindObjectOfType<HouseManager>();
            wealthManager = FindObjectOfType<WealthManager>();
            produceManager = FindObjectOfType<ProduceManager>();
            babyFarmMamager = FindObjectOfType<BabyFarmMamager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            itemPool = PoolManager.Pools["ItemPool"];
            changeOptionToggle.onValueChanged.AddListener(OnChangeOptionToggleChange);
            for (int i = 0; i < option1ItemToggles.Length; i++)
            {
                // The loop variable is copied because a for loop shares one variable across
                // iterations. Without the copy, every lambda would see the final value of i, which
                // is option1ItemToggles.Length.
                int index = i;
                Toggle toggle = option1ItemToggles[i];
                toggle.onValueChanged.AddListener((a) =>
                {
                    // Runs on every value change, whether the toggle turns on or off. Only the
                    // show handler filters out the off event.
                    SetOptionIndex(index);
                });
                toggle.onValueChanged.AddListener(OnOption1ToggleChange);
            }
            for (int i = 0; i < option2ItemToggles.Length; i++)
            {
                int index = i;
                Toggle toggle = option2ItemToggles[i];
                toggle.onValueChanged.AddListener((a) =>
                {
                    SetOptionIndex(index);
                });
                toggle.onValueChanged.AddListener(OnOption2ToggleChange);
            }
        }
        /// <summary>
        /// Swaps the two option roots, plays the click sound, and retitles the header with either
        /// the house name or the dog name of the entry on display.
        /// </summary>
        public void OnChangeOptionToggleChange(bool isOn)
        {
            options[0].SetActive(isOn);
            options[1].SetActive(!isOn);
            audioManager.PlaySound(ClipName.ButtonClick);
            // Before any entry has been shown, the key 0 is skipped, so no dictionary lookup is
            // made.
            if (currentShowDogIndex == 0)
            {
                return;
            }
            HouseDogData housedogInfo = configDataManager.HouseDogInfoDictionary[currentShowDogIndex];
            houseDogNameText.text = isOn ? housedogInfo.HouseName : housedogInfo.DogName;
        }
        private void SetOptionIndex(int index)
        {
            optionIndex = index;
        }
        /// <summary>
        /// Hides every sub-page under option1Items and shows the one at optionIndex. A toggle
        /// turning off returns early, so one switch gives one sound and one page change.
        /// </summary>
        public void OnOption1ToggleChange(bool isOn)
        {
            if (isOn == false)
            {
                return;
            }
            foreach (GameObject obj in option1Items)
            {
                obj.SetActive(false);
            }
            option1Items[optionIndex].SetActive(true);
            audioManager.PlaySound(ClipName.ButtonClick);
        }
        /// <summary>
        /// Same as OnOption1ToggleChange, but for the dog-side pages in option2Items.
        /// </summary>
        public void OnOption2ToggleChange(bool isOn)
        {
            if (isOn == false)
            {
                return;
            }
            foreach (GameObject obj in option2Items)
            {
                obj.SetActive(false);
            }
            option2Items[optionIndex].SetActive(true);
            audioManager.PlaySound(ClipName.ButtonClick);
        }
        /// <summary>
        /// Entry point used to open the panel on a given tab, page and entry. Setting isOn fires
        /// the handlers above only when the value actually changes.
        /// </summary>
        public void SetShowOption(bool ishouse, int option, int clickIndex)
        {
            changeOptionToggle.isOn = ishouse;
            Toggle[] option1or2 = ishouse ? option1ItemToggles : option2ItemToggles;
            option1or2[option].isOn = true;
            HouseDogData housedogInfo = configDataManager.HouseDogInfoDictionary[clickIndex];
            houseDogNameText.text = ishouse ? housedogInfo.HouseName : housedogInfo.DogName;
            // Has to be stored before SetPanelInfo runs, because SetLevelUpInfo reads this field
            // rather than the clickIndex parameter.
            currentShowDogIndex = clickIndex;
            SetPanelInfo(clickIndex);
        }
        public void OnShareButtonClick()
        {
            // The share key is built from the entry key. For example, entry 3 shares the texture
            // named "ShareDog3".
            shareManager.ShareConstantTexture("ShareDog" + currentShowDogIndex, null);
        }
        /// <summary>
        /// Refreshes the whole panel for one entry. It expects currentShowDogIndex to equal
        /// clickIndex already, because SetLevelUpInfo, called partway through, uses that field. It
        /// is called again after every level-up.
        /// </summary>
        public void SetPanelInfo(int clickIndex)
        {
            int toyValue = wealthManager.Toy.Value;
            HouseDogData houseDogData = configDataManager.HouseDogInfoDictionary[clickIndex];
            toyText.text = toyValue.ToString();
            HouseInfo houseInfo = wealthManager.HouseInfoDictionary[clickIndex];
            qualityDogText.text = houseDogData.Quality;
            qualityHouseText.text = houseDogData.Quality;
            houseImg.sprite = configDataManager.GetHouseSprite(clickIndex);
            dogImg.sprite = configDataManager.GetDogSprite(clickIndex);
            dogLevelText.text = "等級 " + houseInfo.DogLevel;
            houseLevelText.text = "等級 " + houseInfo.HouseLevel;
            dogActionLevelText.text = "动作 " + houseInfo.UnlockDogActionCount;
            decorateLevelText.text = "装飾 " + houseInfo.UnlockDecorateIndex;
            //解釋資料
            houseDescriptionText.text = houseDogData.HouseDescription;
            dogDescriptionText.text = houseDogData.DogDescription;
            houseOwnerText.text = houseDogData.DogName;
            dogHouseNameText.text = houseDogData.HouseName;
            houseTypeText.text = houseDogData.HouseType;
            dogTypeText.text = houseDogData.DogType;
            //產生量
            //產量
            Slider houseProduceCount = houseProduceInfo.Find("ProduceCount/Slider").GetComponent<Slider>();
            Text houseCountText = houseProduceCount.transform.Find("Text").GetComponent<Text>();
            //產速
            Slider houseProduceSpeed = houseProduceInfo.Find("ProduceSpeed/Slider").GetComponent<Slider>();
            Text houseSpeedText = houseProduceSpeed.transform.Find("Text").GetComponent<Text>();
            //產量的數值
            float houseProduceUpMinute = produceManager.GetProduceMinute(houseInfo.HouseIndex) / 60f;
            float housecurrentProduceSpeed = produceManager.GetHouseProduceBone(houseInfo.HouseIndex, houseInfo.HouseLevel, true);
            float housecurrentProduceCount = houseProduceUpMinute * housecurrentProduceSpeed;
            float housetotalProduceCount = produceManager.GetHouseProduceBone(houseInfo.HouseIndex, houseInfo.HouseLevel, false);
            if (housecurrentProduceCount > housetotalProduceCount)
            {
                housecurrentProduceCount = housetotalProduceCount;
            }
            int housecurrentProduceCountInt = Mathf.RoundToInt(housecurrentProduceCount);
            // The displayed integer is never below 0, even if the produce time comes back
            // negative.
            if (housecurrentProduceCountInt < 0)
            {
                housecurrentProduceCountInt = 0;
            }
            houseProduceCount.value = housecurrentProduceCount / housetotalProduceCount;
            houseCountText.text = string.Format("{0}/{1}", housecurrentProduceCountInt, housetotalProduceCount);
            //產速的數值
            float housetotalPerHourProduceCount = produceManager.GetHouseProduceBone(houseInfo.HouseIndex, 30, true);
            houseProduceSpeed.value = housecurrentProduceSpeed / housetotalPerHourProduceCount;
            houseSpeedText.text = string.Format("{0}/h", housecurrentProduceSpeed);
            //愛心
            for (int i = 0; i < 4; i++)
            {
                Text heart = dogIdeaInfo.GetChild(i).Find("Heart/Num").GetComponent<Text>();
                int heartCount = produceManager.GetDogGameAwardHeartBase(houseInfo.HouseIndex, i + 1) * houseInfo.DogLevel;
                heart.text = heartCount.ToString();
            }
            SetLevelUpInfo();
            // Fills the four slots under actionOption (dog) or decorateOption (house). A slot
            // numbered at or below the unlock count is owned. The slot just after it is the one
            // that can be bought. The slots after that are locked. For example, an unlock count of
            // 2 leaves slots 1 and 2 owned, slot 3 for sale and slot 4 locked.
            Action<bool> CheckOption = (isdog) =>
            {
                Transform root = isdog ? actionOption : decorateOption;
                for (int i = 1; i <= 4; i++)
                {
                    // The value read with 1 is shown as the toy cost and checked against Toy. The
                    // value read with 0 is shown in NeedBone and checked against Bone.
                    int spendToy = configDataManager.GetUnlockConfigCount(i, houseInfo.Quality, isdog, 1);
                    int spendBone = configDataManager.GetUnlockConfigCount(i, houseInfo.Quality, isdog, 0);
                    Transform option = root.GetChild(i - 1);
                    Transform toyTip = option.Find("ToyTip");
                    if (!isdog)
                    {
                        Text decorateName = option.Find("DecorateName").GetComponent<Text>();
                        switch (i)
                        {
                            case 1:
                                decorateName.text = houseDogData.DecorateName1;
                                break;
                            case 2:
                                decorateName.text = houseDogData.DecorateName2;
                                break;
                            case 3:
                                decorateName.text = houseDogData.DecorateName3;
                                break;
                            case 4:
                                decorateName.text = houseDogData.DecorateName4;
                                break;
                        }
                        // A decoration whose slot number is above the unlocked count keeps its
                        // name hidden as "???".
                        if (houseInfo.UnlockDecorateIndex < i)
                        {
                            decorateName.text = "???";
                        }
                    }
                    else
                    {
                        Text actionName = option.Find("ActionName").GetComponent<Text>();
                        switch (i)
                        {
                            case 1:
                                actionName.text = houseDogData.ActionName1;
                                break;
                            case 2:
                                actionName.text = houseDogData.ActionName2;
                                break;
                            case 3:
                                actionName.text = houseDogData.ActionName3;
                                break;
                            case 4:
                                actionName.text = houseDogData.ActionName4;
                                break;
                        }
                        // The same rule applies to actions: a name stays "???" until its slot has
                        // been unlocked.
                        if (houseInfo.UnlockDogActionCount < i)
                        {
                            actionName.text = "???";
                        }
                    }
                    toyTip.gameObject.SetActive(false);
                    unlockIndex = isdog ? houseInfo.UnlockDogActionCount : houseInfo.UnlockDecorateIndex;
                    Transform unlockRoot = option.Find("UnlockButton");
                    Button unlockButton = unlockRoot.GetComponent<Button>();
                    // The button can only be pressed on slots that are not yet owned. Locked slots
                    // also lose their click listeners further down, so only the next slot responds
                    // to a click.
                    unlockButton.interactable = i > unlockIndex;
                    if (i <= unlockIndex)
                    {
                        Transform unlockMask = option.Find("UnlockButton/UnlockMask");
                        unlockMask.gameObject.SetActive(true);
                        if (isdog)
                        {
                            int aindex = i;
                            Toggle openActionToggle = unlockMask.GetComponent<Toggle>();
                            Text toggleText = openActionToggle.transform.Find("Text").GetComponent<Text>();
                            // The panel is refreshed many times, so old listeners are cleared to
                            // avoid calling OpenDogAction more than once per click, and before isOn
                            // is set so that a handler left from an earlier refresh cannot fire.
                            openActionToggle.onValueChanged.RemoveAllListeners();
                            // The saved placement state is applied after the old listeners have
                            // been removed, so loading it does not call OpenDogAction.
                            openActionToggle.isOn = houseManager.GetDogActionState(clickIndex, aindex);
                            toggleText.text = openActionToggle.isOn ? "隱藏" : "放置";
                            openActionToggle.onValueChanged.AddListener((ison) =>
                            {
                                bool result = houseManager.OpenDogAction(clickIndex, aindex, ison);
                                // If hiding an action is refused, the toggle is switched back on.
                                // That fires this listener again with ison true, which calls
                                // OpenDogAction again and restores the "隱藏" label.
                                if (!ison && !result)
                                {
                                    openActionToggle.isOn = true;
                                    return;
                                }
                                toggleText.text = ison ? "隱藏" : "放置";
                            });
                        }
                    }
                    else if (i - 1 == unlockIndex)
                    {
                        toyTip.gameObject.SetActive(true);
                        Text spendToyText = toyTip.Find("NeedToy").GetComponent<Text>();
                        spendToyText.text = "所需玩具:" + spendToy;
                        unlockRoot.Find("UnlockMask").gameObject.SetActive(false);
                        unlockRoot.Find("LockMask").gameObject.SetActive(false);
                        Text spendBoneText = unlockRoot.Find("NeedBone").GetComponent<Text>();
                        spendBoneText.text = spendBone.ToString();
                        // Copied so that the click handler keeps this slot's number rather than
                        // the loop variable.
                        int lv = i;
                        unlockButton.onClick.RemoveAllListeners();
                        unlockButton.onClick.AddListener(() =>
                        {
                            // If either resource is short, the player is offered the shop, opened
                            // at area 3, and nothing is unlocked.
                            if (wealthManager.Toy.Value < spendToy ||
                            wealthManager.Bone.Value < spendBone)
                            {
                                AskTipPanel askTip = PushPanel(UiPanelType.AskTipPanel) as AskTipPanel;
                                Action sureAct = () =>
                                {
                                    ShopPanel shopPanel = PushPanel(UiPanelType.ShopPanel) as ShopPanel;
                                    shopPanel.SetShowArea(3);
                                };
                                askTip.SetSureTip("骨頭或玩具數量不夠哦\n要去商城購买吗？", sureAct, null);
                                return;
                            }
                            // Clicking only plays the animation. The unlock itself is applied
                            // later, when OnUnlockSureClick runs on the award confirmation.
                            StartCoroutine(UnlockDogOrHouse(isdog, clickIndex, lv));
                        });
                    }
                    else
                    {
                        unlockRoot.Find("UnlockMask").gameObject.SetActive(false);
                        unlockRoot.Find("LockMask").gameObject.SetActive(true);
                        unlockButton.onClick.RemoveAllListeners();
                    }
                }
            };
            CheckOption(true);
            CheckOption(false);
            // While the baby farm is full, a tip is shown, and every friend row below hides its
            // mating button.
            bool isFullSeat = babyFarmMamager.IsFullSeat;
            babyFarmFullTipObj.SetActive(isFullSeat);
            //朋友資訊
            List<KeyValuePair<int, int>> avalueList = houseInfo.FriendValueDic.OrderByDescending(pair => pair.Value).ToList();
            // Despawning moves each item out of friendItemRoot, so the children are taken from the
            // last.
            for (int i = friendItemRoot.childCount - 1; i >= 0; i--)
            {
                Transform itemObj = friendItemRoot.GetChild(i);
                itemPool.Despawn(itemObj);
            }
            Dictionary<int, HouseInfo> houseInfoDic = wealthManager.HouseInfoDictionary;
            foreach (var pair in avalueList)
            {
                // Friends missing from the player's house dictionary, or with a value of 0, get no
                // row.
                if (!houseInfoDic.ContainsKey(pair.Key) || pair.Value == 0)
                {
                    continue;
                }
                Transform itemObj = itemPool.Spawn("FriendItem", friendItemRoot);
                Image headImg = itemObj.Find("HeadImage").GetComponent<Image>();
                headImg.sprite = configDataManager.GetDogSprite(pair.Key);
                Transform slider = itemObj.Find("Slider");
                Text valueText = slider.Find("Text").GetComponent<Text>();
                Slider sliderBar = slider.GetComponent<Slider>();
                int currentValue = pair.Value;
                Text nameText = itemObj.Find("FriName").GetComponent<Text>();
                // Names come in bands of ten. A value of 35 falls in the band above 30 and up to
                // 40, so it shows FriendLevelName[3]; 100 shows index 9. A value outside 1 to 100
                // leaves the pooled item's text unchanged.
                if (currentValue > 0 && currentValue <= 10)
                {
                    nameText.text = Constant.FriendLevelName[0];
                }
                else if (currentValue > 10 && currentValue <= 20)
                {
                    nameText.text = Constant.FriendLevelName[1];
                }
                else if (currentValue > 20 && currentValue <= 30)
                {
                    nameText.text = Constant.FriendLevelName[2];
                }
                else if (currentValue > 30 && currentValue <= 40)
                {
                    nameText.text = Constant.FriendLevelName[3];
                }
                else if (currentValue > 40 && currentValue <= 50)
                {
                    nameText.text = Constant.FriendLevelName[4];
                }
                else if (currentValue > 50 && currentValue <= 60)
                {
                    nameText.text = Constant.FriendLevelName[5];
                }
                else if (currentValue > 60 && currentValue <= 70)
                {
                    nameText.text = Constant.FriendLevelName[6];
                }
                else if (currentValue > 70 && currentValue <= 80)
                {
                    nameText.text = Constant.FriendLevelName[7];
                }
                else if (currentValue > 80 && currentValue <= 90)
                {
                    nameText.text = Constant.FriendLevelName[8];
                }
                else if (currentValue > 90 && currentValue <= 100)
                {
                    nameText.text = Constant.FriendLevelName[9];
                }
                //交配按鈕
                Transform sexButtonRoot = itemObj.Find("SexButton");
                //找到宝宝的按钮
                Transform babyButtonRoot = itemObj.Find("BabyButton");
                //拜访按钮
                Transform visiteButtonRoot = itemObj.Find("VisiteButton");
                Button sexButton = sexButtonRoot.GetComponent<Button>();
                Button babyButton = babyButtonRoot.GetComponent<Button>();
                Button visiteButton = visiteButtonRoot.GetComponent<Button>();
                // Pooled items keep their listeners when reused, so these are cleared before new
                // ones are bound.
                sexButton.onClick.RemoveAllListeners();
                babyButton.onClick.RemoveAllListeners();
                visiteButton.onClick.RemoveAllListeners();
                int dogindex1 = clickIndex;
                int dogindex2 = pair.Key;
                Action sexAction = () =>
                {
                    if (wealthManager.Bone.Value < 1314)
                    {
                        TipPanel tipPanel = PushPanel(UiPanelType.TipPanel) as TipPanel;
                        tipPanel.SetTip("主人的骨头不够啊,不能交配哦～");
                        return;
                    }
                    SexPanel sexPanel = PushPanel(UiPanelType.SexPanel) as SexPanel;
                    sexPanel.DogSexBaby(dogindex1, dogindex2);
                    HideBox();
                };
                sexButton.onClick.AddListener(() =>
                {
                    sexAction();
                });
                string babyId = houseInfoDic[clickIndex].FriendBabyDic[pair.Key];
                babyButton.onClick.AddListener(() =>
                {
                    DogBaby baby = babyFarmMamager.DogBabyDictionary[babyId];
                    DogBabyInfoPanel dogbabyInfo = PushPanel(UiPanelType.DogBabyInfoPanel) as DogBabyInfoPanel;
                    dogbabyInfo.SetShowInfo(baby.Info);
                    HideBox();
                });
                bool isNeighbor = houseManager.IsNeighbor(dogindex2, dogindex1);
                visiteButton.onClick.AddListener(() =>
                {
                    // A visit costs 520 bones, which are taken right after OnVisiteFriendDirect
                    // succeeds.
                    if (wealthManager.Bone.Value < 520)
                    {
                        TipPanel tipPanel = PushPanel(UiPanelType.TipPanel) as TipPanel;
                        tipPanel.SetTip("主人的骨头不够啊,不能拜访哦～");
                        return;
                    }
                    houseManager.OnVisiteFriendDirect(dogindex2, dogindex1);
                    wealthManager.AddBone(-520);
                    HideBox();
                });
                // Rows at the maximum friendship of 100 swap the visit button for the mating
                // button. Visiting also requires the two houses to be neighbours.
                bool isMax = currentValue == 100;
                bool hasbaby = !string.IsNullOrEmpty(babyId);
                visiteButtonRoot.gameObject.SetActive(!isMax && isNeighbor);
                babyButtonRoot.gameObject.SetActive(hasbaby);
                sexButtonRoot.gameObject.SetActive(isMax && !isFullSeat);
                Text needsexBone = sexButtonRoot.Find("NeedBone").GetComponent<Text>();
                needsexBone.text = 1314.ToString();
                Text needVisiteBone = visiteButtonRoot.Find("NeedBone").GetComponent<Text>();
                needVisiteBone.text = 520.ToString();
                // Friendship out of 100 is mapped onto the 0 to 1 range of the slider. For
                // example, 35 gives 0.35 and the text "35/100".
                sliderBar.value = (currentValue) / 100f;
                valueText.text = string.Format("{0}/{1}", currentValue, 100);
            }
        }
        /// <summary>
        /// Plays the unlock animation on the dog or house object, showing each text child 0.3 s
        /// after the previous one; four children take 1.2 s plus a final 1 s. Afterwards it shows
        /// the award can count, read from the config with 2, and stores the entry, the slot and the
        /// kind for OnUnlockSureClick.
        /// </summary>
        private IEnumerator UnlockDogOrHouse(bool isDog, int index, int lv)
        {
            //获得动作或者装饰
            Transform aniObj = isDog ? transform.Find("UnlockDogAni") : transform.Find("UnlockHouseAni");
            aniObj.gameObject.SetActive(true);
            Image aniImg = aniObj.Find("Image").GetComponent<Image>();
            aniImg.sprite = isDog ? configDataManager.GetDogSprite(index) : configDataManager.GetHouseSprite(index);
            aniImg.SetNativeSize();
            Transform allTextRoot = aniObj.Find("TextPositions");
            // All text children are hidden first, so each run starts from an empty animation even
            // if an earlier run left them showing.
            for (int i = 0; i < allTextRoot.childCount; i++)
            {
                allTextRoot.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < allTextRoot.childCount; i++)
            {
                yield return new WaitForSeconds(0.3f);
                audioManager.PlaySound(ClipName.Peng);
                allTextRoot.GetChild(i).gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(1);
            audioManager.PlayRandomDogSound();
            aniObj.gameObject.SetActive(false);
            HouseInfo houseInfo = wealthManager.HouseInfoDictionary[index];
            int quality = houseInfo.Quality;
            int awardCan = configDataManager.GetUnlockConfigCount(lv, quality, isDog, 2);
            Transform awardTrs = transform.Find("Award");
            awardTrs.gameObject.SetActive(true);
            Text commentText = awardTrs.Find("Bg/Comment").GetComponent<Text>();
            Text awardCanText = awardTrs.Find("Bg/AwardCanItem/Count").GetComponent<Text>();
            commentText.text = isDog ? "解鎖新的动作了！" : "房子变得更漂亮了！";
            awardCanText.text = awardCan.ToString();
            // From here on, unlockIndex holds the dictionary key rather than the unlock count that
            // SetPanelInfo stored in it.
            unlockIndex = index;
            unlockLv = lv;
            unlockIsDog = isDog;
        }
        /// <summary>
        /// Closes the award box and applies the unlock with the values stored at the end of
        /// UnlockDogOrHouse. It depends on that coroutine having finished first.
        /// </summary>
        public void OnUnlockSureClick()
        {
            Transform awardTrs = transform.Find("Award");
            awardTrs.gameObject.SetActive(false);
            wealthManager.UnlockDogOrHouse(unlockIndex, unlockLv, unlockIsDog);
            HideBox();
        }
        //升级数量的切换
        public void OnHouseLevelUpCountButtonClick()
        {
            // Cycles 1 → 5 → 10 → 1. Any other value also resets to 1.
            if (houseLevelUpCount == 1)
            {
                houseLevelUpCount = 5;
            }
            else if (houseLevelUpCount == 5)
            {
                houseLevelUpCount = 10;
            }
            else
            {
                houseLevelUpCount = 1;
            }
            SetLevelUpInfo();
        }
        public void OnDogLevelUpCountButtonClick()
        {
            if (dogLevelUpCount == 1)
            {
                dogLevelUpCount = 5;
            }
            else if (dogLevelUpCount == 5)
            {
                dogLevelUpCount = 10;
            }
            else
            {
                dogLevelUpCount = 1;
            }
            SetLevelUpInfo();

        }
        /// <summary>
        /// Shows the cost of buying houseLevelUpCount or dogLevelUpCount levels at once, then
        /// rebinds both buttons with the entry key and the totals captured at this call.
        /// </summary>
        private void SetLevelUpInfo()
        {
            int houseIndex = currentShowDogIndex;
            HouseInfo houseInfo = wealthManager.HouseInfoDictionary[houseIndex];
            houseLevelUpCountText.text = string.Format("X{0}", houseLevelUpCount);
            dogLevelUpCountText.text = string.Format("X{0}", dogLevelUpCount);
            // A house or dog cannot go past the player's level. For example, a house at level 3
            // with a player at level 8 can take 5 more levels (3 + 5 = 8), but not 10.
            bool canHouseLvup = houseInfo.HouseLevel + houseLevelUpCount <= wealthManager.Level.Value;
            bool canDogLvup = houseInfo.DogLevel + dogLevelUpCount <= wealthManager.Level.Value;
            int houseUpBone = 0;
            // The cost is the sum of the per-level prices, starting at the current level. With the
            // house at level 3 and a count of 5, it adds the prices for levels 3 to 7.
            for (int i = 0; i < houseLevelUpCount; i++)
            {
                houseUpBone += configDataManager.GetLevelDataConfigCount(houseInfo.HouseLevel + i, houseInfo.Quality, false, true);
            }
            int dogUpBone = 0;
            for (int i = 0; i < dogLevelUpCount; i++)
            {
                dogUpBone += configDataManager.GetLevelDataConfigCount(houseInfo.DogLevel + i, houseInfo.Quality, true, true);
            }
            houseInfoTipText.text = canHouseLvup ? "升級房子可獲得更多的骨頭" : "房子等級已達到限度";
            dogInfoTipText.text = canDogLvup ? "升級狗狗可獲得更多的愛心" : "狗狗等級已達到限度";
            houseLevelUpButton.interactable = canHouseLvup;
            dogLevelUpButton.interactable = canDogLvup;
            // The bottom object is shown exactly when its level-up button is disabled.
            houseLevelUpBottom.SetActive(!houseLevelUpButton.interactable);
            dogLevelUpBottom.SetActive(!dogLevelUpButton.interactable);
            houseLevelUpButton.GetComponentInChildren<Text>().text = houseUpBone.ToString();
            dogLevelUpButton.GetComponentInChildren<Text>().text = dogUpBone.ToString();
            houseLevelUpButton.onClick.RemoveAllListeners();
            houseLevelUpButton.onClick.AddListener(() =>
            {
                // The check uses the total captured at bind time, which matches the count on the
                // button label. The panel refresh afterwards recomputes the totals and rebinds.
                if (wealthManager.Bone.Value < houseUpBone)
                {
                    TipPanel tip = PushPanel(UiPanelType.TipPanel) as TipPanel;
                    tip.SetTip("您的骨頭不足不能升級哦!~");
                    return;
                }
                //升级逻辑写在wealthmannager 然后通知升级成功
                wealthManager.HouseOrDogLevelUp(houseIndex, false, houseLevelUpCount);
                SetPanelInfo(houseIndex);
            });
            dogLevelUpButton.onClick.RemoveAllListeners();
            dogLevelUpButton.onClick.AddListener(() =>
            {
                if (wealthManager.Bone.Value < dogUpBone)
                {
                    TipPanel tip = PushPanel(UiPanelType.TipPanel) as TipPanel;
                    tip.SetTip("您的骨頭不足不能升級哦!~");
                    return;
                }
                //升级逻辑写在wealthmannager 然后通知升级成功
                wealthManager.HouseOrDogLevelUp(houseIndex, true, dogLevelUpCount);
                SetPanelInfo(houseIndex);
            });
        }
    }
}
