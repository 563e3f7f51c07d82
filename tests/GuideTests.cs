/*
 * Plays the whole tutorial from a fresh save, tapping and typing through each step and checking
 * what the Guide objects show, until the guide is marked complete and the game scene holds the two
 * starting houses.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GuideTests
    {
        private static void Tap(Session s, int times = 1)
        {
            // A click with no target; the tests use it as a plain screen tap.
            for (int i = 0; i < times; i++) s.Do("click");
        }

        [Fact]
        public void A2_TheTutorialPlaysThroughToTheGame()
        {
            using var s = new Session();
            s.Start();
            s.Do("wait 4.5");
            Assert.Contains("Woof! Hello, master!", s.Show("Guide/DialogDog"));
            Tap(s, 4);
            Assert.Contains("ClickHeartSlider", s.Show("Guide"));
            Tap(s, 25);
            Assert.Contains("SliderText \"25/50\"", s.Show("Guide/ClickHeartSlider"));
            Tap(s, 25);
            // Fifty taps fill the first bar: 25 give 25/50, and the next 25 leave it at 0/500.
            Assert.Contains("SliderText \"0/500\"", s.Show("Guide/ClickHeartSlider"));
            Tap(s);
            s.Do("click Guide/LevelUpPanel/OnLevelUpPanelSureClick");
            Tap(s);
            s.Do("click Guide/PlayerNamePanel/OnSetPlayerNameClick");
            // Confirming with an empty name keeps the name panel open; Bob is then saved to
            // PlayerName.
            Assert.Contains("PlayerNamePanel", s.Show("Guide"));
            s.Do("type Guide/PlayerNamePanel/Bg/Content/NameInputField Bob", "click Guide/PlayerNamePanel/OnSetPlayerNameClick");
            Assert.Equal("Bob", PlayerPrefs.GetString("PlayerName"));
            Tap(s);
            s.Do("click Guide/AchievePanel/OnAchieveNewDogShowClick", "wait 3.6", "click Guide/AchieveNewDogAnimation/AchieveDogPanel");
            s.Do("click Guide/AchieveNewDogAnimation/AchieveHousePanel/OnCanPutHouseClick", "click Guide/PutHouseGroup/PutArea1");
            Assert.Contains("putHouse", s.Show("Guide/PutHouseGroup/PutArea1/HousePos"));
            s.Do("click Guide/PutHouseGroup/sureButtons/OnSureClick");
            // After the house is placed in area 1, the other put area is gone.
            Assert.DoesNotContain("PutArea2", s.Show("Guide/PutHouseGroup"));
            Tap(s);
            s.Do("wait 1", "click Guide/EveryDayNews", "click Guide/EveryDayNews", "wait 4.5");
            s.Do("click Guide/EveryDayNews", "click Guide/EveryDayNews", "click Guide/EveryDayNews", "wait 3.5");
            Assert.Contains("今日新闻，每日一次", s.Show("Guide/EveryDayNews"));
            Tap(s, 2);
            Assert.Equal(1, PlayerPrefs.GetInt("IsCompleteGuide"));
            s.Do("wait 0.1");
            // The scene change is checked after a further 0.1-second wait, and then both houses
            // must stand in areas 37 and 30.
            Assert.Equal("game", Player.Scene);
            Assert.Contains("House1(Clone)", s.Show("Map/HouseAreas/HouseArea37"));
            Assert.Contains("House2(Clone)", s.Show("Map/HouseAreas/HouseArea30"));
        }
    }
}
