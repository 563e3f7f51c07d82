using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Tests.HouseTests;

namespace Tests
{
    /// <summary>Level, top bar, name, shop, draws, purchases and ads.</summary>
    public class WealthTests
    {
        public const string Shop = Ui + "ShopPanel/";
        /// <summary>
        /// Share-code prefixes. Tests append an amount after the dash.
        /// </summary>
        public const string Level = "339362955fa10a544eb428afdab37cb7-";
        public const string Cans = "6800be12295f9c0b16a5e79b5decbc55-";

        [Fact]
        public void E1_HeartsRaiseTheLevelOneAtATime_CappedAt30()
        {
            using var s = Session.InGame();
            // 500 taps reach the 500 hearts that level 2 needs. The level becomes 3, hearts return
            // to 0, and the next goal is 1000.
            for (int i = 0; i < 500; i++) s.Do("click Background");
            Assert.Equal(3, FindWealth(s).Level.Value);
            Assert.Equal(0, FindWealth(s).Heart.Value);
            Assert.Contains("LevelUpPanel", s.Show(Ui + "LevelUpPanel"));
            Assert.Contains("SliderFormatText \"0/1000\"", s.Show(Ui + "TopMoneyPanel"));

            Code(s, Level + "30");
            Code(s, "bb43a50f8e034f155a22df6f7c3a9b97");
            Assert.Equal(30, FindWealth(s).Level.Value);
            Assert.Contains("您的等級已達到上限", s.Show(Ui + "TipPanel"));

            // At the cap, hearts that reach the requirement are kept and no level-up is shown.
            s.Do("quit");
            // At level 30, 14499 + 1 = 14500 hearts are kept.
            PlayerPrefs.SetInt("Heart", 14499);
            s.Start();
            s.Do("wait 4", "click Background");
            Assert.Equal(14500, FindWealth(s).Heart.Value);
            Assert.Equal("", s.Show(Ui + "LevelUpPanel"));
        }

