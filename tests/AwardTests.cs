/*
 * Drives the village through Session commands and checks the award flows: daily tasks,
 * achievements, dog groups, streak and new-player awards, the daily news with its ad, and hearts
 * offered after time away. Results are read from the UI text that Show returns, from the wealth
 * and achievement objects, and from PlayerPrefs. NextDay fakes a day change by quitting,
 * backdating OfflineDay and starting again, so every test that calls it relies on Start reading
 * that key.
 */
using System;
using UnityEngine;
using Xunit;
using static Tests.HouseTests;
using static Tests.ProduceTests;

namespace Tests
{
    /// <summary>Daily tasks, achievements, dog groups, day awards, daily news and offline hearts.</summary>
    public class AwardTests
    {
        /// <summary>Restarts the village on the next day (yesterday, or days ago for a gap).</summary>
        public static void NextDay(Session s, int daysAgo = 1)
        {
            s.Do("quit");
            // Written after the quit and before Start, so the restart reads the backdated day: on
            // day 100 of the year with daysAgo 3 it stores 97.
            PlayerPrefs.SetInt("OfflineDay", DateTime.Now.DayOfYear - daysAgo);
            s.Start();
            s.Do("wait 4");
        }

        [Fact]
        public void H1_H2_FinishedTaskIsClaimedOnce_ProgressIsSavedAndResetNextDay()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/EveryDayTaskPanel");
            var tap = Ui + "EveryDayTaskPanel/itemRoot/TaskItem(Clone)[8]/";
            Assert.Equal(14, s.Find(Ui + "EveryDayTaskPanel/itemRoot").transform.childCount);
            Assert.Contains("AchieveButton [button off]", s.Show(tap));
            // Five background taps finish the task at row 8, and the panel is closed and reopened
            // before the row is read again.
            for (int i = 0; i < 5; i++) s.Do("click Background");
            s.Do("click " + Ui + "EveryDayTaskPanel/HideBox", "click " + Ui + "MainPanel/EveryDayTaskPanel");
            Assert.Contains("Text \"可領取\"", s.Show(tap + "AchieveButton"));
            // The claim is clicked twice, yet bones reach only 600, so the second click must pay
            // nothing.
            s.Do("click " + tap + "AchieveButton", "click " + tap + "AchieveButton");
            Assert.Equal(600, FindWealth(s).Bone.Value);
            Assert.Equal(1, Achievements(s).EveryDayTaskDictionary[1].Progress);
            Assert.Contains("Text \"已領取\"", s.Show(tap + "AchieveButton"));

            // A restart on the same day keeps the row claimed; only NextDay clears progress,
            // checked here on task 9.
            s.Do("quit");
            s.Start();
            s.Do("wait 4", "click " + Ui + "MainPanel/EveryDayTaskPanel");
            Assert.Contains("Text \"已領取\"", s.Show(tap + "AchieveButton"));
            NextDay(s);
            Assert.Equal(0, Achievements(s).EveryDayTaskDictionary[9].Progress);
            Assert.False(Achievements(s).EveryDayTaskDictionary[9].IsComplete);
        }

        [Fact]
        public void H3_AchievementClaimsItsLevelAward()
        {
            using var s = Session.InGame();
            var taps = Ui + "AchievementPanel/itemRoot/AchievementItem(Clone)[0]/";
            s.Do("click " + Ui + "MainPanel/AchievementPanel");
            Assert.Contains("AchieveButton [button off]", s.Show(taps));
            // Ten taps reach the first level, which pays 10 cans (100 to 110); the bar then reads
            // 10/50, so those taps also count toward the next level.
            for (int i = 0; i < 10; i++) s.Do("click Background");
            s.Do("click " + Ui + "AchievementPanel/HideBox", "click " + Ui + "MainPanel/AchievementPanel", "click " + taps + "AchieveButton");
            Assert.Equal(110, FindWealth(s).Can.Value);
            Assert.Equal(1, Achievements(s).AchievementStateDictionary[1].CompleteLevel);
            Assert.Contains("ProgressText \"10/50\"", s.Show(taps));
            Assert.Contains("AchieveButton [button off]", s.Show(taps));
        }

