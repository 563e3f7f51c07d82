/*
 * Checks how bones and hearts are earned: houses filling while the game runs, while it is quit or
 * paused, taps on the map, and dog games 1 to 4 offered as ideas over a house. Time away is
 * simulated by backdating the saved QuitTime or PauseTime. A dog game is reached by letting
 * WaitForIdea run the clock until the wanted idea appears, then Play taps the dog. Results are
 * read from the live WealthManager and from the Progress values in AchievementManager's
 * dictionaries.
 */
using System;
using UnityEngine;
using Xunit;
using static Tests.HouseTests;

namespace Tests
{
    /// <summary>Bones, hearts and the dog games.</summary>
    public class ProduceTests
    {
        /// <summary>
        /// Returns GameManager's AchievementManager; tests read Progress from its daily task and
        /// achievement dictionaries by key.
        /// </summary>
        public static Assets.Scripts.Achievement.AchievementManager Achievements(Session s) =>
            s.Find("GameManager").GetComponent<Assets.Scripts.Achievement.AchievementManager>();

        /// <summary>Restarts the village as if the player had been away for the given hours.</summary>
        public static void AwayFor(Session s, double hours)
        {
            s.Do("quit");
            // QuitTime is written after the quit, so the backdated tick count is the last value
            // set before Start reads it.
            PlayerPrefs.SetString("QuitTime", DateTime.Now.AddHours(-hours).Ticks.ToString());
            s.Start();
            s.Do("wait 4");
        }

        [Fact]
        public void C1_C2_TimeAwayFillsAHouseAndATapHarvestsIt()
        {
            using var s = Session.InGame();
            s.Do("click " + House1 + "/ground");
            // Clicking a house that is not full harvests nothing, so the starting 500 bones stay.
            Assert.Equal(500, FindWealth(s).Bone.Value);
            AwayFor(s, 2);
            Assert.Contains("harvestLogo", s.Show(House1));
            s.Do("click " + House1 + "/ground", "wait 1");
            // Two hours at 200/h fill the house with 400 bones, so 500 becomes 900. The same 400
            // is recorded as progress in daily task 2 and achievement 7.
            Assert.Equal(900, FindWealth(s).Bone.Value);
            Assert.Equal(400, Achievements(s).EveryDayTaskDictionary[2].Progress);
            Assert.Equal(400, Achievements(s).AchievementStateDictionary[7].Progress);
            Assert.DoesNotContain("harvestLogo", s.Show(House1));
            Assert.Contains("[sound] Audio/Collect", s.Log);
        }

        [Fact]
        public void C1_O3_HousesFillOverTimeAndTheFlagScalesWithZoom()
        {
            using var s = Session.InGame();
            // The flag is absent at 290 seconds and present at 301, so a house fills between those
            // two times.
            s.Do("wait 290");
            Assert.DoesNotContain("harvestLogo", s.Show(House1));
            s.Do("wait 11");
            Assert.Contains("harvestLogo", s.Show(House1));
            // The flag is scaled 1.91 at the default camera size of 15, and 3 after zooming out to
            // size 35.
            Assert.Contains("harvestLogo [scale 1.91]", s.Show(House1));
            s.Do("scroll -100", "wait 0.1");
            Assert.Contains("harvestLogo [scale 3]", s.Show(House1));
        }

        [Fact]
        public void C1_ResumeAddsTimeAwayFromPause()
        {
            using var s = Session.InGame();
            s.Do("pause");
            // Ten minutes of pause is longer than the roughly 300 seconds C1_O3 shows a house
            // needs to fill.
            PlayerPrefs.SetString("PauseTime", DateTime.Now.AddMinutes(-10).Ticks.ToString());
            s.Do("resume", "wait 0.1");
            Assert.Contains("harvestLogo", s.Show(House1));
        }

        [Fact]
        public void C3_TappingTheMapGivesAHeart()
        {
            using var s = Session.InGame();
            // Each tap on the background gives one heart, and the count also advances daily task 9
            // and achievement 1.
            s.Do("click Background", "click Background");
            Assert.Equal(2, FindWealth(s).Heart.Value);
            Assert.Equal(2, Achievements(s).EveryDayTaskDictionary[9].Progress);
            Assert.Equal(2, Achievements(s).AchievementStateDictionary[1].Progress);
            Assert.Contains("SliderFormatText \"2/500\"", s.Show(Ui + "TopMoneyPanel"));
        }

