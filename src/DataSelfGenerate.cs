using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boards of the daily challenge: random boards for the generator, and the five tiers' boards
/// for the login days.
/// </summary>
public class DataSelfGenerate : Singleton<DataSelfGenerate>
{
    /// <summary>
    /// The board GenNewLevel made last: 8 rows of 6 cells, each "prefab,1,rotation,0" or "-1".
    /// </summary>
    public static string[][] result;

    private System.Random m_random = new System.Random();

    /// <summary>
    /// One faucet, one outlet and SelfGenUIManager.m_howManyEmpty empty cells at random places;
    /// every other cell a random pipe at a random rotation.
    /// </summary>
    public void GenNewLevel()
    {
        int[] cells = new int[8 * 6];
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i] = i;
        }
        for (int i = cells.Length - 1; i > 0; i--)
        {
            int k = m_random.Next(i + 1);
            int temp = cells[i];
            cells[i] = cells[k];
            cells[k] = temp;
        }
        result = new string[8][];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = new string[6];
        }
        for (int i = 0; i < cells.Length; i++)
        {
            string cell;
            if (i < 2)
            {
                // Prefab 5 is the faucet and 6 the outlet; both face any of four ways.
                cell = (5 + i) + ",1," + m_random.Next(1, 5) + ",0";
            }
            else if (i < 2 + SelfGenUIManager.m_howManyEmpty)
            {
                cell = "-1";
            }
            else
            {
                // Prefabs 1 to 4 are the pipes; only the single curve (3) has four rotations.
                int prefab = m_random.Next(1, 5);
                cell = prefab + ",1," + m_random.Next(1, prefab == 3 ? 5 : 3) + ",0";
            }
            result[cells[i] / 6][cells[i] % 6] = cell;
        }
    }

    /// <summary>
    /// Fills DailyChallengeLevel.levels so that [tier - 1][day - 1] is that tier's board for each
    /// login day so far; the tier's boards repeat once they are used up.
    /// </summary>
    public void GetDailyResultsData()
    {
        List<string[][]>[] tiers = { DailyChallengeLevel.level1, DailyChallengeLevel.level2, DailyChallengeLevel.level3, DailyChallengeLevel.level4, DailyChallengeLevel.level5 };
        int days = Singleton<MyGameManager>.Instance._loginDays;
        DailyChallengeLevel.levels.Clear();
        for (int i = 0; i < tiers.Length; i++)
        {
            List<string[][]> pDays = new List<string[][]>();
            for (int d = 0; d < days; d++)
            {
                pDays.Add(tiers[i][d % tiers[i].Count]);
            }
            DailyChallengeLevel.levels.Add(pDays);
        }
    }
}
