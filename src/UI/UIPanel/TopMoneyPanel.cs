/*
 * Keeps the top bar of heart level progress, bones and cans in step with WealthManager and slides
 * it in and out. RegistEvent subscribes to heart, level, bone and can changes; each handler
 * updates its widget and calls ShowBox, which slides the bar in and restarts a 5-second hideTime.
 * Update counts hideTime down and slides the bar back at 0. A background tap adds one heart with a
 * floating heart effect and task and achievement progress.
 */
using Assets.Scripts.Achievement;
using Assets.Scripts.Audio;
using Assets.Scripts.GameMap;
using Assets.Scripts.Wealth;
using DG.Tweening;
using PathologicalGames;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{

    public class TopMoneyPanel : UiPanelBase
    {
        [Tooltip("等级红心进度条")]
        // 等级红心进度条
        public Slider heartSlider;
        [Tooltip("骨头数量显示")]
        // 骨头数量显示
        public Text boneText;
        [Tooltip("罐头数量显示")]
        // 罐头数量显示
        public Text canText;
        // 红心进度条高光动画
        Sequence heartShine;
        // 面板显示隐藏动画
        Tweener topShow;
        // 自动淡出倒计时
        private float hideTime;
        // 面板是否显示
        private bool isShow;
        // 房子管理器
        private HouseManager houseManager;
        // 金钱管理
        private WealthManager wealthManager;
        // 背景交互
        private GamemapBackground gamemapBackground;
        // 成就管
        private AchievementManager achievementManager;
        // 流动道具对象池，爱心图标
        private SpawnPool flowItmePool;

        public override void OnInit()
        {
            houseManager = FindObjectOfType<HouseManager>();
            wealthManager = FindObjectOfType<WealthManager>();
            gamemapBackground = FindObjectOfType<GamemapBackground>();
            achievementManager = FindObjectOfType<AchievementManager>();
            flowItmePool = PathologicalGames.PoolManager.Pools["FlowItemPool"];

            RegistEvent();
        }

        /// <summary>
        /// 注册事件监听
        /// </summary>
        private void RegistEvent()
        {
            // 监听红心数显变化和进度条变化
            wealthManager.Heart.Subscribe(heart =>
            {
                // Progress uses LevelUpHeart as read when the heart value changes; a change to
                // LevelUpHeart alone does not redraw the bar.
                OnHeartChange(heart, wealthManager.LevelUpHeart.Value);
            });

            // 监听等级变化
            wealthManager.Level.Subscribe(OnLevelChange);
            // 监听骨头数量变化
            wealthManager.Bone.Subscribe(OnBoneChange);
            // 监听罐头数量变化
            wealthManager.Can.Subscribe(OnCanChange);
        }


        /// <summary>
        /// 获取要显示出的流动物体和目标位置
        /// </summary>
        /// <param name="showName">目标位置</param>
        /// <returns></returns>
        public Transform GetShowTrs(string showName)
        {
            // Any name other than "heart", "can" or "bone" logs an error and returns null.
            switch (showName)
            {
                case "heart":
                    return heartSlider.transform;
                case "can":
                    return canText.transform;
                case "bone":
                    return boneText.transform;
            }
            Debug.LogError("不存在的Transform");
            return null;
        }

        // 弹出面板
        public override void ShowBox()
        {
            transform.SetAsLastSibling();
            // The slide tween is built once with auto-kill off so it can play forward here and
            // backwards in HideBox; it moves anchored Y to 0 over 0.5 s, and backwards restores
            // the starting Y.
            if (topShow == null)
            {
                topShow = GetComponent<RectTransform>()
                    .DOAnchorPosY(0, 0.5f)
                    .SetAutoKill(false);
            }

            topShow.PlayForward();
            // Each show, including every value change, restarts the 5-second countdown used by
            // Update.
            hideTime = 5;
            isShow = true;
        }

        // 隐藏面板
        public override void HideBox()
        {
            // Only slides the bar back; the GameObject stays active, so Update keeps running and
            // can show it again.
            topShow.PlayBackwards();
            isShow = false;
        }

        // 红心变化
        void OnHeartChange(int heart, int levelUpHeart)
        {
            // 更新进度条
            heartSlider.value = (float)heart / levelUpHeart;
            // 设置红心进度显示
            Text heartSliderSliderText = heartSlider.transform.Find("SliderFormatText")
                .GetComponent<Text>();
            // E.g. 30 of 120 hearts gives slider value 0.25 and text "30/120".
            heartSliderSliderText.text = string.Format("{0}/{1}", heart, levelUpHeart);

            // 刷新显示
            ShowBox();
        }

        // 等级变化
        void OnLevelChange(int level)
        {
            // 设置等级数显
            Text LvText = heartSlider.transform.Find("Lv/Text")
                                .GetComponent<Text>();
            LvText.text = level.ToString();

            // 刷新显示
            ShowBox();
        }

        // 骨头变化
        void OnBoneChange(int bone)
        {
            // 设置骨头显示 分数滚动效果
            int currentBone = Convert.ToInt32(boneText.text);
            // Counts from the displayed number to the new value over 0.5 s; the text must already
            // hold an integer for Convert.ToInt32, and the getter always returns that start value.
            DOTween.To(delegate { return currentBone; }, x => boneText.text = x.ToString(), bone, 0.5f);
            // 刷新显示
            ShowBox();
        }

        // 罐头变化
        void OnCanChange(int can)
        {
            // 设置罐头显示   分数滚动效果
            int currentCan = Convert.ToInt32(canText.text);
            DOTween.To(delegate { return currentCan; }, x => canText.text = x.ToString(), can, 0.5f);
            // 刷新显示
            ShowBox();
        }

        void Update()
        {
            // 背景被点击
            if (gamemapBackground.IsBackgroundClick)
            {
                ClickScreenAddHeart();
                // 当狗被点击（狗5轻声游戏阶段） 狗正在建房子 有访问事件进行中 面板自动循环不隐藏
                if (houseManager.IsDogGame4 || houseManager.IsBuilding || houseManager.Visiting > 0)
                {
                    // During the dog game, building or a visit, 0 hides the bar in this same
                    // frame, overriding the 5 seconds the heart change's ShowBox may have just
                    // set.
                    hideTime = 0;
                }
                else
                {
                    hideTime = 5;
                    if (!isShow)
                        ShowBox();
                }

            }

            // 倒计时结束 隐藏面板
            if (hideTime <= 0)
            {
                if (isShow)
                {
                    HideBox();
                }
                // HideBox runs only while isShow is true, so the reverse slide is not replayed
                // every frame.
                return;
            }

            hideTime -= Time.deltaTime;
        }

        private void ClickScreenAddHeart()
        {
            // 红心进度条闪烁
            if (heartShine == null)
            {
                Image img = heartSlider.transform.Find("HeartImg")
                    .GetComponent<Image>();
                // Built once (fade in 0.2 s, fade out 0.2 s) with auto-kill off so Restart replays
                // it on each tap.
                heartShine = DOTween.Sequence();
                heartShine.Append(img.DOFade(1, 0.2f));
                heartShine.Append(img.DOFade(0, 0.2f));
                heartShine.SetAutoKill(false).SetEase(Ease.Linear);
            }
            heartShine.Restart();

            // 飘出红心图片上升
            Transform heart = flowItmePool.Spawn("heart", transform);
            heart.position = gamemapBackground.ClickScreenPos;

            Image heartImg = heart.GetComponent<Image>();
            // A pooled heart returns at the alpha its last fade left, so it is reset to opaque
            // before fading to half; it then rises 100 units over 0.5 s and is despawned.
            heartImg.color = Color.white;
            heartImg.DOFade(0.5f, 0.5f);
            Tweener moveY = heart.DOMoveY(100, 0.5f)
                           .SetRelative(true)
                           .OnComplete(() =>
                           {
                               flowItmePool.Despawn(heart);
                           });

            // 增加经验
            wealthManager.AddHeart(1);
            // 设置点击屏幕五次任务进度
            achievementManager.SetEveryDayTaskProgress(9, 1);

            // 设置点击屏幕一万次的成就进度
            achievementManager.SetAchievementProgress(1, 1);
        }

        // 点击购买骨头的快捷按钮
        public void OnBuyBoneClick()
        {
            ShopPanel shopPanel = (ShopPanel)PushPanel(UiPanelType.ShopPanel);
            // Section 1 is the bottom of the shop scroll; the can shortcut uses section 2, the
            // middle.
            shopPanel.SetShowArea(1);
        }

        // 点击购买罐头的快捷按钮
        public void OnBuyCanClick()
        {
            ShopPanel shopPanel = (ShopPanel)PushPanel(UiPanelType.ShopPanel);
            shopPanel.SetShowArea(2);
        }
    }
}
