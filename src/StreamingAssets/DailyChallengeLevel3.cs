using System.Collections.Generic;

public partial class DailyChallengeLevel
{
    /// <summary>
    /// Tier 3 of the daily challenge: boards whose shortest route has 16 to 18 pipes, one a login
    /// day. AutoRunManager.RecordGenData writes each new board in front of the marker below.
    /// </summary>
    public static List<string[][]> level3 = new List<string[][]>()
    {//哦
    };
}
