/*
 * Covers first launch and restarts: a fresh save gets the starting values and then the guide, a
 * finished guide leads to the game scene with the top bar and both starting houses, and quit
 * followed by Start restores saved progress.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void A1_NewPlayerGetsStartingSaveAndTheGuide_AfterSplash()
        {
            // A plain Session is used instead of InGame, so IsCompleteGuide is not set and the
            // guide should load.
            using var s = new Session();
            s.Start();
            // At 3.3 seconds the starting save is already written but the guide scene is not yet
            // logged; it appears within the next 0.5 seconds.
            s.Do("wait 3.3");
            Assert.Equal(500, PlayerPrefs.GetInt("Bone"));
            Assert.Equal(2, PlayerPrefs.GetInt("Level"));
            Assert.Equal(100, PlayerPrefs.GetInt("Can"));
            Assert.Equal(20, PlayerPrefs.GetInt("Toy"));
            Assert.Contains("\"PosIndex\":37", PlayerPrefs.GetString("HouseDataList"));
            Assert.DoesNotContain("[scene] guide", s.Log);
            s.Do("wait 0.5");
            Assert.Contains("[scene] guide", s.Log);

            // Marking the guide complete makes the next start go to the game scene.
            PlayerPrefs.SetInt("IsCompleteGuide", 1);
            s.Start();
            s.Do("wait 4");
            Assert.Equal("game", Player.Scene);
        }
    
        [Fact]
        public void A3_GameBootsWithTheTopBarAndTheStartingHouses()
        {
            using var s = Session.InGame();
            s.Do("wait 0.5");
            var top = s.Show(HouseTests.Ui + "TopMoneyPanel");
            Assert.Contains("boneText \"500\"", top);
            Assert.Contains("canText \"100\"", top);
            // The Lv text shows 2, the player Level from the starting save.
            Assert.Contains("Text \"2\"", s.Show(HouseTests.Ui + "TopMoneyPanel/heartSlider/Lv"));
            Assert.Contains("House1(Clone)", s.Show("Map/HouseAreas/HouseArea37"));
            Assert.Contains("House2(Clone)", s.Show("Map/HouseAreas/HouseArea30"));
            Assert.Contains("[music] Audio/GameMusic", s.Log);
        }

        [Fact]
        public void N4_QuitSavesAndTheNextStartRestores()
        {
            using var s = Session.InGame();
            // One tap gives one heart before the quit, and after the restart the slider reads
            // 1/500.
            s.Do("click Background", "quit");
            Assert.Contains("[quit]", s.Log);
            s.Start();
            s.Do("wait 4");
            Assert.Contains("SliderFormatText \"1/500\"", s.Show(HouseTests.Ui + "TopMoneyPanel"));
            Assert.Contains("House1(Clone)", s.Show("Map/HouseAreas/HouseArea37"));
            Assert.Contains("House2(Clone)", s.Show("Map/HouseAreas/HouseArea30"));
        }
    }
}