        /// <summary>Waits until a house offers dog game n (D0) and returns the house's path.</summary>
        public static string WaitForIdea(Session s, int game)
        {
            // There are at most 100 rounds of 11 seconds, which is 1100 seconds of game time. Both
            // starting houses are checked in every round.
            for (int i = 0; i < 100; i++)
            {
                s.Do("wait 11");
                foreach (var house in new[] { House1, "Map/HouseAreas/HouseArea30/House2(Clone)" })
                    if (s.Show(house + "/dogIdeas").Contains("Idea" + game)) return house;
            }
            // The loop throws rather than returning a path no house offered.
            throw new Exception("no dog offered game " + game);
        }

        /// <summary>Taps the dog, its second line, then the screen; returns the hearts won.</summary>
        private static int Play(Session s, string house)
        {
            // Play returns the total number of hearts held, not the gain. Tests start with 0
            // hearts, so the first call equals what the game paid.
            s.Do("click " + house + "/DogAction/Action1", "wait 0.5", "click " + Ui + "DialogPanel", "click");
            return FindWealth(s).Heart.Value;
        }

        [Fact]
        public void D0_D1_D2_ChatPaysBaseHeartsTimesDogLevel()
        {
            using var s = Session.InGame();
            var house = WaitForIdea(s, 1);
            Assert.Equal(1, Play(s, house));
            Assert.Equal(1, Achievements(s).AchievementStateDictionary[9].Progress);
        }

        [Fact]
        public void D3_CuddleZoomsInAndPaysAfterTenSeconds()
        {
            using var s = Session.InGame();
            var house = WaitForIdea(s, 2);
            // The cuddle pays nothing at once; it zooms the camera to size 7.5 and starts a
            // countdown.
            Assert.Equal(0, Play(s, house));
            Assert.Contains("size 7.5]", s.Show("VirtualCamera"));
            Assert.Contains("leaveTimeText", s.Show(Ui + "DogGame2LeaveTime"));
            // After 10.5 seconds the countdown has run out and 2 hearts are paid.
            s.Do("wait 10.5");
            Assert.Equal(2, FindWealth(s).Heart.Value);
            Assert.Equal(1, Achievements(s).EveryDayTaskDictionary[7].Progress);
            Assert.Equal(1, Achievements(s).AchievementStateDictionary[2].Progress);
        }

        [Fact]
        public void D4_FeedingEachFoodPays()
        {
            using var s = Session.InGame();
            var house = WaitForIdea(s, 3);
            Play(s, house);
            // The first two taps on the feeding panel pay nothing. The third tap pays 3 hearts.
            s.Do("click " + Ui + "DogGame3Panel", "click " + Ui + "DogGame3Panel");
            Assert.Equal(0, FindWealth(s).Heart.Value);
            s.Do("click " + Ui + "DogGame3Panel", "wait 0.5");
            Assert.Equal(3, FindWealth(s).Heart.Value);
            Assert.Contains("真香", s.Show(Ui + "DialogPanel"));
        }

        private static string HidingTree(Session s)
        {
            // Finds the tree whose hidePoint lies within 0.01 units of the hidden dog.
            var hide = s.Find("Map/Game4Hide").transform.position;
            for (int i = 1; i <= 3; i++)
                if (Vector2.Distance(s.Find("Map/Tree" + i + "/hidePoint").transform.position, hide) < 0.01f) return "Map/Tree" + i;
            return null;
        }

        [Fact]
        public void D5_HideAndSeek_FindingTheTreeWins_BreakingLoses()
        {
            using var s = Session.InGame();
            var house = WaitForIdea(s, 4);
            Play(s, house);
            Assert.Contains("Game4Hide [sprite DogMini/", s.Show("Map"));
            s.Do("click " + HidingTree(s), "wait 1");
            // Finding the tree pays 4 hearts.
            Assert.Equal(4, FindWealth(s).Heart.Value);
            Assert.Equal(1, Achievements(s).EveryDayTaskDictionary[10].Progress);
            Assert.Equal(1, Achievements(s).AchievementStateDictionary[6].Progress);

            house = WaitForIdea(s, 4);
            Play(s, house);
            // Giving up the search pays nothing, so the 4 hearts from the first round remain.
            s.Do("click " + Ui + "DogGame4Panel/OnBreakFindDogClick", "wait 1.5");
            Assert.Contains("没找到我", s.Show(Ui + "DialogPanel"));
            Assert.Equal(4, FindWealth(s).Heart.Value);
        }
    }
}
