/*
 * Static helpers that send click design events and level progression events to GameAnalytics, with
 * the click event ids kept as public static strings.
 */
using GameAnalyticsSDK;

public class StatisticManager
{
    //IAA统计
    public static string _DailyChallengeBtn = "Click:DailyChallengeBtn:On";
    public static string _AdMainBtn = "Click:AdMainBtn:On";
    public static string _DCAdBattleBtn = "Click:DCAdBattleBtn:On";
    public static string _RateMainBtn = "Click:RateMainBt:On";

    //水管统计
    public static string _FixAdBattleBtn = "Click:FixAdBattleBtn:On"; //进入战斗前按钮
    public static string _FixSelectAdBtn = "Click:FixSelectAdBtn:On"; //难度选择按钮
    public static string _FixReturnBtn = "Click:FixReturnBtn:On"; //胜利界面的返回按钮
    public static string _FixRefreshBtn = "Click:FixRefreshBtn:On"; //刷新按钮
    public static string _FilterRateCloseBtn = "Click:FilterRateCloseBtn:On"; //水管难度选择界面关闭按钮
    /// <summary>
    /// 功能事件统计
    /// </summary>
    /// <param name="pEventId"></param>
    /// <param name="pEventValue"></param>
    public static  void SetClickStatistic(string pEventId, float pEventValue = 1)
    {
        // pEventValue defaults to 1, so a call without it records a single click.
        GameAnalytics.NewDesignEvent(pEventId, pEventValue);
    }


    /// <summary>
    /// 用户属性统计
    /// 1级别进度关卡,1层级进度关卡，胜利失败，胜利时花费的时间
    /// </summary>
    /// <param name="pStatus"></param>
    /// <param name="pProgression1"></param>
    /// <param name="pProgression2"></param>
    /// <param name="pProgression3"></param>
    /// <param name="pScore"></param>
    public static void SetPlayerAttriStatistic(GAProgressionStatus pStatus, string pProgression1, string pProgression2, string pProgression3, float pScore)
    {
        // Without a first progression level, nothing is sent.
        if(pProgression1 == null)
        {
            return;
        }
        // The overload is chosen by which later levels are given: neither, only the second, or the
        // third. A third level with a null second still goes to the three-level call.
        if (pProgression2 == null && pProgression3 == null)
        {
            // The int cast truncates pScore toward zero, so 12.9 is sent as 12.
            GameAnalytics.NewProgressionEvent(pStatus, pProgression1, (int)pScore);
        }
        else
        {
            if(pProgression3 == null)
            {
                GameAnalytics.NewProgressionEvent(pStatus, pProgression1, pProgression2, (int)pScore);
            }
            else
            {
                GameAnalytics.NewProgressionEvent(pStatus, pProgression1, pProgression2, pProgression3, (int)pScore);
            }
        }
    }
}
