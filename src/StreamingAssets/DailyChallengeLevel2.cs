using System.Collections.Generic;

public partial class DailyChallengeLevel
{
    /// <summary>
    /// Tier 2 of the daily challenge: boards whose shortest route has 13 to 15 pipes, one a login
    /// day. AutoRunManager.RecordGenData writes each new board in front of the marker below.
    /// </summary>
    public static List<string[][]> level2 = new List<string[][]>()
    {//哦
    };
}