        [Fact]
        public void E2_TopBarBuyButtonsOpenTheShopAtTheirPlace()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "TopMoneyPanel/OnBuyCanClick", "wait 1");
            // The can button scrolls the shop to the middle and the bone button to the top,
            // without spending.
            Assert.Contains("[scroll 0.5]", s.Show(Shop + "shopScrollRect"));
            s.Do("click " + Ui + "TopMoneyPanel/OnBuyBoneClick", "wait 1");
            Assert.Contains("[scroll 0]", s.Show(Shop + "shopScrollRect"));
            Assert.Contains("boneText \"500\"", s.Show(Ui + "TopMoneyPanel"));
        }

        [Fact]
        public void E3_PlayerNameIsSetAndSaved()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/SetPlayerName", "click " + Ui + "SetPlayerName/OnSetPlayerNameClick");
            Assert.Contains("SetPlayerName", s.Show(Ui + "SetPlayerName"));
            // The name is checked after a pause, when it is expected to be in PlayerPrefs.
            s.Do("type " + Ui + "SetPlayerName/nameInputField Alice", "click " + Ui + "SetPlayerName/OnSetPlayerNameClick", "pause");
            Assert.Equal("Alice", PlayerPrefs.GetString("PlayerName"));
            Assert.Equal("", s.Show(Ui + "SetPlayerName"));
        }

        [Fact]
        public void F1_ShopShowsTodaysBoostedDog()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/ShopPanel");
            var index = PlayerPrefs.GetInt("TodayScoreAchieveDogIndex");
            var item = s.Show(Shop + "todayScoreAchieveDogItem");
            // Index 0 means no dog is boosted today.
            Assert.Contains(index == 0 ? "今天没有概率提升的狗" : "Dogname \"Dog " + index + "\"", item);
        }

        [Fact]
        public void F2_CansBuyBonesAfterConfirm_RefusedWhenShort()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/ShopPanel", "click " + Shop + "OnChangeBoneUseCan(6000,500)");
            // 100 cans cannot pay 500.
            Assert.Contains("罐头数量不够", s.Show(Ui + "TipPanel"));
            s.Do("click " + Shop + "OnChangeBoneUseCan(1000,100)", "click " + Ui + "AskTipPanel/OnSureButtonClick");
            // 100 cans buy 1000 bones, so bones go from 500 to 1500 and cans from 100 to 0.
            Assert.Equal(1500, FindWealth(s).Bone.Value);
            Assert.Equal(0, FindWealth(s).Can.Value);
            Assert.Equal(1, ProduceTests.Achievements(s).EveryDayTaskDictionary[5].Progress);
        }

        [Fact]
        public void F3_PaidDrawChargesRaisesScoreAndGivesToysForAnOwnedDog_RefusedWhenShort()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/ShopPanel", "click " + Shop + "OnAchieveClick(0)", "click " + Ui + "AchievePanel/achieveButton");
            Assert.Contains("骨头数量不够", Tips(s));
            Code(s, Bones + "10000");
            s.Do("click " + Ui + "MainPanel/ShopPanel", "click " + Shop + "OnAchieveClick(0)", "click " + Ui + "AchievePanel/achieveButton", "wait 4");
            // 10000 - 4000 = 6000 bones per draw. An owned dog pays toys instead.
            Assert.Equal(4000, FindWealth(s).Bone.Value);
            Assert.Equal(1, FindWealth(s).AchieveScore.Value);
            Assert.True(FindWealth(s).Toy.Value > 20);
            Assert.Contains("這条狗狗您已經拥有了", Tips(s));
            Assert.Equal(1, ProduceTests.Achievements(s).AchievementStateDictionary[8].Progress);
        }

        [Fact]
        public void F3_F5_NewDogLeadsToPlacingItsHouse_SharingGivesCans()
        {
            // Seed 3 and at most 20 draws. The loop stops at a third house or when the new-dog
            // panel shows.
            using var s = Session.InGame(3);
            Code(s, Level + "10");
            Code(s, Cans + "100000");
            for (int i = 0; i < 20 && FindWealth(s).HouseInfoDictionary.Count == 2; i++)
            {
                Tips(s);
                s.Do("click " + Ui + "MainPanel/ShopPanel", "click " + Shop + "OnAchieveClick(2)", "click " + Ui + "AchievePanel/achieveButton", "wait 4");
                if (s.Show(Ui + "AchieveNewDogPanel").Contains("AchieveDogPanel")) break;
            }
            Tips(s);
            s.Do("click " + Ui + "AchieveNewDogPanel/AchieveDogPanel/OnShareDogButtonClick", "wait 0.1");
            // Sharing the new dog pays 10 cans.
            Assert.Contains("主人獲得了10个罐头", Tips(s));
            s.Do("click " + Ui + "AchieveNewDogPanel/AchieveDogPanel", "click " + Ui + "AchieveNewDogPanel/AchieveHousePanel");
            Assert.Contains("BuildMark", s.Show("Map/HouseAreas/HouseArea38"));
            // Going on to place the house closes the shop.
            Assert.Equal("", s.Show(Ui + "ShopPanel"));
        }

        [Fact]
        public void F4_FreeDrawOnceTheScoreReaches5()
        {
            using var s = Session.InGame();
            Code(s, Cans + "5000");
            s.Do("click " + Ui + "MainPanel/ShopPanel");
            // The free-draw button stays off until the score reaches 5.
            Assert.Contains("achieveButton [button off]", s.Show(Ui + "ShopPanel"));
            for (int i = 0; i < 3; i++)
                s.Do("click " + Ui + "MainPanel/ShopPanel", "click " + Shop + "OnAchieveClick(1)", "click " + Ui + "AchievePanel/achieveButton", "wait 4");
            s.Do("click " + Ui + "MainPanel/ShopPanel");
            Assert.Contains("Ring1 [toggle on]", s.Show(Shop + "achieveScoreSlider"));
            Assert.Contains("Ring2 [toggle off]", s.Show(Shop + "achieveScoreSlider"));
            var bones = FindWealth(s).Bone.Value;
            s.Do("click " + Shop + "achieveButton");
            // The free draw pays 1500 bones and resets the score to 0.
            Assert.Equal(bones + 1500, FindWealth(s).Bone.Value);
            Assert.Equal(0, FindWealth(s).AchieveScore.Value);
        }

        [Fact]
        public void G1_G2_IPhoneBuyWaitsForTheStore_DeclinedUnlessATestMakesItPay_AndroidIsUnavailable()
        {
            using var s = Session.InGame();
            Assert.Contains("[purchase] store ready: can_60, can_300, toy_50", s.Log);
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
            s.Do("click " + Ui + "MainPanel/ShopPanel", "click " + Shop + "OnPurchasingItemClick(can_300)");
            // The wait marker shows while the store answers and is gone 0.1 seconds later.
            Assert.Contains("waitPurchaseObj", s.Show(Ui + "ShopPanel"));
            s.Do("wait 0.1");
            Assert.DoesNotContain("waitPurchaseObj", s.Show(Ui + "ShopPanel"));
            Assert.Equal(OneTip("不支持的支付方式！"), Tips(s));
            Assert.Equal(100, FindWealth(s).Can.Value);
            // Purchases succeed from here on: 20 + 50 = 70 toys.
            UnityPurchasing.PayForTests(true);
            s.Do("click " + Shop + "OnPurchasingItemClick(toy_50)", "wait 0.1");
            Assert.Equal(70, FindWealth(s).Toy.Value);
            Assert.DoesNotContain("waitPurchaseObj", s.Show(Ui + "ShopPanel"));
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            Tips(s);
            // On Android buying is reported as unavailable, and cans stay at 100.
            s.Do("click " + Shop + "OnPurchasingItemClick(can_60)", "wait 0.1");
            Assert.Equal(OneTip("支付不可用！"), Tips(s));
            Assert.Equal(100, FindWealth(s).Can.Value);
            string OneTip(string tip) => $"TipPanel\n  HideBox [button]\n  tipText \"{tip}\"\n";
        }

        [Fact]
        public void G2_AdButtonsPayWhenFinishedThenWait300Seconds_SkippedPaysNothing()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/ShopPanel", "click " + Shop + "awardCanAdButton", "click " + Shop + "awardBoneAdButton",
                "click " + Shop + "awardHeartAdButton", "wait 1.1");
            // Each finished ad pays: cans go from 100 to 110, bones from 500 to 600 and hearts
            // from 0 to 200.
            Assert.Equal(110, FindWealth(s).Can.Value);
            Assert.Equal(600, FindWealth(s).Bone.Value);
            Assert.Equal(200, FindWealth(s).Heart.Value);
            // About one second into the 300-second cooldown, so the timer reads 04:5x.
            Assert.Contains("距离广告时間 04:5", s.Show(Shop + "awardCanAdLeaveTimeText"));
            Assert.Contains("awardCanAdButton [button off]", s.Show(Ui + "ShopPanel"));
            s.Do("wait 300");
            Assert.Contains("点击看广告", s.Show(Shop + "awardBoneAdLeaveTimeText"));
            Tips(s);
            Environment.SetEnvironmentVariable("UNITY_ADS_RESULT", "Skipped");
            s.Do("click " + Shop + "awardBoneAdButton", "wait 0.1");
            // A skipped ad leaves bones at 600.
            Assert.Equal(600, FindWealth(s).Bone.Value);
            Assert.Contains("跳過了广告", s.Show(Ui + "TipPanel"));
        }

        [Fact]
        public void G3_InterstitialOnEveryResume()
        {
            using var s = Session.InGame();
            s.Do("pause", "resume", "wait 0.1", "pause", "resume", "wait 0.1");
            // Split gives one more piece than there are matches.
            Assert.Equal(2, s.Log.Split("[ad] video").Length - 1);
        }
    }
}
