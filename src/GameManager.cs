/*
 * Drives game startup, the Android back-button quit flow, and saving and notifications on pause
 * and quit. Awake caches the scene managers and calls OnInit on every IManagerInit component on
 * this object. Start loads saved data before calling OnStart on each IManagerStart, so start hooks
 * see the loaded data. Update polls Escape each frame through a two-press confirmation. Pausing or
 * quitting saves data and schedules local notifications.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Audio;
using Assets.Scripts.Memory;
using Assets.Scripts.UI;
using UnityEngine;

/// <summary>
/// 游戏流程管理者，MonoBehavior单例，主要是为了做成普通组件能看得到属性，并负责退出安卓事件
/// </summary>
public class GameManager : MonoBehaviour
{
    #region init

    private UiManager uiManager;
    private AudioManager audioManager;
    private MemoryManager memoryManager;
    private UnityAdsHelper unityAdsHelper;
    private ChannelSdkManager channelSdkManager;
    private bool isStartted;

    private IManagerInit[] managerInits;
    private IManagerStart[] managerStarts;

    private void Awake()
    {
        IosNotification.CleanNotification();
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;
        Input.backButtonLeavesApp = false;
        uiManager = FindObjectOfType<UiManager>();
        audioManager = FindObjectOfType<AudioManager>();
        memoryManager = FindObjectOfType<MemoryManager>();
        unityAdsHelper = FindObjectOfType<UnityAdsHelper>();
        channelSdkManager = FindObjectOfType<ChannelSdkManager>();
        // Only components on this same GameObject are collected, not managers found elsewhere in
        // the scene.
        managerInits = GetComponents<IManagerInit>();
        managerStarts = GetComponents<IManagerStart>();
        foreach (IManagerInit init in managerInits)
        {
            init.OnInit();
        }
    }

    private void Start()
    {
        memoryManager.LoadGameData();
        foreach (IManagerStart start in managerStarts)
        {
            start.OnStart();
        }

        audioManager.PlayMusic(ClipName.GameMusic);
        // Marks startup as complete; OnApplicationPause checks this so no interstitial is shown on
        // a resume that happens before Start has run.
        isStartted = true;
    }

    #endregion init

    #region update

    private bool isAskQuit;

    [Tooltip("是否有渠道sdk的退出方法")]
    public bool isChannelSdkQuit;

    private void Update()
    {
        CheckQuit();
    }

    /// <summary>
    /// 处理游戏退出逻辑，返回按钮触发
    /// </summary>
    private void CheckQuit()
    {
        // Exits early unless Escape was pressed or a quit prompt is already open; while the prompt
        // is open, a second Escape quits directly.
        if (!Input.GetKeyDown(KeyCode.Escape) && !isAskQuit)
        {
            return;
        }

        if (isAskQuit)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
                isAskQuit = false;
            }
        }
        else if (isChannelSdkQuit)
        {
            channelSdkManager.ChannelSdkQuit();
        }
        else
        {
            Assets.Scripts.UI.UIPanel.AskTipPanel panel = (Assets.Scripts.UI.UIPanel.AskTipPanel)uiManager.ShowBox(UiPanelType.AskTipPanel);
            Action action = Application.Quit;
            // Cancelling the prompt clears the flag, so the next Escape opens the prompt again
            // instead of quitting.
            Action cancelaction = () => isAskQuit = false;
            panel.SetSureTip("确定要退出游戏了吗？\n再按一次退出鍵或点击确定按鈕退出！", action, cancelaction);
            isAskQuit = true;
        }
    }

    #endregion update

    #region save and push notification

    private void OnApplicationQuit()
    {
        memoryManager.SaveGameData();
        PushNotification();
    }

    private void OnApplicationPause(bool ispause)
    {
        DateTime curTime = DateTime.Now;
        if (ispause)
        {
            memoryManager.SaveGameData();
            // Stores the pause moment as DateTime ticks in string form.
            PlayerPrefs.SetString("PauseTime", curTime.Ticks.ToString());
            PushNotification();
        }
        else
        {
            IosNotification.CleanNotification();
            if (!isStartted)
            {
                return;
            }
            unityAdsHelper.ShowInterstitial();
        }
    }

    private static void PushNotification()
    {
        DateTime curTime = DateTime.Now;
        // The daily notification is fixed at 19:33:33 on the current day.
        DateTime startTime = new DateTime(curTime.Year, curTime.Month, curTime.Day, 19, 33, 33);
        IosNotification.NotificationMessage("汪！汪！汪！", startTime, true);
        DateTime bigMsgtime = curTime.AddHours(3);
        // The second message is scheduled three hours ahead but skipped if that time falls at
        // 22:00 or later or before 09:00; for example, pausing at 20:10 gives 23:10, so nothing is
        // sent.
        if (bigMsgtime.Hour >= 22 || bigMsgtime.Hour < 9)
        {
            return;
        }
        IosNotification.NotificationMessage("主人！骨头好多，都要溢出来啦，汪！", bigMsgtime, false);
    }

    #endregion save and push notification
}
