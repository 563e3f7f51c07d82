// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt: an ad is
// ready unless UNITY_ADS_RESULT is NotReady; Show logs the placement and a frame later answers with
// UNITY_ADS_RESULT (Finished, Skipped or Failed; default Finished).
using System;
using UniRx;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady() => Environment.GetEnvironmentVariable("UNITY_ADS_RESULT") != "NotReady";

        public static void Show(string placementId) => Show(placementId, null);

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_ADS_RESULT"), out ShowResult r) ? r : ShowResult.Finished;
            Player.Log($"[ad] {placementId ?? "default"}: {result}");
            Observable.TimerFrame(1).Subscribe(_ => showOptions?.resultCallback?.Invoke(result));
        }
    }
}
