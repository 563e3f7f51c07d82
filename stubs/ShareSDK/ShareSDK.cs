// Stand-in for ShareSDK (cn.sharesdk.unity3d), a social sharing platform that is not rebuilt:
// ShowPlatformList logs the request and a frame later answers with SHARESDK_RESPONSE
// (Success, Fail or Cancel; default Success).
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { WeChat = 22, WeChatMoments = 23 }

    public enum ResponseState { Success, Fail, Cancel }

    public static class ContentType
    {
        public const int Image = 2;
    }

    public class ShareContent
    {
        internal string imagePath;

        public void SetShareType(int type) { }
        public void SetImagePath(string path) => imagePath = path;
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;

        public void ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            var state = Enum.TryParse(Environment.GetEnvironmentVariable("SHARESDK_RESPONSE"), out ResponseState s) ? s : ResponseState.Success;
            Player.Log($"[share] {content.imagePath} to {string.Join(", ", platforms)}: {state}");
            Observable.TimerFrame(1).Subscribe(_ => shareHandler?.Invoke(0, state, platforms[0], new Hashtable()));
        }
    }
}
