using System.Collections.Generic;

public partial class DailyChallengeLevel
{
    /// <summary>
    /// Tier 1 of the daily challenge: boards whose shortest route has 10 to 12 pipes, one a login
    /// day. AutoRunManager.RecordGenData writes each new board in front of the marker below.
    /// </summary>
    public static List<string[][]> level1 = new List<string[][]>()
    {//哦
    };
}
