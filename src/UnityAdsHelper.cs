using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.Scripts
{
    /// <summary>
    /// Shows Unity Ads videos for rewards and between sessions, and counts down the waits the shop
    /// sets after each reward ad.
    /// </summary>
    public class UnityAdsHelper : MonoBehaviour
    {
        public float AwardCanAdWaitTime { get; set; }
        public float AwardBoneAdWaitTime { get; set; }
        public float AwardHeartAdWaitTime { get; set; }

        public bool IsReady()
        {
            return Advertisement.IsReady();
        }

        /// <summary>
        /// finished runs only when the video was watched to the end; a skipped or failed video runs
        /// skippedOrFailed.
        /// </summary>
        public void ShowAd(string placement, Action finished, Action skippedOrFailed)
        {
            var options = new ShowOptions
            {
                resultCallback = result =>
                {
                    if (result == ShowResult.Finished)
                    {
                        finished?.Invoke();
                    }
                    else
                    {
                        skippedOrFailed?.Invoke();
                    }
                }
            };
            Advertisement.Show(placement, options);
        }

        public void ShowInterstitial()
        {
            Advertisement.Show("video");
        }

        private void Update()
        {
            AwardCanAdWaitTime = CountDown(AwardCanAdWaitTime);
            AwardBoneAdWaitTime = CountDown(AwardBoneAdWaitTime);
            AwardHeartAdWaitTime = CountDown(AwardHeartAdWaitTime);
        }

        private static float CountDown(float seconds)
        {
            return seconds > Time.deltaTime ? seconds - Time.deltaTime : 0;
        }
    }
}
