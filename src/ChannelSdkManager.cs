/*
 * On Android, initializes a distribution-channel SDK through JNI, chosen by inspector flags, and
 * routes quitting through that SDK's exit dialog. Only some branches keep the SDK object in
 * channelSdkObj, which ChannelSdkQuit calls. On other platforms OnInit does nothing.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class ChannelSdkManager : MonoBehaviour, IManagerInit
    {
        private AndroidJavaObject currentActivity;
        private AndroidJavaObject channelSdkObj;

        public bool isChannel4399 = false;
        public bool isChannelOppo = false;
        public bool isChannelVivo = false;
        public bool isChannelMz = false;
        //标识go退出决定的退出
        bool isCanQuit = false;
        public void OnInit()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                // The current activity is read from UnityPlayer's static field and passed to the
                // SDK.
                currentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                // Flags are checked in a fixed order, and only the first true one is used.
                if (isChannel4399)
                {
                    AndroidJavaObject sdkObj = new AndroidJavaObject("com.dorvodor.channel4399.Sdk4399");
                    //传入父对象，传入AppID和游戏名称
                    sdkObj.Call("initSdk", currentActivity, "YOUR_4399_APP_ID", "狗狗太可爱了");
                }
                else if (isChannelOppo)
                {
                    channelSdkObj = new AndroidJavaObject("com.dorvodor.channelsdkoppo.SdkOppo", currentActivity, "YOUR_OPPO_APP_SECRET");
                }
                else if (isChannelVivo)
                {
                    channelSdkObj = new AndroidJavaObject("com.dorvodor.channelsdkvivo.SdkVivo");
                    channelSdkObj.Call("initSdk", currentActivity, "YOUR_VIVO_APP_ID");
                }
                else if (isChannelMz)
                {
                    AndroidJavaClass cmAppClass = new AndroidJavaClass("com.dorvodor.channelmz.ChannelMzApplication");
                    cmAppClass.CallStatic("initSdk", currentActivity);
                }
            }
        }
        public void ChannelSdkQuit()
        {
            UnityEngine.Application.Quit();
            //直接请求channel的退出界面
            if (!isCanQuit)
            {
                //中断unity退出
                UnityEngine.Application.CancelQuit();
                AndroidJavaRunnable action = () =>
                {
                    //用户选择退出
                    isCanQuit = true;
                    Application.Quit();
                };

                channelSdkObj.Call("onQuit", action);
            }
        }
    }
}
