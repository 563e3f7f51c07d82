/*
 * Shares images to WeChat and WeChat Moments through ShareSDK. OnInit routes the SDK's result
 * callback to OnShareResultHandler. ShareConstantTexture saves a bundled texture as a JPEG in
 * persistent storage and passes the path to ShareTexture. ShareTexture stores the finish callback
 * and opens the platform picker. On success the handler credits achievement 5 and daily task 8 and
 * runs the stored callback one frame later.
 */
using System.Collections;
using Assets.Scripts.Achievement;
using Assets.Scripts.UI;
using Assets.Scripts.UI.UIPanel;
using cn.sharesdk.unity3d;
using UniRx;
using UnityEngine;

namespace Assets.Scripts
{
    public class ShareManager:MonoBehaviour,IManagerInit
    {
        private ShareSDK shareSdk;
        private UiManager uiManager;
        private AchievementManager achievementManager;
        public void OnInit()
        {
            uiManager = FindObjectOfType<UiManager>();
            shareSdk = FindObjectOfType<ShareSDK>();
            achievementManager = FindObjectOfType<AchievementManager>();
            shareSdk.shareHandler = OnShareResultHandler;
        }

        /// <summary>
        /// Holds one pending callback; a second share started before a result arrives replaces it.
        /// </summary>
        private System.Action finishShareAction;
        public void ShareConstantTexture(string fileName, System.Action finish)
        {
            // Loads from Resources/ShareTexture and saves under the texture's own name.
            // EncodeToJPG needs the texture to be readable.
            var file = Resources.Load<Texture2D>("ShareTexture/"+fileName);
            var savepath = string.Format("{0}/{1}.jpg", Application.persistentDataPath, file.name);
            var data = file.EncodeToJPG();
            System.IO.File.WriteAllBytes(savepath, data);
            ShareTexture(savepath, finish);

        }

        public void ShareTexture(string savePath, System.Action finish)
        {
            finishShareAction = finish;
            ShareContent content = new ShareContent();
            content.SetShareType(ContentType.Image);
            content.SetImagePath(savePath);
            shareSdk.ShowPlatformList(
                new[]
                {
                    PlatformType.WeChat, PlatformType.WeChatMoments
                },
                content, 100, 100);

        }


        /// <summary>
        /// 分享图片结果回调
        /// </summary>
        private void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            var tipPanel = (TipPanel) uiManager.ShowBox(UiPanelType.TipPanel);
            if (state == ResponseState.Success)
            {
                tipPanel.SetTip("分享成功了！");
                // Deferred by one frame through UniRx and disposed with this component by AddTo.
                Observable.TimerFrame(1).Subscribe(_=> {
                    achievementManager.SetAchievementProgress(5, 1);
                    achievementManager.SetEveryDayTaskProgress(8, 1);
                    finishShareAction?.Invoke();
                }).AddTo(this);
            }
            else if (state == ResponseState.Fail)
            {
                // Fail and Cancel only show a tip; the finish callback is not run.
                tipPanel.SetTip("分享失敗了！");
            }
            else if (state == ResponseState.Cancel)
            {
                tipPanel.SetTip("取消了分享！");
            }
        }
    }
}