        [Fact]
        public void H3_DogGroupClaimedOnceAllItsDogsAreOwned()
        {
            using var s = Session.InGame();
            var groups = Ui + "DogGroupAwardPanel/itemRoot/";
            s.Do("click " + Ui + "MainPanel/DogGroupAwardPanel");
            Assert.Contains("AchieveButton [button off]", s.Show(groups + "DogGroupItem(Clone)[1]"));
            s.Do("click " + groups + "DogGroupItem(Clone)[1]/AchieveButton");
            // Row 1 is off and is clicked anyway before row 0 is claimed; only DogGroup1 ends up
            // set, read after pause, which N2 shows saves the game.
            s.Do("click " + groups + "DogGroupItem(Clone)[0]/AchieveButton");
            Assert.Equal(150, FindWealth(s).Can.Value);
            s.Do("pause");
            Assert.Equal(1, PlayerPrefs.GetInt("DogGroup1"));
            Assert.Equal(0, PlayerPrefs.GetInt("DogGroup2"));
        }

        [Fact]
        public void I1_StreakAndNewPlayerAwardsAreShownAndClaimed()
        {
            using var s = Session.InGame();
            NextDay(s);
            Assert.Contains("Text \"10\"", s.Show(Ui + "ContinuousDayAward/todayGetTrs"));
            Assert.Contains("Text \"10\"", s.Show(Ui + "NewPlayerDayAward/todayGetTrs"));
            s.Do("click " + Ui + "ContinuousDayAward/OnSureAchieveClick", "click " + Ui + "NewPlayerDayAward/OnSureAchieveClick");
            // Claiming both awards shown as 10 takes cans from 100 to 120.
            Assert.Equal(120, FindWealth(s).Can.Value);
            Assert.Equal(2, Achievements(s).AchievementStateDictionary[4].Progress);
            Assert.Equal(3, PlayerPrefs.GetInt("ContinuousDay"));
        }

        [Fact]
        public void I1_BrokenStreakShowsDayOneAndStoresDayTwo()
        {
            using var s = Session.InGame();
            NextDay(s, 3);
            // A three-day gap shows 200 where a one-day gap shows 10, and ContinuousDay is saved
            // as 2 rather than 3.
            Assert.Contains("Text \"200\"", s.Show(Ui + "ContinuousDayAward/todayGetTrs"));
            Assert.Equal(2, PlayerPrefs.GetInt("ContinuousDay"));
        }

        [Fact]
        public void I2_I3_SecondDayPlaysTheNewsPageByPageAndItsAdPays()
        {
            using var s = Session.InGame();
            NextDay(s);
            var today = PlayerPrefs.GetInt("TodayScoreAchieveDogIndex");
            Assert.True(today >= 0 && today <= 30 && today != 26 && today != 30);
            Assert.Equal(today, FindWealth(s).TodayScoreAchieveDogIndex);
            Assert.Contains("newsContentText", s.Show(Ui + "EveryDayNewsPanel"));
            // Each tap follows 1.1 seconds of waiting; after eight such taps the ad button must be
            // showing, and its reward takes cans to 110.
            for (int i = 0; i < 8; i++) s.Do("wait 1.1", "click");
            Assert.Contains("OnContinuteWatchClick", s.Show(Ui + "EveryDayNewsPanel"));
            s.Do("click " + Ui + "EveryDayNewsPanel/playAdsObj/OnContinuteWatchClick", "wait 0.1");
            Assert.Equal(110, FindWealth(s).Can.Value);
            Assert.Equal("", s.Show(Ui + "EveryDayNewsPanel"));
        }

        [Fact]
        public void N3_HoursAwayOfferHeartsForAnAdAndChangeFriendship()
        {
            using var s = Session.InGame();
            AwayFor(s, 2);
            Assert.Contains("awardHeartCountText \"240\"", s.Show(Ui + "OfflineAwardPanel"));
            // Two hours away must have moved dog 1's friendship with dog 2 into 1..56 while
            // offering 240 hearts.
            Assert.InRange(FindWealth(s).HouseInfoDictionary[1].FriendValueDic[2], 1, 56);
            s.Do("click " + Ui + "OfflineAwardPanel/OnSureAchieveClick", "wait 0.1");
            Assert.Equal(240, FindWealth(s).Heart.Value);
            Assert.Equal("", s.Show(Ui + "OfflineAwardPanel"));
        }
    }
}
