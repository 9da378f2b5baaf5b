// Stand-in for the GameAnalytics SDK: the files only import its namespace, so it holds one empty class.
namespace GameAnalyticsSDK
{
    public class GameAnalytics { }
}
