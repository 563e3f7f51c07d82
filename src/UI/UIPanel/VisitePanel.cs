/*
 * Plays a visit between two dogs' houses as a coroutine and shows its result. VisiteCoroutine
 * fades both houses' dogs, spawns pooled rising icons over each house 15 times at 0.2 s steps and
 * waits another second. It then picks a random event from the config JSON and fills the event tip
 * with both dogs' heads, names and friendship changes. It applies those changes to each dog's
 * HouseInfo, restores the dogs and records achievement and daily-task progress before calling
 * finish.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.GameMap;
using Assets.Scripts.Wealth;
using Assets.Scripts.ConfigData;
using DG.Tweening;
using LitJson;
using System.Collections;
using Assets.Scripts.Achievement;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class VisitePanel : UiPanelBase
    {
        // 魔法屏蔽
        public GameObject bottomTip;
        // 访问事件的信息面板
        public GameObject visiteEventTip;
        // 流動物品對象池，用户进行的表情
        private SpawnPool flowPool;
        // 音樂管理器
        private AudioManager audioManager;
        // 金钱管理
        private WealthManager wealthManager;
        // 配置层管理
        private ConfigDataManager configDataManager;
        // 成就管理
        private AchievementManager achievementManager;

        public override void OnInit()
        {
            flowPool = PathologicalGames.PoolManager.Pools["FlowItemPool"];
            audioManager = FindObjectOfType<AudioManager>();
            wealthManager = FindObjectOfType<WealthManager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
            achievementManager = FindObjectOfType<AchievementManager>();
        }

        public void SetBottomTip(bool isshow)
        {
            bottomTip.SetActive(isshow);
        }

        /// <summary>
        /// 拜访事件的携程
        /// </summary>
        /// <param name="house1">发起的狗的房子</param>
        /// <param name="house2">被发起的狗的房子</param>
        /// <param name="finish">结束的回调</param>
        public IEnumerator VisiteCoroutine(House house1, House house2, System.Action finish)
        {
            SetBottomTip(false);
            // 狗离开房子 进行拜访任务
            house1.FadeAllDogs(true);
            house2.FadeAllDogs(true);

            // 播放拜访时的飘动动画
            for (int i = 0; i < 15; i++)
            {
                // The loop takes about 3 s (15 × 0.2 s) before the extra 1 s pause.
                audioManager.PlaySound(ClipName.ClickBubble);
                PlayMoveUpTweener((Vector2)house1.transform.position);
                PlayMoveUpTweener((Vector2)house2.transform.position);
                yield return new WaitForSeconds(0.2f);
            }
            yield return new WaitForSeconds(1f);

            // 随机选出一个拜访事件
            JsonData visiteEventArr = configDataManager.VisiteEventData;

            // The int overload of UnityEngine's Random.Range excludes the upper bound, so any
            // event index can be picked.
            int rindex = Random.Range(0, visiteEventArr.Count);
            JsonData randomEventData = visiteEventArr[rindex];

            // 刷新信息面板
            Text eventTipText = visiteEventTip.transform.Find("Bg/EventText")
                .GetComponent<Text>();
            Image headImg1 = visiteEventTip.transform.Find("Bg/Heads/Head1")
                .GetComponent<Image>();
            Image headImg2 = visiteEventTip.transform.Find("Bg/Heads/Head2")
                .GetComponent<Image>();
            headImg1.sprite = configDataManager.GetDogSprite(house1.HouseIndex);
            headImg2.sprite = configDataManager.GetDogSprite(house2.HouseIndex);
            //受访者
            HouseInfo dog1Info = wealthManager.HouseInfoDictionary[house1.HouseIndex];
            //访问者
            HouseInfo dog2Info = wealthManager.HouseInfoDictionary[house2.HouseIndex];
            // 受访者的名字ID和描述ID
            HouseDogData dog1Config = configDataManager.HouseDogInfoDictionary[house1.HouseIndex];
            // 拜访者的名字ID和描述ID
            HouseDogData dog2Config = configDataManager.HouseDogInfoDictionary[house2.HouseIndex];
            // 拜访的名字ID
            string dog1Name = string.Format("<size=50>{0}</size>", dog1Config.DogName);
            string dog2Name = string.Format("<size=50>{0}</size>", dog2Config.DogName);
            // EventTip is a format string: {0} gets the first dog's name and {1} the second's,
            // each in a size-50 rich-text tag.
            eventTipText.text = string.Format(randomEventData["EventTip"].ToString(),
                dog1Name, dog2Name);

            // Value0 is the first dog's friendship change and Value1 the second's; 0 counts as a
            // gain and shows the happy icon.
            int friV0 = Constant.CastInt(randomEventData["Value0"]);
            int friV1 = Constant.CastInt(randomEventData["Value1"]);
            bool isdog1FriAdd = friV0 >= 0;
            bool isdog2FriAdd = friV1 >= 0;
            Transform friendTip1 = visiteEventTip.transform.Find("Bg/FriendValueTip/Friend1");
            Transform friendTip2 = visiteEventTip.transform.Find("Bg/FriendValueTip/Friend2");
            friendTip1.Find("happyImg").gameObject.SetActive(isdog1FriAdd);
            friendTip1.Find("sadImg").gameObject.SetActive(!isdog1FriAdd);
            friendTip1.Find("Tip").GetComponent<Text>().text = GetNumStr(friV0);
            friendTip2.Find("happyImg").gameObject.SetActive(isdog2FriAdd);
            friendTip2.Find("sadImg").gameObject.SetActive(!isdog2FriAdd);
            friendTip2.Find("Tip").GetComponent<Text>().text = GetNumStr(friV1);

            // 更新好友度
            dog1Info.ChangeFriendValue(house2.HouseIndex, friV0, true);
            // Each change is stored against the other dog's house index: Value0 on house1's info
            // toward house2, Value1 on house2's info toward house1.
            dog2Info.ChangeFriendValue(house1.HouseIndex, friV1, true);

            visiteEventTip.SetActive(true);

            // 取消淡出
            house1.FadeAllDogs(false);
            house2.FadeAllDogs(false);

            // 增加拜访好友的任务成就进度
            achievementManager.SetAchievementProgress(12, 1);
            // 增加拜访任务的总数
            achievementManager.SetEveryDayTaskProgress(13, 1);
            // 增加访问结果的音效
            audioManager.PlaySound(ClipName.VisiteResult);

            // Runs only after every visible update and progress call; the method yields, so a
            // caller has to drive it as a coroutine to reach here.
            finish();
        }

        public override void HideBox()
        {
            base.HideBox();

            // Also hides the event tip, which the coroutine shows again only at its end.
            visiteEventTip.SetActive(false);
        }

        private static string GetNumStr(int num)
        {
            // Non-negative values get an explicit plus sign: 5 gives "+5", 0 gives "+0", -3 gives
            // "-3".
            return num >= 0 ? "+" + num : string.Empty + num;
        }

        /// <summary>
        /// 讲狗要做的事情在UI 界面中显示一下
        /// </summary>
        /// <param name="housePos"></param>
        private void PlayMoveUpTweener(Vector2 housePos)
        {
            // 分数能量上升动画
            Vector2 worldP = RectTransformUtility
                              .WorldToScreenPoint(Camera.main, housePos);

            
            // Placed at the house's screen point with a random horizontal offset of up to 150 and
            // a random scale of 0.5 to 1.5.
            Transform friend = flowPool.Spawn("friend", transform);
            friend.position = worldP + Random.Range(-150f, 150f) * Vector2.right;
            friend.localScale = Random.Range(0.5f, 1.5f) * Vector3.one;

            Image img = friend.GetComponent<Image>();
            img.DOFade(0.5f, 1f);
            Sequence seq = DOTween.Sequence();
            seq.Append(friend.DOLocalMoveY(200, 1)
                           .SetRelative(true)
                           .SetEase(Ease.Linear));
            // Scale and colour are reset before despawning because the pool hands the same
            // instance out again.
            seq.AppendCallback(() =>
            {
                friend.localScale = Vector3.one;
                img.color = Color.white;
                flowPool.Despawn(friend);
            });
        }
    }
}
