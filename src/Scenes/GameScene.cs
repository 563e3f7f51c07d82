/*
 * Builds the whole game scene in one pass: a single manager object, the service object, the camera
 * rig, the village map and a Canvas holding two item pools and every UI panel. The three grid
 * constants place the 42 house areas and also set the camera bounds, the tree row, the train and
 * the fish. Objects built by helper methods are written into manager and panel fields, such as
 * houseAreaRoot, uipanelRoot and the many panel slots, so the running code can find them. Every
 * panel is made by Panel<T>, which names it after its UiPanelType; the main menu buttons push
 * panels by those same names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Achievement;
using Assets.Scripts.Audio;
using Assets.Scripts.BabyFarm;
using Assets.Scripts.ConfigData;
using Assets.Scripts.GameMap;
using Assets.Scripts.Memory;
using Assets.Scripts.Production;
using Assets.Scripts.UI;
using Assets.Scripts.UI.UIPanel;
using Assets.Scripts.Wealth;
using cn.sharesdk.unity3d;
using Cinemachine;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static Assets.Scripts.Scenes.Prefabs;

namespace Assets.Scripts.Scenes
{
    /// <summary>
    /// The "game" scene: the managers on one GameManager object, the camera, the village map with
    /// its house areas, and the UI panels.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// The area grid is 7 columns by 6 rows, 42 areas in all, with centres 8 units apart. The
        /// camera bounds, the tree row, the train and the fish are all placed from these three
        /// values, so changing them moves the whole map together.
        /// </summary>
        private const int AreaColumns = 7;
        private const int AreaRows = 6;
        private const float AreaSpacing = 8;

        /// <summary>
        /// The components kept in locals here (HouseManager, ChannelSdkManager, UiManager,
        /// GameManager) are the ones that later steps write fields into.
        /// </summary>
        public static void Build()
        {
            var managers = Obj("GameManager");
            managers.AddComponent<ConfigDataManager>();
            managers.AddComponent<AchievementManager>();
            managers.AddComponent<WealthManager>();
            var houseManager = managers.AddComponent<HouseManager>();
            managers.AddComponent<ProduceManager>();
            managers.AddComponent<BabyFarmMamager>();
            managers.AddComponent<MemoryManager>();
            managers.AddComponent<AudioManager>();
            // Two separate AudioSource components sit on the manager object next to AudioManager,
            // the same pairing the guide scene uses.
            managers.AddComponent<AudioSource>();
            managers.AddComponent<AudioSource>();
            managers.AddComponent<ShareManager>();
            var channel = managers.AddComponent<ChannelSdkManager>();
            managers.AddComponent<PurchaseManager>();
            var uiManager = managers.AddComponent<UiManager>();
            var gameManager = managers.AddComponent<GameManager>();
            // This runs after both ChannelSdkManager and GameManager exist, because the call
            // writes into each of them.
            SetChannel(channel, gameManager);

            var services = Obj("Services");
            services.AddComponent<UnityAdsHelper>();
            services.AddComponent<StoreKitManager>();
            services.AddComponent<ShareSDK>();

            // The real Camera carries the MainCamera tag; the Cinemachine virtual camera below
            // holds the lens size and the confinement box.
            var camera = Obj("MainCamera").AddComponent<Camera>();
            camera.gameObject.tag = "MainCamera";
            var virtualCamera = Obj("VirtualCamera").AddComponent<CinemachineVirtualCamera>();
            // An orthographic size of 15 shows 30 world units from top to bottom, a little under
            // the 48 units that six rows of 8 span.
            virtualCamera.m_Lens.OrthographicSize = 15;
            var confiner = virtualCamera.gameObject.AddComponent<CinemachineConfiner>();
            // The bounds are the grid's half-extent plus a 10-unit margin. With 7 * 8 / 2 = 28 and
            // 6 * 8 / 2 = 24, the confiner box runs from (-38, -34) to (38, 34).
            confiner.boundsMin = new Vector2(-AreaColumns * AreaSpacing / 2 - 10, -AreaRows * AreaSpacing / 2 - 10);
            confiner.boundsMax = new Vector2(AreaColumns * AreaSpacing / 2 + 10, AreaRows * AreaSpacing / 2 + 10);
            // Camera input sits on its own CameraFollow object, not on either camera.
            Obj("CameraFollow").AddComponent<CameraInputController>();

            Obj("Background").AddComponent<GamemapBackground>();
            var map = Obj("Map").transform;
            // HouseManager receives the HouseAreas root built below. That root is the map's first
            // child, ahead of the trees, train and fish.
            houseManager.houseAreaRoot = HouseAreas(map);
            for (int i = 1; i <= 3; i++)
            {
                // Trees sit at x = (i - 2) * 20, which gives -20, 0 and 20. They share the row y =
                // 24 + 4 = 28, just above the top area row, whose centres are at y = 20.
                var tree = Obj("Tree" + i, map, true, (i - 2) * 20, AreaRows * AreaSpacing / 2 + 4);
                tree.AddComponent<Animator>();
                tree.AddComponent<TreeInteractable>();
                tree.AddComponent<ColliderClickAudio>().clip = Resources.Load<AudioClip>("Audio/" + ClipName.ScreenTap);
                // Because Obj positions are local to the parent, each hidePoint lies at (1, -1)
                // from its own tree.
                Obj("hidePoint", tree.transform, true, 1, -1);
            }
            // The train sits 5 units past the left grid edge, at x = -28 - 5 = -33, y = 0. The
            // fish mirrors it on the right at x = 33, y = -10.
            Obj("Train", map, true, -AreaColumns * AreaSpacing / 2 - 5, 0).AddComponent<TrainInteractable>();
            var fish = Obj("Fish", map, true, AreaColumns * AreaSpacing / 2 + 5, -10).AddComponent<AppearFish>();
            // Children returns the jumpPath object itself, so jumpPathRoot holds the parent of
            // Point1, Point2 and Point3, which sit at local x 0, 1 and 2.
            fish.jumpPathRoot = Children(Obj("jumpPath", fish.transform).transform, "Point", 3, true, 1);
            fish.jumpTrs = Obj("jumpFish", fish.transform).transform;
            fish.jumpTrs.gameObject.AddComponent<SpriteRenderer>();
            Obj("map_share", fish.transform, true, 0, 3);
            Obj("Game4Hide", map).AddComponent<SpriteRenderer>();

            // The flow and item pools are created under the Canvas before the UiPanels root, so
            // they come first in the Canvas's child order.
            var canvas = Obj("Canvas").transform;
            FlowItemPool(canvas);
            ItemPool(canvas);
            uiManager.uipanelRoot = Obj("UiPanels", canvas).transform;
            // Panels is called after uipanelRoot is assigned, so UiManager already holds the same
            // root the panels are built under.
            Panels(uiManager.uipanelRoot);
        }

        /// <summary>
        /// The channel build chosen by the CHANNEL_SDK setting (4399, Oppo, Vivo or Mz); a channel
        /// build quits through the channel SDK.
        /// </summary>
        private static void SetChannel(ChannelSdkManager channel, GameManager gameManager)
        {
            // An unset variable gives null, which matches none of the four names and makes
            // isChannelSdkQuit false. Any non-empty value turns SDK quitting on, even one that
            // matches no flag: with CHANNEL_SDK=Other, all four flags stay false but
            // isChannelSdkQuit is true.
            var name = Environment.GetEnvironmentVariable("CHANNEL_SDK");
            // The comparisons are exact and case-sensitive, so a value of "oppo" sets no flag.
            channel.isChannel4399 = name == "4399";
            channel.isChannelOppo = name == "Oppo";
            channel.isChannelVivo = name == "Vivo";
            channel.isChannelMz = name == "Mz";
            gameManager.isChannelSdkQuit = !string.IsNullOrEmpty(name);
        }

        /// <summary>
        /// A grid of house areas numbered 1 to 42 row by row; each area's neighbours are the areas
        /// beside, above and below it. Area 37 sits right below area 30.
        /// </summary>
        private static Transform HouseAreas(Transform map)
        {
            var root = Obj("HouseAreas", map).transform;
            var areas = new List<HouseAreaInteractable>();
            for (int i = 0; i < AreaColumns * AreaRows; i++)
            {
                // Areas fill row by row. For example, i = 9 gives column 2 and row 1; the object
                // is named HouseArea10 with areaIndex 10 and placed at x = (2 - 3) * 8 = -8, y =
                // (2.5 - 1) * 8 = 12. AreaColumns / 2 is integer division (3), so x runs from -24
                // to 24. The 2.5 in the y formula makes rows run from 20 down to -20.
                int column = i % AreaColumns, row = i / AreaColumns;
                var go = Obj("HouseArea" + (i + 1), root, true, (column - AreaColumns / 2) * AreaSpacing, ((AreaRows - 1) / 2f - row) * AreaSpacing);
                // The collider starts disabled, and MakesureClick (with sure and cancel) and
                // BuildMark start inactive, so a fresh area shows just its HouseTree.
                go.AddComponent<Collider2D>().enabled = false;
                var area = go.AddComponent<HouseAreaInteractable>();
                area.areaIndex = i + 1;
                var sure = Obj("MakesureClick", go.transform, false).transform;
                // The sure and cancel objects sit one unit to either side of the MakesureClick
                // centre.
                Obj("sure", sure, true, -1);
                Obj("cancel", sure, true, 1);
                Obj("BuildMark", go.transform, false);
                Obj("HouseTree", go.transform);
                areas.Add(area);
            }
            // Neighbours are linked in a second pass because each list needs every area to exist
            // first.
            for (int i = 0; i < areas.Count; i++)
            {
                int column = i % AreaColumns;
                var list = new List<HouseAreaInteractable>();
                // extendList holds the neighbours in the order above, below, left, right, skipping
                // sides that don't exist. Area 1 gets areas 8 and 2, an edge area gets three
                // neighbours and an inner area gets four. The column checks stop row ends from
                // linking across rows, so area 7 and area 8 are not neighbours.
                if (i >= AreaColumns) list.Add(areas[i - AreaColumns]);
                if (i + AreaColumns < areas.Count) list.Add(areas[i + AreaColumns]);
                if (column > 0) list.Add(areas[i - 1]);
                if (column < AreaColumns - 1) list.Add(areas[i + 1]);
                areas[i].extendList = list;
            }
            return root;
        }

        /// <summary>
        /// The GameObject is named after its UiPanelType, so the name the main menu passes to
        /// PushPanel matches the object. Panels start inactive unless active is true, and closable
        /// ones get a HideBox button wired to the panel's own HideBox.
        /// </summary>
        private static T Panel<T>(Transform root, UiPanelType type, bool closable = true, bool active = false) where T : UiPanelBase
        {
            var panel = Add<T>(type.ToString(), root, active);
            panel.uiPanelType = type;
            if (closable) Button("HideBox", panel.transform, panel.HideBox);
            return panel;
        }

        private static void Panels(Transform root)
        {
            // MainPanel and TopMoneyPanel are the only panels built active and without HideBox.
            // The IphoneXAdapter gives the main panel a relative move of (0, -60).
            var main = Panel<UiPanelBase>(root, UiPanelType.MainPanel, false, true);
            main.gameObject.AddComponent<IphoneXAdapter>().relativeMove = new Vector2(0, -60);
            // Each menu button is named after the panel it opens and pushes that panel by the same
            // name. A foreach variable is fresh in each iteration, so each lambda keeps its own
            // type.
            foreach (var type in new[]
                     {
                         UiPanelType.ShopPanel, UiPanelType.AtlasPanel, UiPanelType.BabyFarmPanel, UiPanelType.EveryDayTaskPanel,
                         UiPanelType.AchievementPanel, UiPanelType.DogGroupAwardPanel, UiPanelType.SettingPanel, UiPanelType.SetPlayerName,
                         UiPanelType.SetBabyfarmBalckboard, UiPanelType.ShareAwardPanel, UiPanelType.ExchangeAwardPanel, UiPanelType.CommentAwardPanel,
                     })
            {
                Button(type.ToString(), main.transform, () => main.PushPanel(type.ToString()));
            }

            var top = Panel<TopMoneyPanel>(root, UiPanelType.TopMoneyPanel, false, true);
            top.boneText = Label("boneText", top.transform, "0");
            top.canText = Label("canText", top.transform, "0");
            Button("OnBuyBoneClick", top.transform, top.OnBuyBoneClick);
            Button("OnBuyCanClick", top.transform, top.OnBuyCanClick);

            Panel<TipPanel>(root, UiPanelType.TipPanel);
            // AskTipPanel and DialogPanel get no common HideBox; AskTipPanel has its sure and
            // cancel buttons instead.
            var ask = Panel<AskTipPanel>(root, UiPanelType.AskTipPanel, false);
            Button("OnSureButtonClick", ask.transform, ask.OnSureButtonClick);
            Button("OnCancelButtonClick", ask.transform, ask.OnCancelButtonClick);
            Panel<DialogPanel>(root, UiPanelType.DialogPanel, false);

            HouseClickPanel(root);
            HouseOperationPanel(root);
            ShopPanel(root);
            // The out Transform is the aniAllTextRoot built inside LevelUpPanel. It is handed back
            // so the typed panel's field can be set in the same statement.
            LevelUpPanel<DogLevelUpPanel>(root, UiPanelType.DogLevelUpPanel, out var dogTexts).aniAllTextRoot = dogTexts;
            LevelUpPanel<HouseLevelUpPanel>(root, UiPanelType.HouseLevelUpPanel, out var houseTexts).aniAllTextRoot = houseTexts;
            // A plain LevelUpPanel, using just the base class and a HideBox, is also registered
            // under its own type.
            Panel<UiPanelBase>(root, UiPanelType.LevelUpPanel);

            var achieve = Panel<AchievePanel>(root, UiPanelType.AchievePanel);
            Button("OnAchieveIntroduceClick", achieve.transform, achieve.OnAchieveIntroduceClick);
            Panel<AchieveIntroduce>(root, UiPanelType.AchieveIntroduce);
            var newDog = Panel<AchieveNewDogPanel>(root, UiPanelType.AchieveNewDogPanel, false);
            Obj("Image", Obj("AchieveAnimation", newDog.transform).AddComponent<Animator>().transform);
            // The dog and house cards under the new-dog panel start hidden, and only the dog card
            // carries the share button.
            var dogCard = Add<Button>("AchieveDogPanel", newDog.transform, false);
            Button("OnShareDogButtonClick", dogCard.transform, newDog.OnShareDogButtonClick);
            Add<Button>("AchieveHousePanel", newDog.transform, false);

            Panel<Game2LeaveTime>(root, UiPanelType.DogGame2LeaveTime, false);
            var game3 = Panel<DogGame3Panel>(root, UiPanelType.DogGame3Panel, false);
            // No spacing is passed, so Food1 to Food3 start hidden and share one spot.
            game3.allDogFood = Children(Obj("allDogFood", game3.transform).transform, "Food", 3, false);
            var game4 = Panel<DogGame4Panel>(root, UiPanelType.DogGame4Panel, false);
            Button("OnBreakFindDogClick", game4.transform, game4.OnBreakFindDogClick);

            var news = Panel<EveryDayNewsPanel>(root, UiPanelType.EveryDayNewsPanel);
            news.playAdsObj = Obj("playAdsObj", news.transform, false);
            Button("OnContinuteWatchClick", news.playAdsObj.transform, news.OnContinuteWatchClick);
            // The day-award sheets get 28 and 7 day images. NewPlayerDayAward is accepted where a
            // ContinuousDayAward is expected, so one helper builds both.
            DayAward(Panel<ContinuousDayAward>(root, UiPanelType.ContinuousDayAward), 28);
            DayAward(Panel<NewPlayerDayAward>(root, UiPanelType.NewPlayerDayAward), 7);
            var offline = Panel<OfflineAwardPanel>(root, UiPanelType.OfflineAwardPanel);
            Button("OnSureAchieveClick", offline.transform, offline.OnSureAchieveClick);

            var visite = Panel<VisitePanel>(root, UiPanelType.VisitePanel);
            visite.visiteEventTip = Obj("visiteEventTip", visite.transform, false);
            var sex = Panel<SexPanel>(root, UiPanelType.SexPanel);
            // Eight hidden Flower children are built under SexSuccess/Bg/Flower; the result is not
            // stored in any panel field.
            Children(Obj("Flower", Obj("Bg", Obj("SexSuccess", sex.transform).transform).transform).transform, "Flower", 8, false);

            var farm = Panel<BabyFarmPanel>(root, UiPanelType.BabyFarmPanel);
            farm.seatRoot = Obj("seatRoot", farm.transform).transform;
            Obj("Header", farm.seatRoot);
            farm.handDragTrs = Obj("handDragTrs", farm.transform, false).transform;
            Button("OnBuySeatClick", farm.transform, farm.OnBuySeatClick);
            var babyInfo = Panel<DogBabyInfoPanel>(root, UiPanelType.DogBabyInfoPanel);
            babyInfo.flowerRoot = Children(Obj("flowerRoot", babyInfo.transform).transform, "Flower", 8, false);
            Button("OnChangeBabyNameClick", babyInfo.transform, babyInfo.OnChangeBabyNameClick);
            Button("OnAbandonBabyClick", babyInfo.transform, babyInfo.OnAbandonBabyClick);
            var babyName = Panel<SetDogBabyName>(root, UiPanelType.SetDogBabyName);
            Button("OnSetBabyNameClick", babyName.transform, babyName.OnSetBabyNameClick);
            var blackboard = Panel<SetBabyfarmBalckboard>(root, UiPanelType.SetBabyfarmBalckboard);
            Button("OnSetBlacboardContentClick", blackboard.transform, blackboard.OnSetBlacboardContentClick);

            var playerName = Panel<SetPlayerName>(root, UiPanelType.SetPlayerName);
            Button("OnSetPlayerNameClick", playerName.transform, playerName.OnSetPlayerNameClick);
            Panel<SettingPanel>(root, UiPanelType.SettingPanel);
            AtlasPanel(root);
            Panel<EveryDayTaskPanel>(root, UiPanelType.EveryDayTaskPanel);
            Panel<AchievementPanel>(root, UiPanelType.AchievementPanel);
            Panel<DogGroupAwardPanel>(root, UiPanelType.DogGroupAwardPanel);
            var comment = Panel<CommentAwardPanel>(root, UiPanelType.CommentAwardPanel);
            Button("OnCommentButtonClick", comment.transform, comment.OnCommentButtonClick);
            var share = Panel<ShareAwardPanel>(root, UiPanelType.ShareAwardPanel);
            Button("OnShareButtonClick", share.transform, share.OnShareButtonClick);
            // ShareAwardPanel and ExchangeAwardPanel each get a button named ExchangeButtonClick,
            // and each is wired to its own panel's handler.
            Button("ExchangeButtonClick", share.transform, share.ExchangeButtonClick);
            var exchange = Panel<ExchangeAwardPanel>(root, UiPanelType.ExchangeAwardPanel);
            Button("ExchangeButtonClick", exchange.transform, exchange.ExchangeButtonClick);
        }

        /// <summary>Menu of a tapped house (askButtons[0]) or dog (askButtons[1]).</summary>
        private static void HouseClickPanel(Transform root)
        {
            var panel = Panel<HouseClickPanel>(root, UiPanelType.HouseClickPanel);
            var house = Obj("HouseButtons", panel.transform).transform;
            // In the house group, both OnOperationButtonClick and UpTipButton send 0, and
            // UnlockTipButton sends 1. In the dog group, OnOperationButtonClick sends 2, while its
            // tip buttons send the same 0 and 1.
            Button("OnOperationButtonClick", house, () => panel.OnOperationButtonClick(0));
            Button("UpTipButton", house, () => panel.OnOperationButtonClick(0));
            Button("UnlockTipButton", house, () => panel.OnOperationButtonClick(1));
            Button("ChangePosButton", house, panel.OnChangeHousePosClick);
            var dog = Obj("DogButtons", panel.transform).transform;
            Button("OnOperationButtonClick", dog, () => panel.OnOperationButtonClick(2));
            Button("UpTipButton", dog, () => panel.OnOperationButtonClick(0));
            Button("UnlockTipButton", dog, () => panel.OnOperationButtonClick(1));
            Button("VisiteButton", dog, panel.OnVisiteFriendClick);
            panel.askButtons = new[] { house.gameObject, dog.gameObject };
        }

        /// <summary>
        /// Detail sheet: a house page (tabs: production and level, decorations) and a dog page
        /// (tabs: hearts and level, actions, friends).
        /// </summary>
        private static void HouseOperationPanel(Transform root)
        {
            var panel = Panel<HouseOperationPanel>(root, UiPanelType.HouseOperationPanel);
            panel.changeOptionToggle = Add<Toggle>("changeOptionToggle", panel.transform);
            // changeOptionToggle starts on while HousePage is active and DogPage is hidden.
            panel.changeOptionToggle.isOn = true;
            var housePage = Obj("HousePage", panel.transform);
            var dogPage = Obj("DogPage", panel.transform, false);
            panel.options = new[] { housePage, dogPage };
            panel.option1ItemToggles = new[] { Add<Toggle>("HouseTab0", housePage.transform), Add<Toggle>("HouseTab1", housePage.transform) };
            panel.option2ItemToggles = new[]
            {
                Add<Toggle>("DogTab0", dogPage.transform), Add<Toggle>("DogTab1", dogPage.transform), Add<Toggle>("DogTab2", dogPage.transform),
            };
            var houseInfo = Obj("HouseInfo", housePage.transform);
            var decorate = Obj("HouseDecorate", housePage.transform, false);
            var dogInfo = Obj("DogInfo", dogPage.transform);
            var action = Obj("DogActions", dogPage.transform, false);
            var friends = Obj("DogFriends", dogPage.transform, false);
            panel.option1Items = new[] { houseInfo, decorate };
            panel.option2Items = new[] { dogInfo, action, friends };
            // Each tab set gets a ToggleGroup on its first tab's object, every tab joins that
            // group and the first tab is switched on. This leaves tab 0 selected on both pages, in
            // step with HouseInfo and DogInfo being the visible sub-pages.
            foreach (var tabs in new[] { panel.option1ItemToggles, panel.option2ItemToggles })
            {
                var group = tabs[0].gameObject.AddComponent<ToggleGroup>();
                foreach (var tab in tabs) tab.group = group;
                tabs[0].isOn = true;
            }

            // Each level-up button gets a Cost text child, and the house and dog halves are built
            // the same way.
            panel.houseProduceInfo = Obj("houseProduceInfo", houseInfo.transform).transform;
            panel.houseLevelUpButton = Add<Button>("houseLevelUpButton", houseInfo.transform);
            Add<Text>("Cost", panel.houseLevelUpButton.transform);
            panel.houseLevelUpCountText = Add<Text>("houseLevelUpCountText", houseInfo.transform);
            Button("OnHouseLevelUpCountButtonClick", houseInfo.transform, panel.OnHouseLevelUpCountButtonClick);
            panel.houseLevelUpBottom = Obj("houseLevelUpBottom", houseInfo.transform, false);
            panel.decorateOption = Children(Obj("decorateOption", decorate.transform).transform, "Decorate", 4, true);

            // dogIdeaInfo holds Game1 to Game4, and actionOption holds Action1 to Action4; all are
            // active and unspaced, like Decorate1 to Decorate4 above.
            panel.dogIdeaInfo = Children(Obj("dogIdeaInfo", dogInfo.transform).transform, "Game", 4, true);
            panel.dogLevelUpButton = Add<Button>("dogLevelUpButton", dogInfo.transform);
            Add<Text>("Cost", panel.dogLevelUpButton.transform);
            panel.dogLevelUpCountText = Add<Text>("dogLevelUpCountText", dogInfo.transform);
            Button("OnDogLevelUpCountButtonClick", dogInfo.transform, panel.OnDogLevelUpCountButtonClick);
            panel.dogLevelUpBottom = Obj("dogLevelUpBottom", dogInfo.transform, false);
            panel.actionOption = Children(Obj("actionOption", action.transform).transform, "Action", 4, true);
            panel.friendItemRoot = Obj("friendItemRoot", friends.transform).transform;
            panel.babyFarmFullTipObj = Obj("babyFarmFullTipObj", friends.transform, false);

            // There are two hidden unlock animations, each with an Image and three hidden Text
            // slots under TextPositions.
            foreach (var name in new[] { "UnlockDogAni", "UnlockHouseAni" })
            {
                var ani = Obj(name, panel.transform, false).transform;
                Add<Image>("Image", ani);
                Children(Obj("TextPositions", ani).transform, "Text", 3, false);
            }
            // The Award group starts hidden, and its OnUnlockSureClick button lives inside it, so
            // that button stays inactive until the group is shown.
            var award = Obj("Award", panel.transform, false).transform;
            Button("OnUnlockSureClick", award, panel.OnUnlockSureClick);
            Button("OnShareButtonClick", panel.transform, panel.OnShareButtonClick);
        }

        private static void ShopPanel(Transform root)
        {
            var panel = Panel<ShopPanel>(root, UiPanelType.ShopPanel);
            panel.achieveScoreSlider = Add<Slider>("achieveScoreSlider", panel.transform);
            var rings = Obj("ToggleRoot", panel.achieveScoreSlider.transform).transform;
            // Ring1 to Ring3 are non-interactable toggles on the slider, so the player cannot
            // switch them by tapping.
            for (int i = 1; i <= 3; i++)
            {
                Add<Toggle>("Ring" + i, rings).interactable = false;
            }
            panel.waitPurchaseObj = Obj("waitPurchaseObj", panel.transform, false);
            for (int i = 0; i < 3; i++)
            {
                // A for loop shares one i across iterations, so the copy into tier is needed;
                // without it, all three buttons would call OnAchieveClick(3).
                int tier = i;
                Button("OnAchieveClick(" + tier + ")", panel.transform, () => panel.OnAchieveClick(tier));
            }
            foreach (var offer in new[] { "1000,100", "6000,500" })
            {
                Button("OnChangeBoneUseCan(" + offer + ")", panel.transform, () => panel.OnChangeBoneUseCan(offer));
            }
            // Config/PurchasingItem is parsed as a JSON object, and each top-level key becomes a
            // product id. An empty object yields no purchase buttons.
            IDictionary products = JsonMapper.ToObject(Resources.Load<TextAsset>("Config/PurchasingItem").text);
            foreach (string id in products.Keys)
            {
                // Each purchase button gets both a plain click that calls
                // OnPurchasingItemClick(id) and an IAPButton with the same productId. A completed
                // purchase reports that id to the panel, and a failure goes straight to
                // OnPurchaseFailed.
                var buy = Button("OnPurchasingItemClick(" + id + ")", panel.transform, () => panel.OnPurchasingItemClick(id)).gameObject.AddComponent<IAPButton>();
                buy.productId = id;
                buy.onPurchaseComplete.AddListener(_ => panel.OnPurchaseComplete(id));
                buy.onPurchaseFailed.AddListener(panel.OnPurchaseFailed);
            }
        }

        /// <summary>Child 0 plays the animation (texts), child 1 shows the result.</summary>
        private static T LevelUpPanel<T>(Transform root, UiPanelType type, out Transform texts) where T : UiPanelBase
        {
            var panel = Panel<T>(root, type);
            var animation = Obj("Animation", panel.transform).transform;
            // Panel has already added HideBox as child 0 for these closable panels. Moving
            // Animation to index 0 and Info to index 1 leaves HideBox at index 2.
            animation.SetSiblingIndex(0);
            Obj("Info", panel.transform).transform.SetSiblingIndex(1);
            // Text1 to Text3 start hidden, and their parent is returned through texts.
            texts = Children(Obj("aniAllTextRoot", animation).transform, "Text", 3, false);
            return panel;
        }

        private static void DayAward(ContinuousDayAward panel, int days)
        {
            panel.itemsRoot = Obj("itemsRoot", panel.transform).transform;
            // Day images are named Day1 up to DayN, for example Day1 to Day28 for the continuous
            // award.
            for (int i = 1; i <= days; i++)
            {
                Add<Image>("Day" + i, panel.itemsRoot);
            }
            Button("OnSureAchieveClick", panel.transform, panel.OnSureAchieveClick);
        }

        private static RectTransform Rect(string name, Transform parent)
        {
            // The cast lets the atlas fields typed as RectTransform be filled from Obj.
            return (RectTransform)Obj(name, parent).transform;
        }

        private static void AtlasPanel(Transform root)
        {
            var panel = Panel<AtlasPanel>(root, UiPanelType.AtlasPanel);
            // The toggle's new value goes straight to OnChangeToggleChange. The dog scroll starts
            // visible and the house scroll hidden, and each holds found and locked content rects
            // under its own content rect.
            Add<Toggle>("OnChangeToggleChange", panel.transform).onValueChanged.AddListener(panel.OnChangeToggleChange);
            panel.dogScorll = Obj("dogScorll", panel.transform);
            panel.dogScorllContent = Rect("dogScorllContent", panel.dogScorll.transform);
            panel.dogFoundContent = Rect("dogFoundContent", panel.dogScorllContent);
            panel.dogLockContent = Rect("dogLockContent", panel.dogScorllContent);
            panel.houseScorll = Obj("houseScorll", panel.transform, false);
            panel.houseScorllContent = Rect("houseScorllContent", panel.houseScorll.transform);
            panel.houseFoundContent = Rect("houseFoundContent", panel.houseScorllContent);
            panel.houseLockContent = Rect("houseLockContent", panel.houseScorllContent);
        }
    }
}
