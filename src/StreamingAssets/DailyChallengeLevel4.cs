using System.Collections.Generic;

public partial class DailyChallengeLevel
{
    /// <summary>
    /// Tier 4 of the daily challenge: boards whose shortest route has 19 to 21 pipes, one a login
    /// day. AutoRunManager.RecordGenData writes each new board in front of the marker below.
    /// </summary>
    public static List<string[][]> level4 = new List<string[][]>()
    {//哦
    };
}
