using Assets.Scripts.ConfigData;
using LitJson;

namespace Assets.Scripts.UI.UIPanel
{
    /// <summary>
    /// 新手到访奖励界面: the first seven days' awards, shown and claimed as the continuous-day
    /// award is.
    /// </summary>
    public class NewPlayerDayAward : ContinuousDayAward
    {
        protected override JsonData AwardData
        {
            get { return FindObjectOfType<ConfigDataManager>().NewPlayerDayAwardData; }
        }
    }
}
