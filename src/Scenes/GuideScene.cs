/*
 * Builds the tutorial scene: an audio object set up like the game scene's, then one GuideManager
 * object whose fields are filled with the script list and with every bubble, panel and group the
 * tutorial reveals. Every direct child of the Guide object starts inactive, and the guide's code
 * shows them. PutHouseGroup and GuideNews are components of their own, and PutHouseGroup is handed
 * the GuideManager as a back-reference.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Guide;
using UnityEngine;
using UnityEngine.UI;
using static Assets.Scripts.Scenes.Prefabs;

namespace Assets.Scripts.Scenes
{
    /// <summary>
    /// The "guide" scene: the tutorial's script, its two speech bubbles and the panels it shows one
    /// after another.
    /// </summary>
    public static class GuideScene
    {
        public static void Build()
        {
            var audio = Obj("AudioManager");
            audio.AddComponent<AudioManager>();
            audio.AddComponent<AudioSource>();
            audio.AddComponent<AudioSource>();

            var guide = Obj("Guide").AddComponent<GuideManager>();
            var root = guide.transform;
            // This list is the whole script. Entries with a leading digit carry a spoken line
            // after that digit; the others are bare step names such as showHouse, click50 or quit.
            guide.procedureString = new List<string>
            {
                "1Woof! Hello, master!",
                "0Hello, little dog.",
                "showHouse",
                "1Tap 50 times to fill my heart!",
                "click50",
                "1You reached level 2!",
                "levelUp",
                "1What is your name?",
                "setPlayerName",
                "1Let us find a new friend.",
                "shopPanel",
                "showAchievePanel",
                "1The new friend moved in!",
                "showNewsPanel",
                "1See you in the village!",
                "quit",
            };
            guide.dialogMe = Add<Dialog>("DialogMe", root, false);
            guide.dialogDog = Add<Dialog>("DialogDog", root, false);
            guide.house = Obj("House", root, false);
            guide.dog = Obj("Dog", root, false);

            guide.clickHeartSlider = Add<Slider>("ClickHeartSlider", root, false);
            var slider = guide.clickHeartSlider.transform;
            Add<Image>("Heart", slider);
            // The counter text starts at 0/50, matching the 50 taps of the click50 step, and the
            // badge text under Image starts at 1.
            Label("SliderText", slider, "0/50");
            Label("Text", Obj("Image", slider).transform, "1");

            guide.levelUpPanel = Obj("LevelUpPanel", root, false).transform;
            Button("OnLevelUpPanelSureClick", guide.levelUpPanel, guide.OnLevelUpPanelSureClick);
            guide.playerNamePanel = Obj("PlayerNamePanel", root, false).transform;
            // The input field sits at PlayerNamePanel/Bg/Content/NameInputField, while its
            // OnSetPlayerNameClick button is a direct child of the panel.
            Add<InputField>("NameInputField", Obj("Content", Obj("Bg", guide.playerNamePanel).transform).transform);
            Button("OnSetPlayerNameClick", guide.playerNamePanel, guide.OnSetPlayerNameClick);

            guide.boneCanShow = Obj("BoneCanShow", root, false);
            Label("Text", Obj("Bone", guide.boneCanShow.transform).transform, "0");
            Label("Text", Obj("Can", guide.boneCanShow.transform).transform, "0");
            guide.shopPanel = Obj("ShopPanel", root, false).transform;
            guide.archievePanel = Obj("AchievePanel", root, false).transform;
            Button("OnAchieveNewDogShowClick", guide.archievePanel, guide.OnAchieveNewDogShowClick);

            guide.archieveNewDogAnimation = Obj("AchieveNewDogAnimation", root, false).transform;
            // This mirrors the game scene's AchieveNewDogPanel: an animated Image plus hidden dog
            // and house cards. Here the house card holds the OnCanPutHouseClick button.
            Add<Image>("Image", Add<Animator>("AchieveAnimation", guide.archieveNewDogAnimation).transform);
            Add<Button>("AchieveDogPanel", guide.archieveNewDogAnimation, false);
            var housePanel = Obj("AchieveHousePanel", guide.archieveNewDogAnimation, false).transform;
            Button("OnCanPutHouseClick", housePanel, guide.OnCanPutHouseClick);

            var put = Add<PutHouseGroup>("PutHouseGroup", root, false);
            guide.putHouseGroup = put.transform;
            // PutHouseGroup keeps a reference to the GuideManager, set right after the group is
            // created.
            put.guideManager = guide;
            // The two put areas sit 5 units left and right of the group's centre, and each has a
            // HousePos child at the area's own origin.
            Obj("HousePos", Obj("PutArea1", put.transform, true, -5).transform);
            Obj("HousePos", Obj("PutArea2", put.transform, true, 5).transform);
            Label("TopTip", put.transform, "Tap where the house goes");
            put.putHouse = Obj("putHouse", put.transform, false).transform;
            Obj("Dog", put.putHouse, false);
            put.sureButtons = Obj("sureButtons", put.transform, false).transform;
            Button("OnSureClick", put.sureButtons, put.OnSureClick);
            Button("OnCancelClick", put.sureButtons, put.OnCancelClick);

            // GuideNews keeps its own content and arrow references, and just its transform is
            // given to the GuideManager.
            var news = Add<GuideNews>("EveryDayNews", root, false);
            guide.everyDayNews = news.transform;
            Add<Animator>("Snow", news.transform, false);
            Obj("PlayNews", news.transform, false);
            news.newsContent = Obj("newsContent", news.transform).transform;
            Obj("newsTvImg1", news.newsContent, false);
            Obj("newsTvImg2", news.newsContent, false);
            Add<Animator>("mouth", Obj("ladyplayer", news.newsContent).transform);
            news.tipArrow = Obj("tipArrow", news.transform, false);
        }
    }
}
