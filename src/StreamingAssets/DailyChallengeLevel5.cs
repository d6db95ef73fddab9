using System.Collections.Generic;

public partial class DailyChallengeLevel
{
    /// <summary>
    /// Tier 5 of the daily challenge: boards whose shortest route has 22 or more pipes, one a login
    /// day. AutoRunManager.RecordGenData writes each new board in front of the marker below.
    /// </summary>
    public static List<string[][]> level5 = new List<string[][]>()
    {//哦
    };
}
