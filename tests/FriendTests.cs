/*
 * Covers visiting neighbours, the friendship values between dogs, breeding and the baby farm, all
 * driven through Session commands and the house and produce helpers. Friendship is read straight
 * from the wealth object's HouseInfoDictionary and puppies from the BabyFarmMamager on
 * GameManager. Breed is the shared setup for the farm tests: it applies the Friends100 code and a
 * bones code, opens dog 1's friend row and confirms the 75% breeding prompt, so K3 to K6 start
 * with one puppy in seat 001.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.BabyFarm;
using UnityEngine;
using Xunit;
using static Tests.HouseTests;
using static Tests.ProduceTests;

namespace Tests
{
    /// <summary>Visits, friendship, the baby farm and breeding.</summary>
    public class FriendTests
    {
        /// <summary>
        /// House of dog 2 in area 30, the target of the visit tests.
        /// </summary>
        public const string House2 = "Map/HouseAreas/HouseArea30/House2(Clone)";
        public const string Friend = Sheet + "DogPage/DogFriends/friendItemRoot/FriendItem001/";
        public const string Farm = Ui + "BabyFarmPanel/";
        public const string Friends100 = "78df98f3ad9777798d3bb21ebadacffb-1";

        /// <summary>
        /// Friendship of dog with friend as the dog's own map holds it; the value for the pair in
        /// the other order is kept apart, which is why J1 sums both.
        /// </summary>
        public static int FriendValue(Session s, int dog, int friend) => FindWealth(s).HouseInfoDictionary[dog].FriendValueDic[friend];

        public static BabyFarmMamager Farmer(Session s) => s.Find("GameManager").GetComponent<BabyFarmMamager>();

        /// <summary>
        /// Taps the dog action on House1 and then the operation button, which the tests rely on to
        /// show the friend list.
        /// </summary>
        private static void OpenFriends(Session s) =>
            s.Do("click " + House1 + "/DogAction/Action1", "click " + Menu + "DogButtons/OnOperationButtonClick");

        [Fact]
        public void J1_VisitANeighbourFromTheDogMenu()
        {
            using var s = Session.InGame();
            Code(s, Bones + "1000");
            s.Do("click " + House1 + "/DogAction/Action1", "click " + Menu + "DogButtons/VisiteButton");
            Assert.Equal(480, FindWealth(s).Bone.Value);
            Assert.Contains("bottomTip", s.Show(Ui + "VisitePanel"));
            s.Do("click " + House2 + "/ground");
            Assert.Contains("Dog 2", s.Show(Ui + "AskTipPanel"));
            // After confirming, 4.5 seconds pass before the visit's event tip, the achievement and
            // task counts and the friendship are checked.
            s.Do("click " + Ui + "AskTipPanel/OnSureButtonClick", "wait 4.5");
            Assert.Contains("EventText", s.Show(Ui + "VisitePanel/visiteEventTip"));
            Assert.Equal(1, Achievements(s).AchievementStateDictionary[12].Progress);
            Assert.Equal(1, Achievements(s).EveryDayTaskDictionary[13].Progress);
            // Only the sum of both directions must be nonzero, so either side may carry the
            // change; Visiting back at 0 shows the visit has ended.
            Assert.NotEqual(0, FriendValue(s, 1, 2) + FriendValue(s, 2, 1));
            Assert.Equal(0, s.Find("GameManager").GetComponent<Assets.Scripts.GameMap.HouseManager>().Visiting);
        }

        [Fact]
        public void J2_J4_FriendListShowsRankAndVisitsFromIt()
        {
            using var s = Session.InGame();
            AwayFor(s, 3);
            var value = FriendValue(s, 1, 2);
            Assert.InRange(value, 1, 99);
            OpenFriends(s);
            var row = s.Show(Friend);
            // The rank name is picked by tens: a value of 37 gives index (37 - 1) / 10 = 3, 10
            // gives 0 and 99 gives 9.
            Assert.Contains("FriName \"" + Assets.Scripts.Constant.FriendLevelName[(value - 1) / 10] + "\"", row);
            Assert.Contains("Text \"" + value + "/100\"", row);
            Assert.Contains("VisiteButton", row);
            Assert.DoesNotContain("SexButton", row);
            Assert.DoesNotContain("BabyButton", row);
            s.Do("click " + Friend + "VisiteButton");
            // With the starting 500 bones the visit is refused with a not-enough-bones tip and
            // costs nothing.
            Assert.Contains("骨头不够", Tips(s));
            Assert.Equal(500, FindWealth(s).Bone.Value);
            Code(s, Bones + "1000");
            s.Do("click " + Friend + "VisiteButton", "wait 4.5");
            Assert.Equal(480, FindWealth(s).Bone.Value);

            // Opened again with two friends, the list holds each once.
            Code(s, "c7eb359a90209a325ea5ed143d2ed555-5");
            // The code ending in -5 is followed by the new-dog screens and placing a house in area
            // 38, after which dog 5 appears in the friend list.
            s.Do("wait 3.6", "click " + Ui + "AchieveNewDogPanel/AchieveDogPanel", "click " + Ui + "AchieveNewDogPanel/AchieveHousePanel",
                "click Map/HouseAreas/HouseArea38", "click Map/HouseAreas/HouseArea38/MakesureClick/sure", "click " + Ui + "AskTipPanel/OnSureButtonClick");
            Code(s, Friends100);
            OpenFriends(s);
            // The list is closed and opened again, so a second build must replace the rows rather
            // than add to them; each friend appears exactly once.
            s.Do("click " + Sheet + "HideBox");
            OpenFriends(s);
            var list = s.Show(Sheet + "DogPage/DogFriends/friendItemRoot");
            Assert.Single(Regex.Matches(list, "DogMini/2"));
            Assert.Single(Regex.Matches(list, "DogMini/5"));
        }

        [Fact]
        public void J3_FriendshipDriftsEachHourWithin0To100()
        {
            using var s = Session.InGame();
            // Waiting 3601 seconds, just over an hour, moves dog 1's value for dog 2 only into
            // 0..28 and leaves dog 3's at 0; twelve hours away keep it within 0..100.
            s.Do("wait 3601");
            Assert.InRange(FriendValue(s, 1, 2), 0, 28);
            Assert.Equal(0, FriendValue(s, 1, 3));
            AwayFor(s, 12);
            Assert.InRange(FriendValue(s, 1, 2), 0, 100);
        }

        /// <summary>Breeds dogs 1 and 2 (friendship set to 100) with the ad's boost.</summary>
        public static void Breed(Session s)
        {
            Code(s, Friends100);
            Code(s, Bones + "5000");
            OpenFriends(s);
            s.Do("click " + Friend + "SexButton");
            // The prompt reads that the current mating success rate is 75%; confirming and waiting
            // four seconds finishes the breeding.
            Assert.Contains("当前交配成功率为75%", s.Show(Ui + "AskTipPanel"));
            s.Do("click " + Ui + "AskTipPanel/OnSureButtonClick", "wait 4");
        }

        [Fact]
        public void K1_BreedingTwoFullFriendsSeatsAPuppy_TwiceADay_RefusedWithoutBones()
        {
            using var s = Session.InGame(2);
            Code(s, Friends100);
            OpenFriends(s);
            s.Do("click " + Friend + "SexButton");
            Assert.Contains("骨头不够", Tips(s));
            Breed(s);
            Assert.Contains("SexSuccess", s.Show(Ui + "SexPanel"));
            Assert.Equal(6000, FindWealth(s).Bone.Value);
            Assert.Equal(1, Achievements(s).AchievementStateDictionary[13].Progress);
            s.Do("click " + Ui + "SexPanel/HideBox");
            // Closing the result seats the puppy in seat 001; a second breed on the same day fills
            // 002.
            Assert.Contains("SeatBaby001", s.Show(Farm + "seatRoot"));
            Breed(s);
            s.Do("click " + Ui + "SexPanel/HideBox");
            Assert.Contains("SeatBaby002", s.Show(Farm + "seatRoot"));
            var ids = Farmer(s).DogBabyDictionary.Keys.ToList();
            Assert.Equal(2, ids.Count);
            // Both ids start with the parents' numbers and today's date, as 1_2- followed by
            // yyyy.MM.dd, and dog 1's baby entry for dog 2 holds the later one.
            Assert.All(ids, id => Assert.StartsWith("1_2-" + DateTime.Today.ToString("yyyy.MM.dd"), id));
            Assert.Equal(ids[1], FindWealth(s).HouseInfoDictionary[1].FriendBabyDic[2]);
        }

        [Fact]
        public void K2_FarmSeatsAreBoughtForBones_RefusedWhenShort()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/BabyFarmPanel", "click " + Farm + "OnBuySeatClick", "click " + Ui + "AskTipPanel/OnSureButtonClick");
            Assert.Contains("骨頭不足", Tips(s));
            Assert.Contains("buySeatButtonSpendText \"50000\"", s.Show(Ui + "BabyFarmPanel"));
            Code(s, Bones + "60000");
            s.Do("click " + Ui + "MainPanel/BabyFarmPanel", "click " + Farm + "OnBuySeatClick", "click " + Ui + "AskTipPanel/OnSureButtonClick");
            // 60000 less the 50000 price leaves 10000, and the next seat is priced at 65000; the
            // bought seat 003 survives a restart.
            Assert.Equal(10000, FindWealth(s).Bone.Value);
            Assert.Contains("BabyFarmSeat003", s.Show(Farm + "seatRoot"));
            Assert.Contains("buySeatButtonSpendText \"65000\"", s.Show(Ui + "BabyFarmPanel"));
            s.Do("quit");
            s.Start();
            s.Do("wait 4", "click " + Ui + "MainPanel/BabyFarmPanel");
            Assert.Contains("BabyFarmSeat003", s.Show(Farm + "seatRoot"));
        }

        [Fact]
        public void K3_PuppyIsDraggedToAnotherSeat_AndRestoredThere()
        {
            using var s = Session.InGame(2);
            Breed(s);
            s.Do("click " + Ui + "SexPanel/HideBox");
            // Drag from seat 1 of row 001 onto seat 2 of row 002; after the restart only some
            // SeatBaby is looked for there, not the 001 name.
            s.Do("drag " + Farm + "seatRoot/BabyFarmSeat001/Seat1/SeatBaby001 " + Farm + "seatRoot/BabyFarmSeat002/Seat2");
            Assert.Contains("SeatBaby001", s.Show(Farm + "seatRoot/BabyFarmSeat002/Seat2"));
            s.Do("quit");
            s.Start();
            s.Do("wait 4", "click " + Ui + "MainPanel/BabyFarmPanel");
            Assert.Contains("SeatBaby", s.Show(Farm + "seatRoot/BabyFarmSeat002/Seat2"));
        }

        [Fact]
        public void K4_K5_PuppyCardAndRenameAfterAnAd()
        {
            using var s = Session.InGame(2);
            Breed(s);
            s.Do("click " + Ui + "SexPanel/HideBox", "click " + Farm + "seatRoot/BabyFarmSeat001/Seat1/SeatBaby001");
            var card = s.Show(Ui + "DogBabyInfoPanel");
            var baby = Farmer(s).DogBabyDictionary.Values.First().Info;
            Assert.Contains("parentNameText \"Dog 1、Dog 2\"", card);
            Assert.Contains("birthdayText \"" + DateTime.Today.ToString("yyyy.MM.dd") + "\"", card);
            Assert.Contains("commentTitleText \"Grade " + baby.Quality + "\"", card);
            // GetComponentsInChildren<Transform> includes flowerRoot's own transform, so one is
            // subtracted to count the flowers, which must equal the quality.
            Assert.Equal(baby.Quality, s.Find(Ui + "DogBabyInfoPanel/flowerRoot").GetComponentsInChildren<Transform>().Length - 1);
            s.Do("click " + Ui + "DogBabyInfoPanel/OnChangeBabyNameClick", "click " + Ui + "AskTipPanel/OnSureButtonClick", "wait 0.1");
            s.Do("type " + Ui + "SetDogBabyName/nameInputField Pip", "click " + Ui + "SetDogBabyName/OnSetBabyNameClick");
            Assert.Contains("nicknameText \"Pip\"", s.Show(Ui + "DogBabyInfoPanel"));
        }

        [Fact]
        public void K6_AbandonedPuppyLeavesTheFarm()
        {
            using var s = Session.InGame(2);
            Breed(s);
            s.Do("click " + Ui + "SexPanel/HideBox", "click " + Farm + "seatRoot/BabyFarmSeat001/Seat1/SeatBaby001");
            s.Do("click " + Ui + "DogBabyInfoPanel/OnAbandonBabyClick", "click " + Ui + "AskTipPanel/OnSureButtonClick");
            Assert.Empty(Farmer(s).DogBabyDictionary);
            // Abandoning empties the farm dictionary and leaves an empty string, not a removed
            // key, in dog 1's baby entry for dog 2.
            Assert.Equal("", FindWealth(s).HouseInfoDictionary[1].FriendBabyDic[2]);
            Assert.DoesNotContain("SeatBaby", s.Show(Farm + "seatRoot"));
        }

        [Fact]
        public void K7_BlackboardShowsWhatIsWritten()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/SetBabyfarmBalckboard", "type " + Ui + "SetBabyfarmBalckboard/inputField Hello pups",
                "click " + Ui + "SetBabyfarmBalckboard/OnSetBlacboardContentClick", "click " + Ui + "MainPanel/BabyFarmPanel");
            Assert.Contains("balckboardText \"Hello pups\"", s.Show(Ui + "BabyFarmPanel"));
        }
    }
}
