using System.Collections.Generic;
using UnityEngine;
using WaterPump;

/// <summary>
/// Board data shared by the game panel, its tools and the generator: the game board and the
/// generator's board, 8 rows of 6 cells each (null where there is no pump), and the target route.
/// </summary>
public class WPProxy : Singleton<WPProxy>
{
    public bool m_isSheet4X6;

    private Pump[][] m_PumpData = NewPumpData();
    private Pump[][] m_AutoPumpData = NewPumpData();
    private List<Pump> m_TargetPumpData = new List<Pump>();

    private static Pump[][] NewPumpData()
    {
        Pump[][] pumps = new Pump[8][];
        for (int i = 0; i < pumps.Length; i++)
        {
            pumps[i] = new Pump[6];
        }
        return pumps;
    }

    /// <summary>
    /// Null outside the board as well as on an empty cell.
    /// </summary>
    private static Pump CheckIfExist(Pump[][] pumps, int row, int column)
    {
        if (row < 0 || row >= pumps.Length || column < 0 || column >= pumps[row].Length)
        {
            return null;
        }
        return pumps[row][column];
    }

    public Pump[][] GetPumpData()
    {
        return m_PumpData;
    }

    public void SetPumpData(Pump[][] pPumpData)
    {
        m_PumpData = pPumpData;
    }

    public void ClearPumpData()
    {
        m_PumpData = NewPumpData();
    }

    public void AddPumpData(Pump pPump, int row, int column)
    {
        m_PumpData[row][column] = pPump;
    }

    public Pump CheckIfPumpDataExist(int row, int column)
    {
        return CheckIfExist(m_PumpData, row, column);
    }

    public Pump[][] GetAutoPumpData()
    {
        return m_AutoPumpData;
    }

    public void SetAutoPumpData(Pump[][] pPumpData)
    {
        m_AutoPumpData = pPumpData;
    }

    public void ClearAutoPumpData()
    {
        m_AutoPumpData = NewPumpData();
    }

    public void AddAutoPumpData(Pump pPump, int row, int column)
    {
        m_AutoPumpData[row][column] = pPump;
    }

    public Pump CheckIfAutoPumpDataExist(int row, int column)
    {
        return CheckIfExist(m_AutoPumpData, row, column);
    }

    /// <summary>
    /// Keeps the list itself, not a copy: the route is read back in the order it was set.
    /// </summary>
    public void SetTargetWinPumpData(List<Pump> pTargetPumpData)
    {
        m_TargetPumpData = pTargetPumpData;
    }

    public List<Pump> GetTargetPumpData()
    {
        return m_TargetPumpData;
    }

    /// <summary>
    /// The animators of the target route's pipes, in route order.
    /// </summary>
    public List<Animator> GetAnimData()
    {
        List<Animator> anims = new List<Animator>();
        for (int i = 0; i < m_TargetPumpData.Count; i++)
        {
            for (int j = 0; j < m_TargetPumpData[i].m_AnimList.Count; j++)
            {
                anims.Add(m_TargetPumpData[i].m_AnimList[j].m_Anim);
            }
        }
        return anims;
    }
}
