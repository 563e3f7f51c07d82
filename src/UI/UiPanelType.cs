namespace Assets.Scripts.UI
{
    using UI.UIPanel;
    using UnityEngine;

    /// <summary>
    /// 界面类
    /// </summary>
    public enum UiPanelType
    {
        /// <summary>
        /// 主界面相关
        /// </summary>
        MainPanel,
        /// <summary>
        /// 左上角显示金钱
        /// </summary>
        TopMoneyPanel,
        /// <summary>
        /// tip的panel
        /// </summary>
        TipPanel,
        /// <summary>
        /// askTip，让玩家选择是否
        /// </summary>
        AskTipPanel,
        /// <summary>
        /// 显示房屋点击时的菜单
        /// </summary>
        HouseClickPanel,
        /// <summary>
        /// 房屋操作
        /// </summary>
        HouseOperationPanel,
        /// <summary>
        /// 等级提升提示
        /// </summary>
        LevelUpPanel,
        /// <summary>
        /// 显示玩家信息
        /// </summary>
        PlayerInfoPanel,
        /// <summary>
        /// 设置玩家信息
        /// </summary>
        SetPlayerName,
        /// <summary>
        /// 商店
        /// </summary>
        ShopPanel,
        /// <summary>
        /// 图鉴
        /// </summary>
        AtlasPanel,
        /// <summary>
        /// 狗等级提升
        /// </summary>
        DogLevelUpPanel,
        /// <summary>
        /// 房子等级提升
        /// </summary>
        HouseLevelUpPanel,
        /// <summary>
        /// 成就系统
        /// </summary>
        AchievePanel,
        /// <summary>
        /// 成就系统简介
        /// </summary>
        AchieveIntroduce,
        /// <summary>
        /// 成就抽狗界面
        /// </summary>
        AchieveNewDogPanel,
        /// <summary>
        /// 解成就抽狗概率规则
        /// </summary>
        AchieveScoreIntroduce,
        /// <summary>
        /// 对话界面（1,2,3,4,5）
        /// </summary>
        DialogPanel,
        /// <summary>
        /// 狗狗2 主人离开游戏
        /// </summary>
        DogGame2LeaveTime,
        /// <summary>
        /// 狗狗3 测测你的狗狗
        /// </summary>
        DogGame3Panel,
        /// <summary>
        /// 狗狗4 邮箱福利
        /// </summary>
        DogGame4Panel,
        /// <summary>
        /// 拾取奖励时显示的界面
        /// </summary>
        PickAwardPanel,
        /// <summary>
        /// 显示最近一次发送的留言
        /// </summary>
        NewCommentPanel,
        /// <summary>
        /// 点击每日新闻出现的panel
        /// </summary>
        EveryDayNewsPanel,
        /// <summary>
        /// 新手到访
        /// </summary>
        NewPlayerDayAward,
        /// <summary>
        /// 连续访问奖励
        /// </summary>
        ContinuousDayAward,
        /// <summary>
        /// 设置界面
        /// </summary>
        SettingPanel,
        /// <summary>
        /// 每日活动（任务）
        /// </summary>
        EveryDayTaskPanel,
        /// <summary>
        /// 成就
        /// </summary>
        AchievementPanel,
        /// <summary>
        /// 截图界面
        /// </summary>
        ScreenshotPanel,
        /// <summary>
        /// 今日新闻回放
        /// </summary>
        NewsReplayPanel,
        /// <summary>
        /// 关于我们
        /// </summary>
        AboutUsPanel,
        /// <summary>
        /// 联系我们
        /// </summary>
        ContactUsPanel,
        /// <summary>
        /// 集齐狗狗组领取奖励界面
        /// </summary>
        DogGroupAwardPanel,
        /// <summary>
        /// 集齐狗狗组成就领取奖励界面
        /// </summary>
        CommentAwardPanel,
        /// <summary>
        /// 分享奖励
        /// </summary>
        ShareAwardPanel,
        /// <summary>
        /// 离线奖励
        /// </summary>
        OfflineAwardPanel,
        /// <summary>
        /// 狗狗互访界面
        /// </summary>
        VisitePanel,
        /// <summary>
        /// 亲热界面
        /// </summary>
        SexPanel,
        /// <summary>
        /// 娃娃农场
        /// </summary>
        BabyFarmPanel,
        /// <summary>
        /// 娃娃信息
        /// </summary>
        DogBabyInfoPanel,
        /// <summary>
        /// 设置娃娃名称
        /// </summary>
        SetDogBabyName,
        /// <summary>
        /// 设置娃娃农场黑板
        /// </summary>
        SetBabyfarmBalckboard,
        /// <summary>
        /// 兑换奖励
        /// </summary>
        ExchangeAwardPanel,
    }
}
