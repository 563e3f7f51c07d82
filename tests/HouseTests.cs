/*
 * Drives the village through Session commands (click, type, wait, drag, scroll, pinch, quit) and
 * checks houses, dog actions, the album and the camera. Results are read from the text Show prints
 * for a scene path, the sound and share lines in Log, the saved PlayerPrefs and the live
 * WealthManager. Every test here starts from Session.InGame, so it begins with the starting save
 * that StartTests checks: 500 bones, 100 cans, 20 toys, House1 on area 37 and House2 on area 30.
 * The path constants and the Code, Tips and FindWealth helpers are public static, so other test
 * classes reuse them.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Houses and the map: menus, detail sheet, level-ups, unlocks, placing, album, camera.</summary>
    public class HouseTests
    {
        /// <summary>
        /// Ui prefixes every panel path, and Menu and Sheet are built on it, so a renamed canvas
        /// path changes in one place.
        /// </summary>
        public const string Ui = "Canvas/UiPanels/";
        /// <summary>
        /// Area 37 is the PosIndex that the starting save gives the first house; StartTests.A1
        /// checks for "\"PosIndex\":37".
        /// </summary>
        public const string House1 = "Map/HouseAreas/HouseArea37/House1(Clone)";
        public const string Menu = Ui + "HouseClickPanel/";
        public const string Sheet = Ui + "HouseOperationPanel/";
        /// <summary>
        /// Tests append a number to this prefix and pass the result to Code, for example Bones +
        /// "5000" in B6 so that a dog action unlock can be paid.
        /// </summary>
        public const string Bones = "ce0547170b9e78ff5537c536c07a39bc-";

        /// <summary>Types a code into the share award panel and sends it.</summary>
        public static void Code(Session s, string code) => s.Do("click " + Ui + "MainPanel/ShareAwardPanel",
            "type " + Ui + "ShareAwardPanel/codeInputField " + code, "click " + Ui + "ShareAwardPanel/ExchangeButtonClick", "wait 0.1");

        /// <summary>Reads and closes every queued tip.</summary>
        public static string Tips(Session s)
        {
            // Collects the text of each tip in the order the tips are shown.
            var tips = "";
            // The loop ends when TipPanel prints an empty string, meaning no tip is open. The cap
            // of 20 keeps a panel that never empties from hanging the test.
            for (int i = 0; i < 20 && s.Show(Ui + "TipPanel") != ""; i++)
            {
                // The panel is read before HideBox is clicked, so each closed tip's text is kept
                // before the next queued tip replaces it.
                tips += s.Show(Ui + "TipPanel");
                s.Do("click " + Ui + "TipPanel/HideBox");
            }
            return tips;
        }

        [Fact]
        public void B1_HouseMenuShowsAffordableButtonsWithCosts()
        {
            // With the starting 500 bones, the menu offers level-up for 100 and unlock for 2.
            using var s = Session.InGame();
            s.Do("click " + House1 + "/ground");
            Assert.Contains("SpendText \"100\"", s.Show(Menu + "HouseButtons/UpTipButton"));
            Assert.Contains("SpendText \"2\"", s.Show(Menu + "HouseButtons/UnlockTipButton"));
            // Moving costs 900 bones (B8), which is more than the 500 held, so the move button is
            // left out of the menu.
            Assert.DoesNotContain("ChangePosButton", s.Show(Menu));
            Assert.Contains("[sound] Audio/ClickHouse", s.Log);
        }

        [Fact]
        public void B2_DogMenuHidesAnUnlockItsBonesCannotPay()
        {
            using var s = Session.InGame();
            // The half-second wait lets the dog's dialog line appear before it is read.
            s.Do("click " + House1 + "/DogAction/Action1", "wait 0.5");
            var menu = s.Show(Menu);
            Assert.Contains("DogButtons", menu);
            Assert.Contains("UpTipButton", menu);
            // The next action costs 600 bones for a dog (400 for a house); 500 are held.
            Assert.DoesNotContain("UnlockTipButton", menu);
            // The line is picked at random from four, so the regex accepts any of them.
            Assert.Matches("tipText \"(Woof!|I like bones.|Play with me!|What a nice day.)\"", s.Show(Ui + "DialogPanel"));
        }

        [Fact]
        public void B3_DetailSheetShowsProductionHeartsAndFriends()
        {
            using var s = Session.InGame();
            // The operation button on the house menu opens the detail sheet for this house.
            s.Do("click " + House1 + "/ground", "click " + Menu + "HouseButtons/OnOperationButtonClick");
            var sheet = s.Show(Sheet);
            Assert.Contains("houseLevelText \"等級 1\"", sheet);
            Assert.Contains("Text \"200/h\"", sheet);
            // The sheet's cost of 100 matches the level-up price shown on the menu in B1.
            Assert.Contains("Cost \"100\"", sheet);
            // The toggle switches the sheet from the house page to the dog page.
            s.Do("click " + Sheet + "changeOptionToggle");
            Assert.Contains("Num \"4\"", s.Show(Sheet + "DogPage/DogInfo/dogIdeaInfo/Game4"));
            s.Do("click " + Sheet + "DogPage/DogTab2");
            Assert.Contains("friendItemRoot", s.Show(Sheet + "DogPage"));
        }

        [Fact]
        public void B4_LevelUpPaysBonesGainsCansAndStopsAtPlayerLevel()
        {
            using var s = Session.InGame();
            s.Do("click " + House1 + "/ground", "click " + Menu + "HouseButtons/UpTipButton");
            // The 3 second wait lets the level-up finish before the panels are read.
            s.Do("click " + Sheet + "HousePage/HouseInfo/houseLevelUpButton", "wait 3");
            Assert.Contains("nowLevelText \"2\"", s.Show(Ui + "HouseLevelUpPanel"));
            // The level-up costs 100 bones, so 500 becomes 400, and it grants one can, so 100
            // becomes 101.
            Assert.Contains("boneText \"400\"", s.Show(Ui + "TopMoneyPanel"));
            Assert.Contains("canText \"101\"", s.Show(Ui + "TopMoneyPanel"));
            var sheet = s.Show(Sheet);
            // After one level-up the house is at level 2, the same as the player Level of 2 in the
            // starting save. The button turns off and the limit tip is shown instead.
            Assert.Contains("houseLevelUpButton [button off]", sheet);
            Assert.Contains("houseInfoTipText \"房子等級已達到限度\"", sheet);
            // Production rises from 200/h at level 1 to 220/h at level 2.
            Assert.Contains("Text \"220/h\"", sheet);
        }

        [Fact]
        public void B5_UnlockDecorationPaysToysAndShowsIt_ShortfallOffersShop()
        {
            using var s = Session.InGame();
            s.Do("click " + House1 + "/ground", "click " + Menu + "HouseButtons/UnlockTipButton");
            s.Do("click " + Sheet + "HousePage/HouseDecorate/decorateOption/Decorate1/UnlockButton", "wait 2.5");
            s.Do("click " + Sheet + "Award/OnUnlockSureClick", "wait 1");
            Assert.Contains("Decorate1", s.Show(House1 + "/Decorate"));
            // The decoration changes the starting 20 toys to 18, 500 bones to 300 and 100 cans to
            // 105.
            Assert.Equal(18, FindWealth(s).Toy.Value);
            Assert.Equal(300, FindWealth(s).Bone.Value);
            Assert.Equal(105, FindWealth(s).Can.Value);

            // This reopens the sheet on the dog page of House1, tab 1, where the dog action unlock
            // buttons are.
            s.Do("click " + House1 + "/DogAction/Action1", "click " + Menu + "DogButtons/UpTipButton", "click " + Sheet + "DogPage/DogTab1");
            s.Do("click " + Sheet + "DogPage/DogActions/actionOption/Action2/UnlockButton");
            // Only 300 bones are left after the decoration, so Action2 cannot be paid. The ask tip
            // appears, and its sure button leads to the shop instead of unlocking.
            Assert.Contains("骨頭或玩具數量不夠哦", s.Show(Ui + "AskTipPanel"));
            s.Do("click " + Ui + "AskTipPanel/OnSureButtonClick");
            Assert.Contains("ShopPanel", s.Show(Ui + "ShopPanel"));
        }

        [Fact]
        public void B6_ActionsShowAndHideButOneStays()
        {
            using var s = Session.InGame();
            // The extra bones from the code make Action2's unlock affordable.
            Code(s, Bones + "5000");
            s.Do("click " + House1 + "/DogAction/Action1", "click " + Menu + "DogButtons/UnlockTipButton", "click " + Sheet + "DogPage/DogTab1");
            s.Do("click " + Sheet + "DogPage/DogActions/actionOption/Action2/UnlockButton", "wait 2.5", "click " + Sheet + "Award/OnUnlockSureClick");
            Assert.Contains("Action2", s.Show(House1 + "/DogAction"));
            s.Do("click " + House1 + "/DogAction/Action2", "click " + Menu + "DogButtons/UnlockTipButton", "click " + Sheet + "DogPage/DogTab1");
            // On an action that is already unlocked, the UnlockMask toggles whether it shows on
            // the map. Clicking it does not buy anything.
            s.Do("click " + Sheet + "DogPage/DogActions/actionOption/Action2/UnlockButton/UnlockMask");
            Assert.DoesNotContain("Action2", s.Show(House1 + "/DogAction"));
            // Action1 is the only action still visible, so clicking its mask leaves it shown with
            // the toggle on. The last visible action cannot be hidden.
            s.Do("click " + Sheet + "DogPage/DogActions/actionOption/Action1/UnlockButton/UnlockMask");
            Assert.Contains("Action1", s.Show(House1 + "/DogAction"));
            Assert.Contains("UnlockMask [toggle on]", s.Show(Sheet + "DogPage/DogActions/actionOption/Action1"));

            // Another house's sheet neither fires this house's toggles nor leaves its unlock on a slot still locked there.
            s.Do("click " + Sheet + "DogPage/DogActions/actionOption/Action2/UnlockButton/UnlockMask",
                "click " + Sheet + "DogPage/DogActions/actionOption/Action1/UnlockButton/UnlockMask");
            Assert.DoesNotContain("Action1", s.Show(House1 + "/DogAction"));
            // HideBox closes this sheet. Action3 is then unlocked through House2's dog, so the
            // sheet now belongs to the other house.
            s.Do("click " + Sheet + "HideBox", "click " + FriendTests.House2 + "/DogAction/Action1", "click " + Menu + "DogButtons/UnlockTipButton",
                "click " + Sheet + "DogPage/DogTab1", "click " + Sheet + "DogPage/DogActions/actionOption/Action3/UnlockButton", "wait 2.5");
            Assert.DoesNotContain("Action1", s.Show(House1 + "/DogAction"));
            // Show returns an empty string for the Award panel, meaning no unlock award was left
            // open.
            Assert.Equal("", s.Show(Sheet + "Award"));
        }

        [Fact]
        public void B5_UnlockedDogActionsAreAllShownAfterARestart()
        {
            using var s = Session.InGame();
            // The larger amount pays for both Action2 and Action3 in the loop below.
            Code(s, Bones + "20000");
            for (int action = 2; action <= 3; action++)
            {
                // Each round reopens the sheet from House1's dog, so both unlocks start from the
                // same screen.
                s.Do("click " + House1 + "/ground", "click " + House1 + "/DogAction/Action1", "click " + Menu + "DogButtons/UnlockTipButton",
                    "click " + Sheet + "DogPage/DogTab1");
                s.Do("click " + Sheet + "DogPage/DogActions/actionOption/Action" + action + "/UnlockButton", "wait 2.5", "click " + Sheet + "Award/OnUnlockSureClick");
            }
            // Quit saves the game, and Start followed by a 4 second wait reloads it the same way
            // InGame does.
            s.Do("quit");
            s.Start();
            s.Do("wait 4");
            var actions = s.Show(House1 + "/DogAction");
            Assert.Contains("Action1", actions);
            Assert.Contains("Action2", actions);
            Assert.Contains("Action3", actions);
        }

        [Fact]
        public void B7_NewHouseIsPlacedNextToABuiltOne_CancelHidesPreview()
        {
            using var s = Session.InGame();
            Code(s, "c7eb359a90209a325ea5ed143d2ed555-5");
            // After the code, the wait lets the new dog and new house award panels appear. Each is
            // then clicked away.
            s.Do("wait 3.6", "click " + Ui + "AchieveNewDogPanel/AchieveDogPanel", "click " + Ui + "AchieveNewDogPanel/AchieveHousePanel");
            // Only the area beside the built house on 37 is marked for building; area 1 is not.
            Assert.Contains("BuildMark", s.Show("Map/HouseAreas/HouseArea38"));
            Assert.DoesNotContain("BuildMark", s.Show("Map/HouseAreas/HouseArea1"));
            // Cancel removes the preview, so no House5 remains on area 38.
            s.Do("click Map/HouseAreas/HouseArea38", "click Map/HouseAreas/HouseArea38/MakesureClick/cancel");
            Assert.DoesNotContain("House5", s.Show("Map/HouseAreas/HouseArea38"));
            s.Do("click Map/HouseAreas/HouseArea38", "click Map/HouseAreas/HouseArea38/MakesureClick/sure");
            s.Do("click " + Ui + "AskTipPanel/OnSureButtonClick");
            Assert.Contains("House5(Clone)", s.Show("Map/HouseAreas/HouseArea38"));
            s.Do("quit");
            // Quit writes HouseDataList, which then records house index 5 on PosIndex 38.
            Assert.Contains("\"Index\":5,\"PosIndex\":38", PlayerPrefs.GetString("HouseDataList"));
        }

        [Fact]
        public void B8_MovingAHouseCosts900Bones()
        {
            using var s = Session.InGame();
            Code(s, Bones + "1000");
            s.Do("click " + House1 + "/ground", "click " + Menu + "HouseButtons/ChangePosButton");
            // The bones are taken as soon as the move button is pressed, before a target area is
            // chosen.
            Assert.Equal(100, FindWealth(s).Bone.Value);
            s.Do("click Map/HouseAreas/HouseArea36", "click Map/HouseAreas/HouseArea36/MakesureClick/sure", "click " + Ui + "AskTipPanel/OnSureButtonClick");
            Assert.Contains("House1(Clone)", s.Show("Map/HouseAreas/HouseArea36"));
            // The area the house left shows its HouseTree again.
            Assert.Contains("HouseTree", s.Show("Map/HouseAreas/HouseArea37"));
        }

        [Fact]
        public void B9_AlbumListsOwnedAndLockedDogs()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/AtlasPanel");
            var album = s.Show(Ui + "AtlasPanel");
            // The album counts 2 of 30 dogs found, lists dog 002 as found and dog 028 as locked.
            Assert.Contains("foundDogCountText \"2/30\"", album);
            Assert.Contains("AtlasFoundDogItem002", album);
            Assert.Contains("AtlasLockDogItem028", album);
            // The album is closed and reopened twice more. The check below shows that reopening
            // adds no found entry such as 003.
            s.Do("click " + Ui + "AtlasPanel/HideBox", "click " + Ui + "MainPanel/AtlasPanel", "click " + Ui + "AtlasPanel/HideBox", "click " + Ui + "MainPanel/AtlasPanel");
            Assert.DoesNotContain("AtlasFoundDogItem003", s.Show(Ui + "AtlasPanel"));
            // Tapping a found dog opens the detail sheet for that dog.
            s.Do("click " + Ui + "AtlasPanel/dogScorll/dogScorllContent/dogFoundContent/Content/AtlasFoundDogItem001");
            Assert.Contains("houseDogNameText \"Dog 1\"", s.Show(Sheet));
        }

        [Fact]
        public void B10_MapTaps()
        {
            using var s = Session.InGame();
            s.Do("click Map/Train", "wait 0.5");
            Assert.Contains("穿越森林", s.Show(Ui + "DialogPanel"));
            s.Do("click Map/Fish");
            Assert.Contains("[sound] Audio/ClickLake", s.Log);
            s.Do("click Map/Tree1");
            Assert.Contains("[sound] Audio/ScreenTap", s.Log);
            // The share button sits under Fish. The short wait lets the share line reach the log.
            s.Do("click Map/Fish/map_share", "wait 0.1");
            Assert.Contains("[share]", s.Log);
        }

        [Fact]
        public void O1_DragPansAndWheelZoomsWithinLimits()
        {
            using var s = Session.InGame();
            // At the default camera size of 15, a 200 pixel drag to the right moves the camera to
            // x -5.
            s.Do("drag Background 200 0", "wait 0.1");
            Assert.Contains("[camera -5,0 size 15]", s.Show("VirtualCamera"));
            // Scrolling 2 zooms in from size 15 to 12. The later scroll of -100 is clamped at size
            // 35.
            s.Do("scroll 2", "wait 0.1");
            Assert.Contains("size 12]", s.Show("VirtualCamera"));
            s.Do("scroll -100", "wait 0.1");
            Assert.Contains("size 35]", s.Show("VirtualCamera"));
        }

        [Fact]
        public void O1_AndroidPinchZooms()
        {
            using var s = Session.InGame();
            // The platform is set after InGame has started, and the Session constructor clears
            // these settings for the next test. Here a pinch of -150 takes the size from 15 to
            // 22.5.
            System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            s.Do("pinch Background -150", "wait 0.1");
            Assert.Contains("size 22.5]", s.Show("VirtualCamera"));
        }

        [Fact]
        public void O2_CameraMovesToTappedHouse()
        {
            using var s = Session.InGame();
            s.Do("click " + House1 + "/ground", "wait 0.5");
            // The last argument rounds both x values to 1 decimal place before they are compared.
            Assert.Equal(s.Find(House1).transform.position.x, s.Find("CameraFollow").transform.position.x, 1);
        }

        /// <summary>
        /// Reads the resource counts directly from GameManager's WealthManager instead of parsing
        /// UI text.
        /// </summary>
        public static Assets.Scripts.Wealth.WealthManager FindWealth(Session s) => s.Find("GameManager").GetComponent<Assets.Scripts.Wealth.WealthManager>();
    }
}
