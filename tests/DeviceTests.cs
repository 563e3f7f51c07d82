/*
 * Checks the device-facing parts of the game through Session commands: audio settings and the
 * sounds logged, sharing and its codes, the review award, the back key, pause and resume, a
 * channel SDK on Android and a notched phone model. Platform, channel, share outcome and device
 * model come from environment variables set inside each test, and several tests quit and start
 * again to prove what was saved. Log lines such as [sound], [share] and [url] are matched as text,
 * and Take is called before a step whose log must not include earlier lines.
 */
using System;
using System.IO;
using Assets.Scripts.Audio;
using UnityEngine;
using Xunit;
using static Tests.HouseTests;
using static Tests.ProduceTests;

namespace Tests
{
    /// <summary>Settings and sounds, sharing and codes, back key, pause and quit, device bits.</summary>
    public class DeviceTests
    {
        [Fact]
        public void L1_VolumeSlidersAreSavedAndRestored()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/SettingPanel", "slide " + Ui + "SettingPanel/musicSlider 0.3", "slide " + Ui + "SettingPanel/soundSlider 0.5");
            s.Do("click " + Ui + "SettingPanel/HideBox");
            Assert.Contains("[sound] Audio/ButtonClick (volume 0.5)", s.Log);
            s.Do("quit");
            // Read after the quit, with 1 as the default so an unsaved value fails; precision 3
            // compares against 0.3 to three decimals.
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume", 1), 3);
            s.Start();
            s.Do("wait 4", "click " + Ui + "MainPanel/SettingPanel");
            Assert.Contains("[music] Audio/GameMusic (volume 0.3)", s.Log);
            Assert.Contains("musicSlider [slider 0.3]", s.Show(Ui + "SettingPanel"));
        }

