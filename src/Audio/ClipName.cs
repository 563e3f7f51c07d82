/*
 * Enumerates seventeen audio clip identifiers numbered 0 to 16 in declared order, so inserting one
 * shifts every later number.
 */
namespace Assets.Scripts.Audio
{
    public enum ClipName
    {
         GameMusic,
        ClickHouse,
        ClickBubble,
        ClickLake,
        Collect,
        ScreenTap,
        FeedDogTap,
        Peng,
        NewDogBox,
        NewsSnow,
        ButtonClick,
        LevelUp,
        Screenshot,
        SexSuccess,
        SexFail,
        VisiteResult,
        Sexing,
    }

}
