/*
 * Runs breeding for two dogs identified by their indices. It fills the parents' head images,
 * computes a success chance from their qualities and mutual friend values, and may offer an ad
 * that raises the chance. It then plays an animation coroutine that shows the outcome. On failure
 * both dogs lose friend value towards each other. On success the player gains bones, and a baby is
 * built from the parents' data and added to the baby farm. The isSexSuccess flag is reset on each
 * showing and carries the result to HideBox, so closing after a success opens the baby farm panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI;
using Assets.Scripts.Wealth;
using Assets.Scripts.Audio;
using Assets.Scripts.BabyFarm;
using Assets.Scripts.ConfigData;
using DG.Tweening;
using Assets.Scripts.Achievement;

namespace Assets.Scripts.UI.UIPanel
{
    /// <summary>
    /// 动物交配面板
    /// </summary>
    public class SexPanel : UiPanelBase
    {
        /// <summary>
        /// 交配动画
        /// </summary>
        private Transform sexingAnimatorTrs;
        /// <summary>
        /// 交配成功
        /// </summary>
        private Transform sexSuccessTrs;
        /// <summary>
        /// 交配失败
        /// </summary>
        private Transform sexFailTrs;

        #region 引用对象
        /// <summary>
        /// 音效管理器
        /// </summary>
        private AudioManager audioManager;
        /// <summary>
        /// 财富管理器
        /// </summary>
        private WealthManager wealthManager;
        /// <summary>
        /// Unity广告助手
        /// </summary>
        private UnityAdsHelper unityAdsHelper;
        /// <summary>
        /// 宝宝管理器
        /// </summary>
        private BabyFarmMamager babyFarmMamager;
        /// <summary>
        /// 配置文件管理器
        /// </summary>
        private ConfigDataManager configDataManager;
        /// <summary>
        /// 成就管理器
        /// </summary>
        private AchievementManager achievementManager;
        #endregion

        /// <summary>
        /// 交配是否成功
        /// </summary>
        private bool isSexSuccess = false;

        /// <summary>
        /// 初始赋值
        /// </summary>
        public override void OnInit()
        {
            audioManager = FindObjectOfType<AudioManager>();
            wealthManager = FindObjectOfType<WealthManager>();
            unityAdsHelper = FindObjectOfType<UnityAdsHelper>();
            babyFarmMamager = FindObjectOfType<BabyFarmMamager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            achievementManager = FindObjectOfType<AchievementManager>();

            //获取三个动效动画
            sexingAnimatorTrs = transform.Find("SexingAni");
            // transform.Find without a slash looks only at direct children, so the three overlays
            // must sit directly under this panel with exactly these names.
            sexSuccessTrs = transform.Find("SexSuccess");
            sexFailTrs = transform.Find("SexFail");
        }
        /// <summary>
        /// 展示面板
        /// </summary>
        public override void ShowBox()
        {
            base.ShowBox();
            //三个动效先隐藏
            sexingAnimatorTrs.gameObject.SetActive(false);
            sexSuccessTrs.gameObject.SetActive(false);
            sexFailTrs.gameObject.SetActive(false);

            // Reset so that a success from an earlier opening cannot make HideBox push the baby
            // farm again.
            isSexSuccess = false;
        }
        /// <summary>
        /// 隐藏面板
        /// </summary>
        public override void HideBox()
        {
            base.HideBox();
            // Only a finished successful breeding leads on to the baby farm. A failure, or closing
            // before the coroutine sets the flag, just hides this panel.
            if(isSexSuccess == true)
            {
                PushPanel(UiPanelType.BabyFarmPanel);
            }
        }
        /// <summary>
        /// 两个狗狗交配
        /// </summary>
        /// <param name="dogindex1"></param>
        /// <param name="dogindex2"></param>
        public void DogSexBaby(int dogindex1,int dogindex2)
        {
            //获取交配面板上的两将狗的头像图片组件
            Image sexingImage1 = sexingAnimatorTrs.Find("Head1").GetComponent<Image>();
            Image sexingImage2 = sexingAnimatorTrs.Find("Head2").GetComponent<Image>();
            // The failure card reuses the parents' sprites, so both views are filled before the
            // outcome is known.
            Image sexFailImage1 = sexFailTrs.Find("Bg/Heads/Head1").GetComponent<Image>();
            Image sexFailImage2 = sexFailTrs.Find("Bg/Heads/Head2").GetComponent<Image>();
            //获取两条狗的精灵
            Sprite dog1Sprite = configDataManager.GetDogSprite(dogindex1);
            Sprite dog2Sprite = configDataManager.GetDogSprite(dogindex2);
            sexingImage1.sprite = dog1Sprite;
            sexingImage2.sprite = dog2Sprite;
            sexFailImage1.sprite = dog1Sprite;
            sexFailImage2.sprite = dog2Sprite;

            HouseInfo dog1Info = wealthManager.HouseInfoDictionary[dogindex1];
            HouseInfo dog2Info = wealthManager.HouseInfoDictionary[dogindex2];
            int dog1Quality = dog1Info.Quality;
            int dog2Quality = dog2Info.Quality;
            // Each dog's value towards the other is read from its own table, keyed by the
            // partner's index, so the two values can differ.
            int dog1FriV = dog1Info.FriendValueDic[dogindex2];
            int dog2FriV = dog2Info.FriendValueDic[dogindex1];
            //获得成功率
            float successRate = GetSuccessRate(dog1Quality, dog2Quality, dog1FriV, dog2FriV);
            string str = string.Format("当前交配成功率为{0}\n看广告可大幅提升成功率！",Constant.CutPointToString(successRate));
            // Rolls the outcome at the base rate and starts the animation. It runs when the prompt
            // is declined or when no ad is ready, and it is also handed to ShowAd as the third
            // callback.
            System.Action cancle = () =>
            {
                bool isSuccess = Random.Range(0.0f, 1.0f) < successRate;
                StartCoroutine(DogSexCoroutine(dogindex1, dogindex2, isSuccess));
            };

            System.Action ok = () =>
            {
                System.Action callback = () =>
                {
                    // The ad adds a flat 0.2 to the captured rate, so 0.26 becomes 0.46. A rate
                    // above 1.0 succeeds on every roll, because the float Random.Range returns at
                    // most 1.0.
                    successRate += 0.2f;
                    bool isSuccess = Random.Range(0.0f, 1.0f) < successRate;
                    StartCoroutine(DogSexCoroutine(dogindex1, dogindex2, isSuccess));
                };
                unityAdsHelper.ShowAd("video", callback, cancle);
            };
            // With no ad ready, the prompt is skipped and the roll happens at once at the base
            // rate.
            if (unityAdsHelper.IsReady() == true)
            {
                //推出警告框
                AskTipPanel askTipPanel = PushPanel(UiPanelType.AskTipPanel) as AskTipPanel;
                askTipPanel.SetSureTip(str, ok, cancle);
            }
            else
            {
                cancle();
            }
 
            // Achievement and daily-task progress are credited as soon as breeding starts, on
            // either path and before the outcome is decided.
            achievementManager.SetAchievementProgress(13, 1);
            achievementManager.SetEveryDayTaskProgress(14, 1);
        }
        /// <summary>
        /// 交配过程协程
        /// </summary>
        /// <param name="dogindex1"></param>
        /// <param name="dogindex2"></param>
        /// <param name="isSuccess"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator DogSexCoroutine(int dogindex1, int dogindex2,bool isSuccess)
        {
            //开启交配动效
            sexingAnimatorTrs.gameObject.SetActive(true);
            Animator sexingAnimator = sexingAnimatorTrs.GetComponent<Animator>();
            sexingAnimator.Play(0);
            sexingAnimatorTrs.Find("Text").GetComponent<DOTweenAnimation>().DORestart(false);
            //循环播放音效
            for (int i = 0; i < 6; i++)
            {
                audioManager.PlaySound(ClipName.Sexing);
                yield return new WaitForSeconds(0.3f);
            }
            // Six sound plays spaced 0.3 s apart, plus this further 1.8 s, give about 3.6 s of
            // animation before the result appears.
            yield return new WaitForSeconds(1.8f);
            //开启对应的特效
            sexSuccessTrs.gameObject.SetActive(isSuccess);
            sexFailTrs.gameObject.SetActive(!isSuccess);
            //交配失败
            if (isSuccess == false)
            {
                Transform friendV1Trs = sexFailTrs.Find("Bg/FriendValueTip/Friend1");
                Transform friendV2Trs = sexFailTrs.Find("Bg/FriendValueTip/Friend2");
                friendV1Trs.Find("Tip").GetComponent<Text>().text = (-10).ToString();
                friendV2Trs.Find("Tip").GetComponent<Text>().text = (-10).ToString();
                // Friendship drops by 10 in both directions, matching the -10 shown on the two
                // tips. Lower friend values then cut the rate of the next attempt through
                // GetSuccessRate.
                wealthManager.HouseInfoDictionary[dogindex1].ChangeFriendValue(dogindex2, -10, true);
                wealthManager.HouseInfoDictionary[dogindex2].ChangeFriendValue(dogindex1, -10, true);
                audioManager.PlaySound(ClipName.SexFail);
            }
            else
            {
                Text boneText = sexSuccessTrs.Find("Bg/AwardTip/Can/Text").GetComponent<Text>();
                boneText.text = 1000.ToString();
                // The 1000 bones granted are the same figure written into the award text just
                // above.
                wealthManager.AddBone(1000);
                //生成宝宝
                BabyInfo babyInfo = CreateDogBaby(dogindex1, dogindex2);
                babyFarmMamager.AddDogBaby(babyInfo);
                //设置宝宝的头像
                Image headBottomImage = sexSuccessTrs.Find("Bg/BabyImg/DogHead1").GetComponent<Image>();
                headBottomImage.sprite = configDataManager.GetDogBabyHeadBottomSprite(babyInfo.ShapeIndex);
                headBottomImage.color = Constant.HexToColor(babyInfo.ColorHexStr);
                Image headOverImage = sexSuccessTrs.Find("Bg/BabyImg/DogHead2").GetComponent<Image>();
                headOverImage.sprite = configDataManager.GetDogBabyHeadOverSprite(babyInfo.ShapeIndex,babyInfo.StyleIndex);

                //显示星标
                Transform flower = sexSuccessTrs.Find("Bg/Flower");
                // Flower children with an index below the baby's quality are shown, so quality 3
                // lights the first three. A quality at or above the child count lights all of
                // them.
                for (int i = 0; i < flower.childCount; i++)
                {
                    Transform trs = flower.GetChild(i);
                    trs.gameObject.SetActive(i < babyInfo.Quality);
                }
                // Set only after the baby has been added, so HideBox opens the farm with the new
                // baby already in it.
                isSexSuccess = true;
                audioManager.PlaySound(ClipName.SexSuccess);//播放音效
            }

        }
        /// <summary>
        /// 创建幼崽
        /// </summary>
        /// <param name="dogindex1"></param>
        /// <param name="dogindex2"></param>
        /// <returns></returns>
        private BabyInfo CreateDogBaby(int dogindex1,int dogindex2)
        {
            BabyInfo babyInfo = new BabyInfo();
            //两只狗的房子信息
            HouseInfo dog1Info = wealthManager.HouseInfoDictionary[dogindex1];
            HouseInfo dog2Info = wealthManager.HouseInfoDictionary[dogindex2];

            //计算两只狗的基因
            int q1 = 0;
            int q2 = 0;
            // Each parent quality maps to a random gene share: quality 0 gives 0 or 1, quality 1
            // gives 1, 2 or 3, and quality 2 gives 3 or 4. Any other quality leaves the share at
            // 0. The baby's quality is the sum of the two shares, so two quality-2 parents give 6
            // to 8.
            switch (dog1Info.Quality)
            {
                case 0:{ q1 = RandomSelect(0, 1); }break;
                case 1: { q1 = RandomSelect(1, 2, 3); } break;
                case 2: { q1 = RandomSelect(3, 4); } break;
            }
            switch (dog2Info.Quality)
            {
                case 0: { q2 = RandomSelect(0, 1); } break;
                case 1: { q2 = RandomSelect(1, 2, 3); } break;
                case 2: { q2 = RandomSelect(3, 4); } break;
            }
            //幼崽的基因
            int babyQ = q1 + q2;

            //两只狗的数据
            HouseDogData dog1Data = configDataManager.HouseDogInfoDictionary[dogindex1];
            HouseDogData dog2Data = configDataManager.HouseDogInfoDictionary[dogindex2];

            //随机幼崽的形状和颜色
            int shapeIndex = RandomSelect(dogindex1, dogindex2);
            string colorHexStr = RandomSelect(dog1Data.DogColor, dog2Data.DogColor);
            babyInfo.Birthday = System.DateTime.Today.ToString("yyyy.MM.dd");
            // Joins both parent indices with the current time to seven fractional digits, as 3_7-
            // followed by the timestamp, so babies from the same pair differ unless they are made
            // within the same clock tick.
            string identity = string.Format("{0}_{1}-{2}", dogindex1, dogindex2, System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss.fffffff"));
            // The integer overload of Random.Range excludes its maximum, so styleIndex is 0 or 1.
            int styleIndex = UnityEngine.Random.Range(0, 2);
            //幼崽房子显示信息
            babyInfo.BabyName = "???";
            babyInfo.ColorHexStr = colorHexStr;
            babyInfo.ParentId1 = dogindex1;
            babyInfo.ParentId2 = dogindex2;
            babyInfo.Quality = babyQ;
            babyInfo.ShapeIndex = shapeIndex;
            babyInfo.Identity = identity;
            babyInfo.StyleIndex = styleIndex;

            //对狗1的朋友列表加入
            dog1Info.FriendBabyDic[dog2Info.HouseIndex] = identity;

            return babyInfo;
        }
        /// <summary>
        /// 两只狗的基因相乘再乘两只狗的亲密值
        /// </summary>
        /// <param name="dog1Quality">狗1基因</param>
        /// <param name="dog2Quality">狗2基因</param>
        /// <param name="dog1FriV">狗2对狗1好感度</param>
        /// <param name="dog2FriV">狗1对狗2好感度</param>
        /// <returns></returns>
        private static float GetSuccessRate(int dog1Quality, int dog2Quality, int dog1FriV, int dog2FriV)
        {
            // Quality 0, 1 and 2 give factors 0.87, 0.8 and 0.65. Any other quality leaves a
            // factor of 0, which makes the whole rate 0.
            float rate1 = 0.0f;
            float rate2 = 0.0f;
            switch (dog1Quality)
            {
                //0.65^3 0.8^2 0.87^1
                case 0: { rate1 = 0.87f; } break;
                case 1: { rate1 = 0.8f; } break;
                case 2: { rate1 = 0.65f; } break;
            }
            switch (dog2Quality)
            {
                case 0: { rate2 = 0.87f; } break;
                case 1: { rate2 = 0.8f; } break;
                case 2: { rate2 = 0.65f; } break;
            }
            // Friend values act as percentages, so 100 leaves the product unchanged. For example,
            // qualities 1 and 2 with friend values 100 and 50 give 0.8 × 0.65 × 1.0 × 0.5 = 0.26.
            // A friend value of 0 gives a rate of 0.
            float successRate = rate1 * rate2 * (dog1FriV / 100.0f) * (dog2FriV / 100.0f);
            return successRate;
        }
        /// <summary>
        /// 随机选择
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="elems"></param>
        /// <returns></returns>
        private static T RandomSelect<T>(params T[] elems)
        {
            // The integer Random.Range excludes the length, so every element is equally likely.
            // The callers here pass two or three elements.
            int index = Random.Range(0, elems.Length);
            return elems[index];
        }
    }

}