        [Fact]
        public void L2_MusicButtonAndColliderSoundsPlay()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/AtlasPanel", "click Map/Tree2");
            Assert.Contains("[music] Audio/GameMusic", s.Log);
            Assert.Contains("[sound] Audio/ButtonClick", s.Log);
            Assert.Contains("[sound] Audio/ScreenTap", s.Log);
        }

        [Fact]
        public void M1_ShareWritesTheJpegAndCountsOnSuccessOnly()
        {
            using var s = Session.InGame();
            // Each share is followed by a 0.1-second wait before its file, log line and tip are
            // checked.
            s.Do("click Map/Fish/map_share", "wait 0.1");
            var file = Path.Combine(s.SaveFolder, "GameMapShare.jpg");
            Assert.True(File.Exists(file));
            Assert.Contains("[share] " + file, s.Log);
            Assert.Contains("分享成功了", Tips(s));
            Assert.Equal(1, Achievements(s).EveryDayTaskDictionary[8].Progress);
            Assert.Equal(1, Achievements(s).AchievementStateDictionary[5].Progress);
            // The share outcome is taken from SHARESDK_RESPONSE; after Fail and Cancel achievement
            // 5 still reads 1, so only a success counts.
            Environment.SetEnvironmentVariable("SHARESDK_RESPONSE", "Fail");
            s.Do("click Map/Fish/map_share", "wait 0.1");
            Assert.Contains("分享失敗了", Tips(s));
            Environment.SetEnvironmentVariable("SHARESDK_RESPONSE", "Cancel");
            s.Do("click Map/Fish/map_share", "wait 0.1");
            Assert.Contains("取消了分享", Tips(s));
            Assert.Equal(1, Achievements(s).AchievementStateDictionary[5].Progress);
        }

        [Fact]
        public void M2_ShareAwardCodesWorkOnce_UnknownIsRefused()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/ShareAwardPanel", "click " + Ui + "ShareAwardPanel/OnShareButtonClick", "wait 0.1");
            Assert.Contains("[share]", s.Log);
            Tips(s);
            Code(s, "268d9fec555030a8bb0822a0b31cc46c");
            Assert.Equal(1100, FindWealth(s).Can.Value);
            // The same code a second time is refused with the tip saying the exchange code does
            // not exist, and cans stay at 1100.
            Code(s, "268d9fec555030a8bb0822a0b31cc46c");
            Assert.Equal(1100, FindWealth(s).Can.Value);
            Assert.Contains("不存在這个兑换码", Tips(s));
            Code(s, "A117AF0387C3015605ED3B33CE2089CF");
            Assert.Equal(3, FindWealth(s).Level.Value);
            Assert.Contains("dogNameText \"Dog 30\"", s.Show(Ui + "AchieveNewDogPanel"));
        }

        [Fact]
        public void M3_ExchangeCodeGivesDog26AndGoods_UnknownIsRefused()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/ExchangeAwardPanel", "type " + Ui + "ExchangeAwardPanel/codeInputField nope",
                "click " + Ui + "ExchangeAwardPanel/ExchangeButtonClick");
            Assert.Contains("不存在這个兑换码", Tips(s));
            // After the refused code, this one pays cans, bones and toys together with Dog 26 and
            // level 3.
            s.Do("type " + Ui + "ExchangeAwardPanel/codeInputField 72472d3f518144440b3ab345e016b258", "click " + Ui + "ExchangeAwardPanel/ExchangeButtonClick");
            Assert.Equal(700, FindWealth(s).Can.Value);
            Assert.Equal(2500, FindWealth(s).Bone.Value);
            Assert.Equal(35, FindWealth(s).Toy.Value);
            Assert.Equal(3, FindWealth(s).Level.Value);
            Assert.Contains("dogNameText \"Dog 26\"", s.Show(Ui + "AchieveNewDogPanel"));
        }

        [Fact]
        public void M4_ReviewAwardComesOnTheSecondVisit_NotOnAndroid()
        {
            using var s = Session.InGame();
            s.Do("click " + Ui + "MainPanel/CommentAwardPanel", "click " + Ui + "CommentAwardPanel/OnCommentButtonClick");
            // The first tap only opens a store link and asks nothing; the award dialog appears on
            // the second tap.
            Assert.Contains("[url] https://", s.Log);
            Assert.Equal("", s.Show(Ui + "AskTipPanel"));
            s.Do("click " + Ui + "MainPanel/CommentAwardPanel", "click " + Ui + "CommentAwardPanel/OnCommentButtonClick", "click " + Ui + "AskTipPanel/OnSureButtonClick");
            Assert.Equal(3, FindWealth(s).Level.Value);
            Assert.Contains("dogNameText \"Dog 26\"", s.Show(Ui + "AchieveNewDogPanel"));
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            // Android is set mid-session with no restart; the DoesNotContain below relies on Take
            // having dropped the first visit's [url] line from the log.
            s.Take();
            s.Do("click " + Ui + "MainPanel/CommentAwardPanel", "click " + Ui + "CommentAwardPanel/OnCommentButtonClick");
            Assert.DoesNotContain("[url]", s.Log);
        }

        [Fact]
        public void N1_BackKeyAsksThenQuits_CancelKeepsPlaying()
        {
            using var s = Session.InGame();
            s.Do("key Escape");
            Assert.Contains("确定要退出游戏了吗", s.Show(Ui + "AskTipPanel"));
            // Neither the cancelled dialog nor the next Escape followed by a background tap quits;
            // the Escape after that does, and Heart reads 1 in the save.
            s.Do("click " + Ui + "AskTipPanel/OnCancelButtonClick", "key Escape", "click Background");
            Assert.False(Player.HasQuit);
            s.Do("key Escape");
            Assert.True(Player.HasQuit);
            Assert.Equal(1, PlayerPrefs.GetInt("Heart"));
        }

        [Fact]
        public void N1_N5_ChannelBuildOnAndroidStartsItsSdkAndQuitsThroughIt()
        {
            // A fresh session with the guide marked done goes straight to the game, so the channel
            // SDK starts during this first start and its exact call text must be logged.
            using var s = new Session();
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            Environment.SetEnvironmentVariable("CHANNEL_SDK", "Vivo");
            PlayerPrefs.SetInt("IsCompleteGuide", 1);
            s.Start();
            s.Do("wait 4");
            Assert.Contains("[android] com.dorvodor.channelsdkvivo.SdkVivo.initSdk(com.unity3d.player.UnityPlayer.currentActivity, YOUR_VIVO_APP_ID)", s.Log);
            s.Do("key Escape");
            // With the channel SDK, a single Escape both logs onQuit and quits the player.
            Assert.Contains("SdkVivo.onQuit(runnable)", s.Log);
            Assert.True(Player.HasQuit);
        }

        [Fact]
        public void N2_PauseSavesAndSchedulesReminders_ResumeClearsThem()
        {
            using var s = Session.InGame();
            s.Do("click Background", "pause");
            // After one background tap and a pause, Heart is saved as 1, PauseTime is set and a
            // daily reminder at 19:33:33 is logged.
            Assert.Equal(1, PlayerPrefs.GetInt("Heart"));
            Assert.NotEqual("", PlayerPrefs.GetString("PauseTime"));
            Assert.Contains("19:33:33 every day: 汪！汪！汪！", s.Log);
            // Take empties the log so that the cleared line can only come from resume.
            s.Take();
            s.Do("resume");
            Assert.Contains("[notification] cleared", s.Log);
        }

        [Fact]
        public void P_NotchModelsMoveTheUi_TestWipesTheSave()
        {
            using var s = new Session();
            Environment.SetEnvironmentVariable("UNITY_DEVICE_MODEL", "iPhone10,3");
            PlayerPrefs.SetInt("IsCompleteGuide", 1);
            s.Start();
            s.Do("wait 4");
            // The iPhone10,3 model puts MainPanel at y -60; precision 1 rounds both values to one
            // decimal before comparing.
            Assert.Equal(-60, s.Find(Ui + "MainPanel").transform.localPosition.y, 1);
            // The add test command wipes the save, shown by IsCompleteGuide going back to 0.
            s.Do("add test");
            Assert.Equal(0, PlayerPrefs.GetInt("IsCompleteGuide"));
        }
    }
}
