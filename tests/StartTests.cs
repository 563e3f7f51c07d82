using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void A1_NewPlayerGetsStartingSaveAndTheGuide_AfterSplash()
        {
            using var s = new Session();
            s.Start();
            s.Do("wait 3.3");
            Assert.Equal(500, PlayerPrefs.GetInt("Bone"));
            Assert.Equal(2, PlayerPrefs.GetInt("Level"));
            Assert.Equal(100, PlayerPrefs.GetInt("Can"));
            Assert.Equal(20, PlayerPrefs.GetInt("Toy"));
            Assert.Contains("\"PosIndex\":37", PlayerPrefs.GetString("HouseDataList"));
            Assert.DoesNotContain("[scene] guide", s.Log);
            s.Do("wait 0.5");
            Assert.Contains("[scene] guide", s.Log);

            PlayerPrefs.SetInt("IsCompleteGuide", 1);
            s.Start();
            s.Do("wait 4");
            Assert.Equal("game", Player.Scene);
        }
    }
}
