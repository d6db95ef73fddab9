/*
 * Loads a pipe-rotation puzzle into a grid panel, finds the shortest target route from the start
 * pump to the end pump, and checks whether the current rotations complete it. Either load method
 * parses a sheet into pumps registered in the WPProxy grid and starts IsGameWin a second later.
 * That coroutine's search tags every pump with the path ids and step numbers of each route it
 * finds; GetEndPumpShortPath and FindPathPipes then pick the shortest, order it and set target
 * rotations and the click standard. CheckIfPlayerWin follows only current rotations and, at the
 * end pump, saves progress and starts the flow animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WaterPump;

/// <summary>
/// Init must run before any load, because FindView sets m_PumpPanel and m_Mask, which the load
/// methods and the win flow use.
/// </summary>
public class WaterPumpGamePanelManager : Singleton<WaterPumpGamePanelManager>, IManagerHandler
{
    /// <summary>
    /// Pump prefabs picked by the first field of a sheet cell, which is 1-based: a value of 3
    /// instantiates m_PumpPrefabs[2], and -1 leaves the cell without a pump.
    /// </summary>
    public GameObject[] m_PumpPrefabs;

    /// <summary>
    /// 1-based fixed level number, set only after LoadLevel's range check passes; it builds the
    /// timer names and the FixedLevel and ReadyLevel PlayerPrefs keys written on a win.
    /// </summary>
    public int m_CurrLevel;
    /// <summary>
    /// 1-based daily level and day of the current generated level; both go into the pass-time timer
    /// name, which must be the same in SelfGenLoadLevel and in the win block of CheckNextPump.
    /// </summary>
    public int m_CurrAutoGenLevel;
    public int m_CurrAutoGenDay;

    /// <summary>
    /// Reset to 0 by each load and set to the stopped OneTimeBattleTimer value when the player's
    /// check reaches the end pump.
    /// </summary>
    public float _oneTimeBattleTime;

    /// <summary>
    /// Pump objects made by CheckPumpState. SelfGenLoadLevel destroys its entries, while LoadLevel
    /// destroys all panel children and only clears this list.
    /// </summary>
    private List<GameObject> m_PumpPrefabList = new List<GameObject>();

    /// <summary>
    /// Route chosen by FindPathPipes, in flow order from start pump to end pump; GetNextAnimDir
    /// replaces it with the proxy's target route before reading neighbours.
    /// </summary>
    private List<Pump> m_WinPumpData = new List<Pump>();
    private List<Pump> m_PumpDataList = new List<Pump>();

    /// <summary>
    /// Grid of pumps indexed [row][column], taken from WPProxy before each scan; cells without a
    /// pump hold null.
    /// </summary>
    private Pump[][] m_PumpData = new Pump[][] { };

    /// <summary>
    /// Pumps in the order the player's check passes through them. CheckIfPlayerWin clears it, and
    /// on a win with flow playback it becomes the proxy's target route.
    /// </summary>
    private List<Pump> m_PlayerWinSetData = new List<Pump>();

    /// <summary>
    /// Scratch neighbours for GetNextAnimDir; they only hold the values of its last call.
    /// </summary>
    private Pump m_foreAnimPumpData;
    private Pump m_currAnimPumpData;
    private Pump m_nextAnimPumpData;

    /// <summary>
    /// Scratch values for the UpdatePumpData loop.
    /// </summary>
    private Transform m_NewTrans;
    private Pump m_NewPump;

    /// <summary>
    /// Found by scanning the grid for PumpType.StartPump and PumpType.EndPump; the search starts at
    /// m_startPump, and route lengths are measured between the two.
    /// </summary>
    private Pump m_startPump;
    private Pump m_endPump;
    /// <summary>
    /// Cursor into m_endPump.mPath for GetNextEndWinPath; it wraps to 0 once past the last entry.
    /// </summary>
    private int m_endNextWinIndex;
    /// <summary>
    /// Step numbers of the start and end pumps on the path id FindPathPipes is ordering; they bound
    /// its ordering loop.
    /// </summary>
    private int m_startCompareIndex;
    private int m_endCompareIndex;

    /// <summary>
    /// Highest path id handed out so far by the search; each branch at a curve takes the next id.
    /// IsGameWin resets it to 1, the id StartCheckWin gives the first route.
    /// </summary>
    private int m_pathIndex = 1;

    /// <summary>
    /// Sum over the route pipes of the clicks needed to turn each from its current to its target
    /// rotation, added up by GetStandareClicks.
    /// </summary>
    private int m_standareClicks;
    /// <summary>
    /// Reset by FindPathPipes and compared with m_standareClicks in GetMyScorePersent.
    /// </summary>
    public int m_totalClicks;
    /// <summary>
    /// Number of route entries between start and end pumps; a pump crossed twice counts twice.
    /// </summary>
    private int m_winPumpsCount;

    /// <summary>
    /// Last XOR of entry side and pump opening computed by RecursionMainNotAI; IsGameWin resets it.
    /// </summary>
    private PumpDirType m_DefaultDirType = PumpDirType.None;

    /// <summary>
    /// Seconds read from the pass-time timer when a level is completed, sent with the progression
    /// event.
    /// </summary>
    private float m_LevelPassTime;

    #region 管子、Panel的基本设定
    /// <summary>
    /// Becomes true on the first Init, so later Init calls skip FindView and AddEventListener.
    /// </summary>
    private bool _viewFlag = false;

    /// <summary>
    /// Child object named mask; the win flow turns it on and Init turns it off.
    /// </summary>
    private GameObject m_Mask;

    /// <summary>
    /// Child named PumpPanel; its GridLayoutGroup places the pump objects by child order, and its
    /// children are the pumps.
    /// </summary>
    private Transform m_PumpPanel;

    public bool viewFlag
    {
        get { return _viewFlag; }
        set { _viewFlag = value; }
    }

    /// <summary>
    /// Views are looked up only on the first call; every call resets the explode state and hides
    /// the mask.
    /// </summary>
    public void Init()
    {
        if (!viewFlag)
        {
            viewFlag = true;

            FindView();
            AddEventListener();
        }

        Singleton<BattleUIPanelManager>.Instance.SetResetExplode();

        SetMaskActive(false);
    }

    /// <summary>
    /// Builds fixed level number level, 1-based into DataFromExcelReal.levels, and schedules the
    /// route search. The sheet's last row holds no pumps: its first cell being "-1" selects the
    /// 4-column layout, and the cell loop stops one row short of it.
    /// </summary>
    public void LoadLevel(int level)
    {
        _oneTimeBattleTime = 0;
        Singleton<TimerManager>.Instance.StartTimer("OneTimeBattleTimer");

        // An out-of-range level returns here, after the battle time is reset and its timer
        // started, with the board left as it was.
        if (level < 1 || level > DataFromExcelReal.levels.Count)
        {
            return;
        }
        m_CurrLevel = level;

        // The proxy grid is emptied before cells are parsed, since CheckPumpState adds each new
        // pump to it.
        Singleton<WPProxy>.Instance.ClearPumpData();

        // Destroy is deferred to the end of the frame, so childCount does not shrink during the
        // loop and GetChild(i) reaches every old pump.
        for (int i = 0; i < m_PumpPanel.childCount; i++)
        {
            Destroy(m_PumpPanel.GetChild(i).gameObject);
        }
        m_PumpPrefabList.Clear();

        // Reads the first cell of the sheet's last row; "-1" there marks a 4-column sheet.
        Singleton<WPProxy>.Instance.m_isSheet4X6 = DataFromExcelReal.levels[level - 1][DataFromExcelReal.levels[level - 1].Length - 1][0] == "-1";
        Singleton<BattleUIPanelManager>.Instance.SetBg();
        GridLayoutGroup glg = m_PumpPanel.GetComponent<GridLayoutGroup>();
        // Both layouts fill the same width: 4 columns of 210 and 6 columns of 140 are each 840
        // units.
        if (Singleton<WPProxy>.Instance.m_isSheet4X6)
        {
            glg.constraintCount = 4;
            glg.cellSize = new Vector2(210, 210);
        }
        else
        {
            glg.constraintCount = 6;
            glg.cellSize = new Vector2(140, 140);
        }

        // Length - 1 leaves out the marker row; i is passed as the row and j as the column of each
        // pump.
        for (int i = 0; i < DataFromExcelReal.levels[level - 1].Length - 1; i++)
        {
            for (int j = 0; j < DataFromExcelReal.levels[level - 1][i].Length; j++)
            {
                CheckPumpState(DataFromExcelReal.levels[level - 1][i][j], i, j);
            }
        }

        Singleton<BattleUIPanelManager>.Instance.SetWhichLevelTxt(m_CurrLevel);

        Singleton<BattleUIPanelManager>.Instance.m_start4TipsIndex = 1;

        Singleton<BattleUIPanelManager>.Instance.ResetStar();

        // Registers every Pump under the panel in the proxy grid at its own row and column, and
        // m_PumpData then takes that grid.
        UpdatePumpData();
        m_PumpData = Singleton<WPProxy>.Instance.GetPumpData();

        // The route search runs one second later inside IsGameWin, not in this frame.
        StartCoroutine(IsGameWin());

        // Started under the name FixedLevel<n>PassTime, which the win block in CheckNextPump stops
        // under the same name.
        Singleton<TimerManager>.Instance.StartTimer("FixedLevel" + m_CurrLevel + "PassTime");
    }

    /// <summary>
    /// Daily generated levels always use the 6-column layout. pLevel and pDay are 1-based indices
    /// into DailyChallengeLevel.levels.
    /// </summary>
    public void SelfGenLoadLevel(int pLevel, int pDay)
    {
        _oneTimeBattleTime = 0;
        Singleton<TimerManager>.Instance.StartTimer("OneTimeBattleTimer");

        m_CurrAutoGenLevel = pLevel;
        m_CurrAutoGenDay = pDay;

        Singleton<WPProxy>.Instance.ClearPumpData();

        // Destroys only the objects tracked in m_PumpPrefabList, unlike LoadLevel, which destroys
        // every panel child.
        for (int i = 0; i < m_PumpPrefabList.Count; i++)
        {
            Destroy(m_PumpPrefabList[i]);
        }
        m_PumpPrefabList.Clear();

        // Fetched before reading DailyChallengeLevel.levels, which the loops below index by level
        // and day.
        Singleton<DataSelfGenerate>.Instance.GetDailyResultsData();

        Singleton<WPProxy>.Instance.m_isSheet4X6 = false;
        Singleton<BattleUIPanelManager>.Instance.SetBg();
        GridLayoutGroup glg = m_PumpPanel.GetComponent<GridLayoutGroup>();
        glg.constraintCount = 6;
        glg.cellSize = new Vector2(140, 140);

        // Unlike LoadLevel, every row of a generated level is pump data; there is no marker row to
        // skip.
        for (int i = 0; i < DailyChallengeLevel.levels[pLevel-1][pDay-1].Length; i++)
        {
            for (int j = 0; j < DailyChallengeLevel.levels[pLevel-1][pDay-1][i].Length; j++)
            {
                CheckPumpState(DailyChallengeLevel.levels[pLevel-1][pDay-1][i][j], i, j);
            }
        }

        Singleton<BattleUIPanelManager>.Instance.SetWhichLevelTxt(pLevel);

        Singleton<BattleUIPanelManager>.Instance.m_start4TipsIndex = 1;

        Singleton<BattleUIPanelManager>.Instance.ResetStar();

        UpdatePumpData();
        m_PumpData = Singleton<WPProxy>.Instance.GetPumpData();

        // Passes true to IsGameWin; the route search that follows is the same as for fixed levels.
        StartCoroutine(IsGameWin(true));

        // Started as AutoGenLevel<level>Day<day>PassTime, the name the win block stops when the
        // daily auto mode flag is set.
        Singleton<TimerManager>.Instance.StartTimer("AutoGenLevel" + m_CurrAutoGenLevel  +"Day" + m_CurrAutoGenDay + "PassTime");
    }

    /// <summary>
    /// Parses one comma-separated sheet cell: the first field is the 1-based prefab number, -1 for
    /// no pump, and the third is the 1-based starting rotation, stored 0-based; the second field is
    /// not read here. For example, a first field of 4 and third field of 2 instantiate
    /// m_PumpPrefabs[3] with m_currRotateState 1. A non-numeric first field skips the cell; a
    /// non-numeric third field keeps the prefab's own rotation state.
    /// </summary>
    private void CheckPumpState(string state, int row, int column)
    {
        string[] temp = state.Split(',');
        if (temp == null)
        {
            return;
        }

        int prefab;
        if (int.TryParse(temp[0], out prefab))
        {
            if (prefab != -1)
            {
                // Placed at the origin; once parented, the panel's GridLayoutGroup positions it by
                // child order.
                GameObject go = Instantiate(m_PumpPrefabs[prefab - 1], Vector3.zero, Quaternion.identity);
                // SetParent keeps the world transform by default, so localScale is set back to one
                // afterwards to undo any scale the panel applied.
                go.transform.SetParent(m_PumpPanel);
                go.transform.localScale = Vector3.one;
                // Child RectTransforms are sized to the grid cell chosen by the load method, so
                // m_isSheet4X6 must be set before cells are parsed.
                for (int j = 0; j < go.transform.childCount; j++)
                {
                    RectTransform rt = go.transform.GetChild(j).GetComponent<RectTransform>();
                    if (!Singleton<WPProxy>.Instance.m_isSheet4X6)
                    {
                        rt.sizeDelta = new Vector2(140, 140);
                    }
                    else
                    {
                        rt.sizeDelta = new Vector2(210, 210);
                    }
                }

                m_PumpPrefabList.Add(go);

                Pump pump = go.GetComponent<Pump>();
                if (pump != null)
                {
                    int rotation;
                    if (int.TryParse(temp[2], out rotation))
                    {
                        // Sheet rotations count from 1: a 2 becomes state 1.
                        pump.m_currRotateState = rotation - 1;
                    }
                    pump.row = row;
                    pump.column = column;

                    pump.Go();

                    // New pumps count as chosen until FindPathPipes marks the ones off the target
                    // route as not chosen.
                    pump.m_isChose = true;

                    Singleton<WPProxy>.Instance.AddPumpData(pump, row, column);
                }
            }
        }
    }

    /// <summary>
    /// Returns the pump at position index on the target route. The out values give the direction
    /// codes from its previous neighbour to it and from it to its next neighbour, from GetLocation,
    /// so both follow the flow. At each end of the route the
    /// missing side is -1. A null neighbour gives -10 and a null result.
    /// </summary>
    public Pump GetNextAnimDir(int index, out int foreWinState, out int nextWinState)
    {
        // Reads the proxy's target route on every call, so after a player win with flow playback
        // it walks m_PlayerWinSetData rather than the computed route.
        m_WinPumpData = Singleton<WPProxy>.Instance.GetTargetPumpData();
        if (index == 0)
        {
            foreWinState = -1;
            m_currAnimPumpData = m_WinPumpData[index];
            m_nextAnimPumpData = m_WinPumpData[index + 1];
            if (m_nextAnimPumpData == null)
            {
                nextWinState = -10;
                return null;
            }
            nextWinState = GetLocation(m_currAnimPumpData.row, m_nextAnimPumpData.row, m_currAnimPumpData.column, m_nextAnimPumpData.column);
            return m_currAnimPumpData;
        }
        // For a three-entry route, index 0 takes the branch above, index 2 this one and index 1
        // the general case below.
        if (index == m_WinPumpData.Count - 1)
        {
            nextWinState = -1;
            m_currAnimPumpData = m_WinPumpData[index];
            m_foreAnimPumpData = m_WinPumpData[index - 1];
            if (m_foreAnimPumpData == null)
            {
                foreWinState = -10;
                return null;
            }
            foreWinState = GetLocation(m_foreAnimPumpData.row, m_currAnimPumpData.row, m_foreAnimPumpData.column, m_currAnimPumpData.column);
            return m_currAnimPumpData;
        }

        m_foreAnimPumpData = m_WinPumpData[index - 1];
        m_currAnimPumpData = m_WinPumpData[index];
        m_nextAnimPumpData = m_WinPumpData[index + 1];
        if (m_currAnimPumpData == null || m_nextAnimPumpData == null || m_foreAnimPumpData == null)
        {
            foreWinState = nextWinState = -10;
            return null;
        }
        foreWinState = GetLocation(m_foreAnimPumpData.row, m_currAnimPumpData.row, m_foreAnimPumpData.column, m_currAnimPumpData.column);
        nextWinState = GetLocation(m_currAnimPumpData.row, m_nextAnimPumpData.row, m_currAnimPumpData.column, m_nextAnimPumpData.column);
        return m_currAnimPumpData;
    }
    /// <summary>
    /// Direction code of the step from (row1, column1) to (row2, column2): 1 when the row grows, 3
    /// when it shrinks, 2 when the column shrinks, 4 when it grows, -10 for the same cell. Rows are
    /// tested first, so a diagonal step reports only its row change. For example, (2,3) to (2,2)
    /// gives 2 and (2,3) to (3,3) gives 1.
    /// </summary>
    private int GetLocation(int row1, int row2, int column1, int column2)
    {
        if (row2 > row1)
        {
            return 1;
        }
        if (row2 < row1)
        {
            return 3;
        }
        if (column1 > column2)
        {
            return 2;
        }
        if (column1 < column2)
        {
            return 4;
        }

        return -10;
    }

    /// <summary>
    /// Rebuilds the proxy grid from the Pump components under the panel, placing each at its own
    /// row and column; children without a Pump are skipped.
    /// </summary>
    public void UpdatePumpData()
    {
        Singleton<WPProxy>.Instance.ClearPumpData();

        for (int i = 0; i < m_PumpPanel.childCount; i++)
        {
            m_NewTrans = m_PumpPanel.GetChild(i);
            if (m_NewTrans != null)
            {
                m_NewPump = m_NewTrans.GetComponent<Pump>();
                if (m_NewPump != null)
                {
                    Singleton<WPProxy>.Instance.AddPumpData(m_NewPump, m_NewPump.row, m_NewPump.column);
                }
            }
        }
    }

    /// <summary>
    /// Waits one second of scaled time, then resets the search state, runs the all-routes search
    /// from the start pump, selects the shortest route, shows the newbie guide on its first pipe if
    /// needed, and enables the remove-unused button only when some pump is off that route.
    /// </summary>
    private IEnumerator IsGameWin(bool isAutoGen = false)
    {
        yield return new WaitForSeconds(1f);

        m_PumpData = Singleton<WPProxy>.Instance.GetPumpData();
        m_DefaultDirType = PumpDirType.None;
        m_pathIndex = 1;
        m_startPump = null;
        m_endPump = null;

        // The scan runs row by row, so with several start or end pumps the last one found is used.
        for (int i = 0; i < m_PumpData.Length; i++)
        {
            for (int j = 0; j < m_PumpData[i].Length; j++)
            {
                if (m_PumpData[i][j] != null)
                {
                    if (m_PumpData[i][j].m_type == PumpType.StartPump)
                    {
                        m_startPump = m_PumpData[i][j];
                    }
                    if (m_PumpData[i][j].m_type == PumpType.EndPump)
                    {
                        m_endPump = m_PumpData[i][j];
                    }

                    // Each pump's path tags and visit counters must be cleared, because the search
                    // treats an existing path id on a pump as an earlier visit; stale tags from a
                    // previous search would cut routes short.
                    m_PumpData[i][j].m_position.Clear();
                    m_PumpData[i][j].mPath.Clear();

                    m_PumpData[i][j].m_rotateVisitedCount = 0;
                    m_PumpData[i][j].m_secondVisitCount = 0;
                }
            }
        }

        // With isAI left true, this fills every reached pump's m_position and mPath; its return
        // value is not used. GetEndPumpShortPath then reads those tags.
        StartCheckWin(m_startPump);
        GetEndPumpShortPath();

        // The guide targets temp[1], the first pipe after the start pump, and its callback clicks
        // that pipe; a route of only start and end shows no guide.
        if (Singleton<NewBieGuidePanelManager>.Instance._hasGuidePump == false)
        {
            List<Pump> temp = Singleton<WPProxy>.Instance.GetTargetPumpData();
            if (temp != null && temp.Count > 2)
            {
                Singleton<NewBieGuidePanelManager>.Instance.SetData(temp[1].m_Image[0], () =>
                {
                    temp[1].OnClickPump(temp[1].gameObject);
                });

                Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform> { Singleton<NewBieGuidePanelManager>.Instance.transform }, new List<PushStackType> { PushStackType.ChangeStackChangeShow });
            }
        }

        // FindPathPipes has just set m_isChose false on every pump off the chosen route, so any
        // such pump makes the remove-unused button usable and tinted white.
        bool hasUnusedPump = false;
        for (int i = 0; i < m_PumpData.Length; i++)
        {
            for (int j = 0; j < m_PumpData[i].Length; j++)
            {
                if (m_PumpData[i][j] != null)
                {
                    if (!m_PumpData[i][j].m_isChose)
                    {
                        hasUnusedPump = true;
                        break;
                    }
                }
            }
        }
        if (hasUnusedPump)
        {
            Singleton<BattleUIPanelManager>.Instance.m_removeNoUse.image.color = Color.white;
            Singleton<BattleUIPanelManager>.Instance.m_removeNoUse.enabled = true;
        }
        else
        {
            Singleton<BattleUIPanelManager>.Instance.m_removeNoUse.image.color = Color.grey;
            Singleton<BattleUIPanelManager>.Instance.m_removeNoUse.enabled = false;
        }
    }

    /// <summary>
    /// Checks the current rotations by tracing the one route they form from the start pump. Returns
    /// true only when pPlayFlow is false and the end pump is reached through at least one pipe;
    /// with pPlayFlow true a win starts the flow animation and this still returns false. If the
    /// start's first opening leads straight into the end pump, true comes back without the win
    /// block running.
    /// </summary>
    public bool CheckIfPlayerWin(bool pPlayFlow = true)
    {
        m_PumpData = Singleton<WPProxy>.Instance.GetPumpData();
        for (int i = 0; i < m_PumpData.Length; i++)
        {
            for (int j = 0; j < m_PumpData[i].Length; j++)
            {
                if (m_PumpData[i][j] != null)
                {
                    if (m_PumpData[i][j].m_type == PumpType.StartPump)
                    {
                        m_startPump = m_PumpData[i][j];
                        break;
                    }
                }
            }
        }

        // Cleared before the trace so the list holds only this check's route.
        m_PlayerWinSetData.Clear();
        // The animation index restarts at 0, so a win plays the flow from the first route entry.
        Singleton<AnimManager>.Instance.m_CurrAnimIndex = 0;
        return StartCheckWin(m_startPump, false, pPlayFlow);
    }

    /// <summary>
    /// Switches the target route to the next path id recorded at the end pump, cycling: with mPath
    /// [2, 5, 7], successive calls choose 2, 5, 7, then 2 again. Each call reruns FindPathPipes,
    /// which also resets the click counters and target rotations.
    /// </summary>
    public void GetNextEndWinPath()
    {
        if (m_endPump == null || m_endPump.mPath == null || m_endPump.mPath.Count == 0)
        {
            return;
        }

        // Wraps to 0 whenever the cursor has passed the last entry, including after a new search
        // leaves mPath shorter.
        m_endNextWinIndex = m_endNextWinIndex > m_endPump.mPath.Count - 1 ? 0 : m_endNextWinIndex;
        FindPathPipes(m_endPump.mPath[m_endNextWinIndex]);
        m_endNextWinIndex++;
    }

    /// <summary>
    /// Picks the path id whose route is shortest, measured as the end pump's first step on that id
    /// minus the start pump's first step on it. Ids the start pump lacks are skipped, ties keep the
    /// one met first while enumerating, and nothing changes when no id qualifies. For example, end
    /// at step 9 and start at step 1 on id 3 gives length 8.
    /// </summary>
    public void GetEndPumpShortPath()
    {
        if (m_endPump == null || m_endPump.m_position.Count == 0)
        {
            return;
        }

        // shortestLength only holds a real length once isFirst is false; the first qualifying id
        // seeds it.
        int shortestLength = -1;
        bool isFirst = true;
        int pathid = -1;
        foreach (var pair in m_endPump.m_position)
        {
            if (isFirst)
            {
                if (pair.Value.Count != 0)
                {
                    if (m_startPump.m_position.ContainsKey(pair.Key))
                    {
                        if (m_startPump.m_position[pair.Key].Count != 0)
                        {
                            shortestLength = pair.Value[0] - m_startPump.m_position[pair.Key][0];
                            pathid = pair.Key;
                            isFirst = false;
                        }
                    }
                }
            }
            else
            {
                if (pair.Value.Count != 0)
                {
                    if (m_startPump.m_position.ContainsKey(pair.Key))
                    {
                        if (m_startPump.m_position[pair.Key].Count != 0)
                        {
                            if (pair.Value[0] - m_startPump.m_position[pair.Key][0] < shortestLength)
                            {
                                shortestLength = pair.Value[0] - m_startPump.m_position[pair.Key][0];
                                pathid = pair.Key;
                            }
                        }
                    }
                }
            }
        }

        // pathid stays -1 when no id is shared with the start pump, and the target route is then
        // left as it was.
        if (pathid != -1)
        {
            FindPathPipes(pathid);
        }
    }

    /// <summary>
    /// Makes path id pPathIndex the target route: marks pumps tagged with it as chosen and all
    /// others as not, orders the tagged pumps by their step numbers, stores that order in the
    /// proxy, sets each pipe's m_winRotateState from its route neighbours, and recomputes the
    /// standard clicks and the score display.
    /// </summary>
    private void FindPathPipes(int pPathIndex)
    {
        m_PumpData = Singleton<WPProxy>.Instance.GetPumpData();
        m_WinPumpData.Clear();
        for (int i = 0; i < m_PumpData.Length; i++)
        {
            for (int j = 0; j < m_PumpData[i].Length; j++)
            {
                // Pumps tagged with the id form the route; every other pump is marked not chosen,
                // which IsGameWin reads to enable the remove-unused button.
                if (m_PumpData[i][j] != null && m_PumpData[i][j].m_position.ContainsKey(pPathIndex))
                {
                    if (m_PumpData[i][j].m_type == PumpType.StartPump)
                    {
                        // The start and end steps on this id bound the ordering loop below;
                        // without a start or end pump on the id, the values from an earlier call
                        // stay in place.
                        m_startCompareIndex = m_PumpData[i][j].m_position[pPathIndex][0];
                    }
                    else if (m_PumpData[i][j].m_type == PumpType.EndPump)
                    {
                        m_endCompareIndex = m_PumpData[i][j].m_position[pPathIndex][0];
                    }
                    m_PumpData[i][j].m_isChose = true;
                    m_WinPumpData.Add(m_PumpData[i][j]);
                }
                else
                {
                    if (m_PumpData[i][j] != null)
                    {
                        m_PumpData[i][j].m_isChose = false;
                    }
                }
            }
        }

        // Writes the grid back with the new m_isChose flags.
        Singleton<WPProxy>.Instance.SetPumpData(m_PumpData);

        if (m_WinPumpData == null)
        {
            return;
        }

        List<Pump> orderedPumps = new List<Pump>();
        // Walks step numbers from the start pump's step to the end pump's and appends each pump
        // whose steps on this id include the current one, so a pump with two steps on the route
        // appears twice, in flow order. Gaps in the numbering add nothing. The list thus runs from
        // start pump to end pump, which the neighbour reads at i - 1 and i + 1 below rely on.
        for (int m = m_startCompareIndex; m <= m_endCompareIndex; m++)
        {
            for (int n = 0; n < m_WinPumpData.Count; n++)
            {
                List<int> steps = m_WinPumpData[n].m_position[pPathIndex];
                for (int p = 0; p < steps.Count; p++)
                {
                    if (m == steps[p])
                    {
                        orderedPumps.Add(m_WinPumpData[n]);
                    }
                }
            }
        }
        m_WinPumpData = orderedPumps;

        // The proxy's target route is what GetNextAnimDir walks for the flow animation.
        Singleton<WPProxy>.Instance.SetTargetWinPumpData(m_WinPumpData);

        // Choosing a route resets both click counters, so switching routes with GetNextEndWinPath
        // restarts scoring.
        m_standareClicks = 0;
        m_totalClicks = 0;
        // Interior entries exclude start and end; for example, a 7-entry route gives 5.
        m_winPumpsCount = m_WinPumpData.Count - 2;
        for (int i = 0; i < m_WinPumpData.Count; i++)
        {
            if (m_WinPumpData[i].m_type != PumpType.StartPump && m_WinPumpData[i].m_type != PumpType.EndPump)
            {
                // The target rotation comes from the route neighbours, then the clicks to reach it
                // from the current rotation are added to the standard count.
                CompareWinPipe(m_WinPumpData[i - 1], m_WinPumpData[i], m_WinPumpData[i + 1]);
                GetStandareClicks(m_WinPumpData[i]);
            }
        }

        Singleton<BattleUIPanelManager>.Instance.SetScorePump();
    }

    /// <summary>
    /// Adds the clicks to bring pPump from m_currRotateState to m_winRotateState. A single curve
    /// has four states and the count steps forward with wraparound at 4: 1 to 3 costs 2, and 3 to 1
    /// costs 4 - 2 = 2 (3, 0, 1). Other pipe types add the plain difference.
    /// </summary>
    private void GetStandareClicks(Pump pPump)
    {
        if (pPump.m_type == PumpType.SingleCurve)
        {
            if (pPump.m_currRotateState <= pPump.m_winRotateState)
            {
                m_standareClicks += Mathf.Abs(pPump.m_currRotateState - pPump.m_winRotateState);
            }
            else
            {
                m_standareClicks += 4 - Mathf.Abs(pPump.m_currRotateState - pPump.m_winRotateState) % 4;
            }
        }
        else
        {
            m_standareClicks += Mathf.Abs(pPump.m_currRotateState - pPump.m_winRotateState);
        }
    }

    /// <summary>
    /// Scores clicks against the standard: each route pipe is worth 3 points, the standard clicks
    /// come back as credit, and each click spent takes a point away; points are floored at 1 and
    /// the ratio capped at 1. For example, 5 standard clicks, 4 route pipes and 9 clicks spent give
    /// (5 + 12 - 9) / 12 = 0.67, and spending exactly the standard gives 1. With no route pipes the
    /// float division by zero gives infinity, which the cap turns into 1.
    /// </summary>
    public float GetMyScorePersent()
    {
        int points = m_standareClicks + 3 * m_winPumpsCount - m_totalClicks;
        points = points < 1 ? 1 : points;
        float score = (float)points / (3 * m_winPumpsCount);
        return score > 1 ? 1 : score;
    }

    /// <summary>
    /// Sets each interior route pipe's target rotation from its neighbours, then calls
    /// Move2CurrRotateState on it; m_WinPumpData must already be ordered by FindPathPipes.
    /// </summary>
    private void SetPipeState()
    {
        for (int i = 0; i < m_WinPumpData.Count; i++)
        {
            if (m_WinPumpData[i].m_type != PumpType.StartPump && m_WinPumpData[i].m_type != PumpType.EndPump)
            {
                CompareWinPipe(m_WinPumpData[i - 1], m_WinPumpData[i], m_WinPumpData[i + 1]);
                m_WinPumpData[i].Move2CurrRotateState();
            }
        }
    }

    /// <summary>
    /// Applies the same rules as CompareWinPipe, but writes the rotation into m_currRotateState.
    /// Returns true when it changed the state, false when the pipe already had it or no rule
    /// matched its neighbours.
    /// </summary>
    public bool ComparePipe(Pump pForePump, Pump pPump, Pump pNextPump)
    {
        switch (pPump.m_type)
        {
            case PumpType.SingleLine:
            case PumpType.DoubleLine:
                if (pForePump.row != pPump.row)
                {
                    if (pPump.m_currRotateState == 1)
                    {
                        return false;
                    }
                    pPump.m_currRotateState = 1;
                    return true;
                }
                else if (pForePump.column != pPump.column)
                {
                    if (pPump.m_currRotateState == 0)
                    {
                        return false;
                    }
                    pPump.m_currRotateState = 0;
                    return true;
                }
                break;

            case PumpType.SingleCurve:
                // Example: previous at (1,2), pipe at (2,2), next at (2,3); the previous row is
                // lower and the next column higher, so the state is 0.
                if (pForePump.row < pPump.row)
                {
                    if (pPump.column < pNextPump.column)
                    {
                        if (pPump.m_currRotateState == 0)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 0;
                        return true;
                    }
                    else if (pPump.column > pNextPump.column)
                    {
                        if (pPump.m_currRotateState == 3)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 3;
                        return true;
                    }
                }
                else if (pForePump.row > pPump.row)
                {
                    if (pPump.column < pNextPump.column)
                    {
                        if (pPump.m_currRotateState == 1)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 1;
                        return true;
                    }
                    else if (pPump.column > pNextPump.column)
                    {
                        if (pPump.m_currRotateState == 2)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 2;
                        return true;
                    }
                }
                else if (pForePump.column < pPump.column)
                {
                    if (pPump.row < pNextPump.row)
                    {
                        if (pPump.m_currRotateState == 2)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 2;
                        return true;
                    }
                    else if (pPump.row > pNextPump.row)
                    {
                        if (pPump.m_currRotateState == 3)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 3;
                        return true;
                    }
                }
                else if (pForePump.column > pPump.column)
                {
                    if (pPump.row < pNextPump.row)
                    {
                        if (pPump.m_currRotateState == 1)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 1;
                        return true;
                    }
                    else if (pPump.row > pNextPump.row)
                    {
                        if (pPump.m_currRotateState == 0)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 0;
                        return true;
                    }
                }
                break;

            case PumpType.DoubleCurve:
                if (pForePump.row < pPump.row)
                {
                    if (pPump.column < pNextPump.column)
                    {
                        if (pPump.m_currRotateState == 0)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 0;
                        return true;
                    }
                    else if (pPump.column > pNextPump.column)
                    {
                        if (pPump.m_currRotateState == 1)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 1;
                        return true;
                    }
                }
                else if (pForePump.row > pPump.row)
                {
                    if (pPump.column < pNextPump.column)
                    {
                        if (pPump.m_currRotateState == 1)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 1;
                        return true;
                    }
                    else if (pPump.column > pNextPump.column)
                    {
                        if (pPump.m_currRotateState == 0)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 0;
                        return true;
                    }
                }
                else if (pForePump.column < pPump.column)
                {
                    if (pPump.row < pNextPump.row)
                    {
                        if (pPump.m_currRotateState == 0)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 0;
                        return true;
                    }
                    else if (pPump.row > pNextPump.row)
                    {
                        if (pPump.m_currRotateState == 1)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 1;
                        return true;
                    }
                }
                else if (pForePump.column > pPump.column)
                {
                    if (pPump.row < pNextPump.row)
                    {
                        if (pPump.m_currRotateState == 1)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 1;
                        return true;
                    }
                    else if (pPump.row > pNextPump.row)
                    {
                        if (pPump.m_currRotateState == 0)
                        {
                            return false;
                        }
                        pPump.m_currRotateState = 0;
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Sets the rotation a route pipe needs to join its previous and next neighbours, comparing
    /// grid cells only. Neighbours that line up straight through a curve match no rule, and the
    /// state is left unchanged.
    /// </summary>
    public void CompareWinPipe(Pump pForePump, Pump pPump, Pump pNextPump)
    {
        switch (pPump.m_type)
        {
            // Lines read only the previous neighbour: state 1 when it is in another row, 0 when it
            // is in another column of the same row.
            case PumpType.SingleLine:
            case PumpType.DoubleLine:
                if (pForePump.row != pPump.row)
                {
                    pPump.m_winRotateState = 1;
                }
                else if (pForePump.column != pPump.column)
                {
                    pPump.m_winRotateState = 0;
                }
                break;

            // A single curve's state depends only on the two sides joined, not on flow direction:
            // 0 joins the lower-row and higher-column sides, 1 higher-row and higher-column, 2
            // higher-row and lower-column, 3 lower-row and lower-column.
            case PumpType.SingleCurve:
                if (pForePump.row < pPump.row)
                {
                    if (pPump.column < pNextPump.column)
                    {
                        pPump.m_winRotateState = 0;
                    }
                    else if (pPump.column > pNextPump.column)
                    {
                        pPump.m_winRotateState = 3;
                    }
                }
                else if (pForePump.row > pPump.row)
                {
                    if (pPump.column < pNextPump.column)
                    {
                        pPump.m_winRotateState = 1;
                    }
                    else if (pPump.column > pNextPump.column)
                    {
                        pPump.m_winRotateState = 2;
                    }
                }
                else if (pForePump.column < pPump.column)
                {
                    if (pPump.row < pNextPump.row)
                    {
                        pPump.m_winRotateState = 2;
                    }
                    else if (pPump.row > pNextPump.row)
                    {
                        pPump.m_winRotateState = 3;
                    }
                }
                else if (pForePump.column > pPump.column)
                {
                    if (pPump.row < pNextPump.row)
                    {
                        pPump.m_winRotateState = 1;
                    }
                    else if (pPump.row > pNextPump.row)
                    {
                        pPump.m_winRotateState = 0;
                    }
                }
                break;

            // A double curve has two states, each joining two opposite pairs of sides: 0 for
            // lower-row with higher-column and higher-row with lower-column, 1 for the other two
            // pairs.
            case PumpType.DoubleCurve:
                if (pForePump.row < pPump.row)
                {
                    if (pPump.column < pNextPump.column)
                    {
                        pPump.m_winRotateState = 0;
                    }
                    else if (pPump.column > pNextPump.column)
                    {
                        pPump.m_winRotateState = 1;
                    }
                }
                else if (pForePump.row > pPump.row)
                {
                    if (pPump.column < pNextPump.column)
                    {
                        pPump.m_winRotateState = 1;
                    }
                    else if (pPump.column > pNextPump.column)
                    {
                        pPump.m_winRotateState = 0;
                    }
                }
                else if (pForePump.column < pPump.column)
                {
                    if (pPump.row < pNextPump.row)
                    {
                        pPump.m_winRotateState = 0;
                    }
                    else if (pPump.row > pNextPump.row)
                    {
                        pPump.m_winRotateState = 1;
                    }
                }
                else if (pForePump.column > pPump.column)
                {
                    if (pPump.row < pNextPump.row)
                    {
                        pPump.m_winRotateState = 1;
                    }
                    else if (pPump.row > pNextPump.row)
                    {
                        pPump.m_winRotateState = 0;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Leaves the start pump through its first opening only, m_dirType[0], and hands the neighbour
    /// on that side to CheckNextPump. In search mode, isAI, it first tags the start as step 1 of
    /// path 1. The start is added to m_PlayerWinSetData in both modes.
    /// </summary>
    private bool StartCheckWin(Pump pStartPump, bool isAI = true, bool isPlayFlow = true)
    {
        if (isAI)
        {
            pStartPump.mPath.Add(1);
            pStartPump.m_position.Add(1, new List<int>() { 1 });
        }
        switch (pStartPump.m_dirType[0])
        {
            case PumpDirType.Top:
                m_PlayerWinSetData.Add(pStartPump);
                // Opening Top means the neighbour at row - 1, which is entered from its Bottom
                // side; each case passes the side of the neighbour facing back.
                return CheckNextPump(PumpDirType.Bottom, 1, 1, new List<Pump> { pStartPump }, CheckIfPumpExist(pStartPump.row - 1, pStartPump.column), isAI, isPlayFlow);
            case PumpDirType.Right:
                m_PlayerWinSetData.Add(pStartPump);
                return CheckNextPump(PumpDirType.Left, 1, 1, new List<Pump> { pStartPump }, CheckIfPumpExist(pStartPump.row, pStartPump.column + 1), isAI, isPlayFlow);
            case PumpDirType.Bottom:
                m_PlayerWinSetData.Add(pStartPump);
                return CheckNextPump(PumpDirType.Top, 1, 1, new List<Pump> { pStartPump }, CheckIfPumpExist(pStartPump.row + 1, pStartPump.column), isAI, isPlayFlow);
            case PumpDirType.Left:
                m_PlayerWinSetData.Add(pStartPump);
                return CheckNextPump(PumpDirType.Right, 1, 1, new List<Pump> { pStartPump }, CheckIfPumpExist(pStartPump.row, pStartPump.column - 1), isAI, isPlayFlow);
        }
        return false;
    }

    /// <summary>
    /// CheckNextPump treats a null result as a dead end.
    /// </summary>
    private Pump CheckIfPumpExist(int pRow, int pColumn)
    {
        return Singleton<WPProxy>.Instance.CheckIfPumpDataExist(pRow, pColumn);
    }

    /// <summary>
    /// One step of both traversals: pExDirType is the side of pNextPumpData the flow enters,
    /// pPathIndex and pPumpIndex are the current path id and step number, and pFormerPump is the
    /// route so far, used in search mode only. A missing pump or a return to the start pump ends
    /// the branch with false. Reaching the end pump returns true.
    /// </summary>
    private bool CheckNextPump(PumpDirType pExDirType, int pPathIndex, int pPumpIndex, List<Pump> pFormerPump, Pump pNextPumpData, bool isAI = true, bool pPlayFlow = true)
    {
        if (pNextPumpData == null || pNextPumpData.m_type == PumpType.StartPump)
        {
            return false;
        }

        if (pNextPumpData.m_type == PumpType.EndPump)
        {
            if (isAI)
            {
                // The end pump can be reached more than once under one id; each arrival adds its
                // step, and GetEndPumpShortPath uses only the first.
                if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
                {
                    pNextPumpData.m_position.Add(pPathIndex, new List<int>() { ++pPumpIndex });
                }
                else
                {
                    pNextPumpData.m_position[pPathIndex].Add(++pPumpIndex);
                }
                pNextPumpData.mPath.Add(pPathIndex);
            }
            else
            {
                m_PlayerWinSetData.Add(pNextPumpData);
            }
            return true;
        }

        // Search mode returns false whatever RecursionMainAI finds; its results are the tags left
        // on the pumps.
        if (isAI)
        {
            RecursionMainAI(pExDirType, pPathIndex, pPumpIndex, pFormerPump, pNextPumpData);
        }
        else if (RecursionMainNotAI(pExDirType, pNextPumpData, pPlayFlow))
        {
            // Deeper steps of the player's check (path index -1) only hand the result back, so the
            // win block below runs once, in the step called from StartCheckWin.
            if (pPathIndex == -1)
            {
                return true;
            }
            // Fixed and daily levels stop different pass-time timers, chosen by
            // DailyChallengePanelManager's auto mode flag; the names must match those started in
            // the load methods.
            _oneTimeBattleTime = Singleton<TimerManager>.Instance.StopTimer("OneTimeBattleTimer");

            if (!Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode)
            {
                StatisticManager.SetClickStatistic("Click:FixedLevel" + m_CurrLevel +
                                                    "ScoreStar" + Singleton<BattleUIPanelManager>.Instance.GetCurrGetStar +
                                                    "Btn:On", 1);

                m_LevelPassTime = Singleton<TimerManager>.Instance.StopTimer("FixedLevel" + m_CurrLevel + "PassTime");
                StatisticManager.SetPlayerAttriStatistic(GameAnalyticsSDK.GAProgressionStatus.Complete, "FixedLevel" + m_CurrLevel + "PassTime", null, null, m_LevelPassTime);

                // Progress keys: ReadyLevel<n> is removed, FixedLevel<n> stores the stars earned,
                // and ReadyLevel<n+1> is set to 0.
                PlayerPrefs.DeleteKey("ReadyLevel" + m_CurrLevel);
                PlayerPrefs.SetInt("FixedLevel" + m_CurrLevel, Singleton<BattleUIPanelManager>.Instance.GetCurrGetStar);
                PlayerPrefs.SetInt("ReadyLevel" + (m_CurrLevel + 1), 0);

                // The recorded maximum level only moves upward.
                if(m_CurrLevel > Singleton<MyGameManager>.Instance.m_currMaxFixedLevel)
                {
                    Singleton<MyGameManager>.Instance.UpdateMyMaxLevel(m_CurrLevel);
                }
            }
            else
            {
                m_LevelPassTime = Singleton<TimerManager>.Instance.StopTimer("AutoGenLevel" + m_CurrAutoGenLevel + "Day" + m_CurrAutoGenDay + "PassTime");
                StatisticManager.SetPlayerAttriStatistic(GameAnalyticsSDK.GAProgressionStatus.Complete, "AutoGenLevel" + m_CurrAutoGenLevel + "Day" + m_CurrAutoGenDay + "PassTime", null, null, m_LevelPassTime);
            }

            Debug.Log("!!!!!!!!!!!!!!!!检测完成！");

            if (pPlayFlow)
            {
                // The mask turns on before the animation starts; Init turns it off again.
                SetMaskActive(true);
                // The player's traced route replaces the computed one as the animation target.
                Singleton<WPProxy>.Instance.SetTargetWinPumpData(m_PlayerWinSetData);
                Singleton<AnimManager>.Instance.Move2NextAnimator();
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Follows the pump's current openings. For each m_dirType entry in order, the XOR with the
    /// entry side must give exactly one of the four sides, which becomes the exit; the first entry
    /// that does so decides, and its neighbour is checked with path and step index -1. If no entry
    /// yields a single side, the flow cannot pass and false is returned. The pump is added to
    /// m_PlayerWinSetData before its neighbour is checked and stays there if that check fails.
    /// </summary>
    private bool RecursionMainNotAI(PumpDirType pExDirType, Pump pNextPumpData, bool pPlayFlow = true)
    {
        for (int i = 0; i < pNextPumpData.m_dirType.Count; i++)
        {
            // For example, an entry equal to Bottom ^ Top, entered at Bottom, yields Top, and the
            // trace continues at row - 1.
            m_DefaultDirType = pExDirType ^ pNextPumpData.m_dirType[i];
            switch (m_DefaultDirType)
            {
                case PumpDirType.Top:
                    m_PlayerWinSetData.Add(pNextPumpData);
                    return CheckNextPump(PumpDirType.Bottom, -1, -1, null, CheckIfPumpExist(pNextPumpData.row - 1, pNextPumpData.column), false, pPlayFlow);
                case PumpDirType.Right:
                    m_PlayerWinSetData.Add(pNextPumpData);
                    return CheckNextPump(PumpDirType.Left, -1, -1, null, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column + 1), false, pPlayFlow);
                case PumpDirType.Bottom:
                    m_PlayerWinSetData.Add(pNextPumpData);
                    return CheckNextPump(PumpDirType.Top, -1, -1, null, CheckIfPumpExist(pNextPumpData.row + 1, pNextPumpData.column), false, pPlayFlow);
                case PumpDirType.Left:
                    m_PlayerWinSetData.Add(pNextPumpData);
                    return CheckNextPump(PumpDirType.Right, -1, -1, null, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column - 1), false, pPlayFlow);
            }
        }
        return false;
    }
    /// <summary>
    /// Search step that ignores current rotations and tries each way a pipe could be turned. Lines
    /// pass straight through; a single line may appear once per path id and a double line twice.
    /// Curves try both turns: the first continues the current id, then the route so far is tagged
    /// under a new id from m_pathIndex and the second turn continues under it. Each id that reaches
    /// the end pump is therefore a full route.
    /// </summary>
    private void RecursionMainAI(PumpDirType pExDirType, int pPathIndex, int pPumpIndex, List<Pump> pFormerPump, Pump pNextPumpData)
    {
        switch (pNextPumpData.m_type)
        {
            case PumpType.SingleLine:
            case PumpType.DoubleLine:
                // Entering at Top, the row - 1 side, a line leaves toward row + 1, and that
                // neighbour is entered at its Top side too; the other three cases mirror this.
                if (pExDirType == PumpDirType.Top)
                {
                    if (pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        if (pNextPumpData.m_type == PumpType.SingleLine)
                        {
                            return;
                        }
                        else
                        {
                            if (pNextPumpData.m_position[pPathIndex].Count >= 2)
                            {
                                return;
                            }
                        }
                    }
                    // The step number grows by one per pump; the first tag under an id also
                    // records the id in mPath.
                    pPumpIndex++;
                    if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        pNextPumpData.mPath.Add(pPathIndex);
                        pNextPumpData.m_position.Add(pPathIndex, new List<int>() { pPumpIndex });
                    }
                    else
                    {
                        pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
                    }
                    // Lines hand the same route list on, so later pumps append to it.
                    pFormerPump.Add(pNextPumpData);
                    CheckNextPump(PumpDirType.Top, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row + 1, pNextPumpData.column));
                }
                else if (pExDirType == PumpDirType.Bottom)
                {
                    if (pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        if (pNextPumpData.m_type == PumpType.SingleLine)
                        {
                            return;
                        }
                        else
                        {
                            if (pNextPumpData.m_position[pPathIndex].Count >= 2)
                            {
                                return;
                            }
                        }
                    }
                    pPumpIndex++;
                    if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        pNextPumpData.mPath.Add(pPathIndex);
                        pNextPumpData.m_position.Add(pPathIndex, new List<int>() { pPumpIndex });
                    }
                    else
                    {
                        pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
                    }
                    pFormerPump.Add(pNextPumpData);
                    CheckNextPump(PumpDirType.Bottom, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row - 1, pNextPumpData.column));
                }
                else if (pExDirType == PumpDirType.Right)
                {
                    if (pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        if (pNextPumpData.m_type == PumpType.SingleLine)
                        {
                            return;
                        }
                        else
                        {
                            if (pNextPumpData.m_position[pPathIndex].Count >= 2)
                            {
                                return;
                            }
                        }
                    }
                    pPumpIndex++;
                    if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        pNextPumpData.mPath.Add(pPathIndex);
                        pNextPumpData.m_position.Add(pPathIndex, new List<int>() { pPumpIndex });
                    }
                    else
                    {
                        pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
                    }
                    pFormerPump.Add(pNextPumpData);
                    CheckNextPump(PumpDirType.Right, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column - 1));
                }
                else if (pExDirType == PumpDirType.Left)
                {
                    if (pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        if (pNextPumpData.m_type == PumpType.SingleLine)
                        {
                            return;
                        }
                        else
                        {
                            if (pNextPumpData.m_position[pPathIndex].Count >= 2)
                            {
                                return;
                            }
                        }
                    }
                    pPumpIndex++;
                    if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        pNextPumpData.mPath.Add(pPathIndex);
                        pNextPumpData.m_position.Add(pPathIndex, new List<int>() { pPumpIndex });
                    }
                    else
                    {
                        pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
                    }
                    pFormerPump.Add(pNextPumpData);
                    CheckNextPump(PumpDirType.Left, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column + 1));
                }
                break;
            // A double curve may appear twice per path id. Its first turn joins sides as rotation
            // state 0 does in CompareWinPipe, the second as state 1: entering at Top, the first
            // leaves toward column + 1 and the second toward column - 1.
            case PumpType.DoubleCurve:
                if (pExDirType == PumpDirType.Top)
                {
                    if (pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        if (pNextPumpData.m_position[pPathIndex].Count >= 2)
                        {
                            return;
                        }
                    }
                    pPumpIndex++;
                    if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        pNextPumpData.mPath.Add(pPathIndex);
                        pNextPumpData.m_position.Add(pPathIndex, new List<int>() { pPumpIndex });
                    }
                    else
                    {
                        pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
                    }
                    pFormerPump.Add(pNextPumpData);
                    // Copy of the route up to this pump, taken before the first turn appends to
                    // pFormerPump, so the second turn starts from this point rather than from
                    // where the first turn ended.
                    List<Pump> tempFormerPump = new List<Pump>();
                    for (int i = 0; i < pFormerPump.Count; i++)
                    {
                        tempFormerPump.Add(pFormerPump[i]);
                    }
                    // m_rotateVisitedCount counts first-turn explorations of this pump still
                    // running. A re-entry into this pump during its own first turn sees the count
                    // above 0, so it neither opens a new id nor takes the second turn.
                    if (pNextPumpData.m_visitedRotateState == 0)
                    {
                        pNextPumpData.m_rotateVisitedCount++;
                        CheckNextPump(PumpDirType.Left, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column + 1));
                        pNextPumpData.m_rotateVisitedCount--;
                    }
                    // New path id for the second turn: pump i of the copy gets step pPumpIndex -
                    // count + i. For example, copy [start, A, B] with pPumpIndex 3 gets steps 0, 1
                    // and 2, and the next pump then gets 4, so the steps stay ascending for
                    // FindPathPipes.
                    if (pNextPumpData.m_rotateVisitedCount == 0)
                    {
                        m_pathIndex++;
                        for (int i = tempFormerPump.Count - 1; i >= 0; i--)
                        {
                            if (!tempFormerPump[i].m_position.ContainsKey(m_pathIndex))
                            {
                                tempFormerPump[i].mPath.Add(m_pathIndex);
                                tempFormerPump[i].m_position.Add(m_pathIndex, new List<int>() { pPumpIndex - tempFormerPump.Count + i });
                            }
                            else
                            {
                                tempFormerPump[i].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + i);
                            }
                        }
                        // From here the second turn continues under the new id with the copied
                        // route.
                        pPathIndex = m_pathIndex;
                        pFormerPump = tempFormerPump;
                        pNextPumpData.m_visitedRotateState = 1;
                    }
                    // m_secondVisitCount counts second-turn explorations of this pump still
                    // running.
                    if (pNextPumpData.m_visitedRotateState == 1)
                    {
                        pNextPumpData.m_secondVisitCount++;
                        CheckNextPump(PumpDirType.Right, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column - 1));
                        pNextPumpData.m_secondVisitCount--;
                    }
                    // Once no second turn is running, the flag returns to 0, so a later visit
                    // through another route tries the first turn again.
                    if (pNextPumpData.m_secondVisitCount == 0)
                    {
                        pNextPumpData.m_visitedRotateState = 0;
                    }
                }
                else if (pExDirType == PumpDirType.Bottom)
                {
                    // Same as the Top case with the turns mirrored; the SingleCurve test cannot
                    // match inside this case, so only the two-step limit applies.
                    if (pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        if (pNextPumpData.m_type == PumpType.SingleCurve)
                        {
                            return;
                        }
                        else
                        {
                            if (pNextPumpData.m_position[pPathIndex].Count >= 2)
                            {
                                return;
                            }
                        }
                    }
                    pPumpIndex++;
                    if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        pNextPumpData.mPath.Add(pPathIndex);
                        pNextPumpData.m_position.Add(pPathIndex, new List<int>() { pPumpIndex });
                    }
                    else
                    {
                        pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
                    }
                    pFormerPump.Add(pNextPumpData);
                    List<Pump> tempFormerPump = new List<Pump>();
                    for (int i = 0; i < pFormerPump.Count; i++)
                    {
                        tempFormerPump.Add(pFormerPump[i]);
                    }
                    if (pNextPumpData.m_visitedRotateState == 0)
                    {
                        pNextPumpData.m_rotateVisitedCount++;
                        // Entering at Bottom, the first turn leaves toward column - 1 and the
                        // second toward column + 1.
                        CheckNextPump(PumpDirType.Right, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column - 1));
                        pNextPumpData.m_rotateVisitedCount--;
                    }
                    if (pNextPumpData.m_rotateVisitedCount == 0)
                    {
                        m_pathIndex++;
                        for (int i = tempFormerPump.Count - 1; i >= 0; i--)
                        {
                            if (!tempFormerPump[i].m_position.ContainsKey(m_pathIndex))
                            {
                                tempFormerPump[i].mPath.Add(m_pathIndex);
                                tempFormerPump[i].m_position.Add(m_pathIndex, new List<int>() { pPumpIndex - tempFormerPump.Count + i });
                            }
                            else
                            {
                                tempFormerPump[i].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + i);
                            }
                        }
                        pPathIndex = m_pathIndex;
                        pFormerPump = tempFormerPump;
                        pNextPumpData.m_visitedRotateState = 1;
                    }
                    if (pNextPumpData.m_visitedRotateState == 1)
                    {
                        pNextPumpData.m_secondVisitCount++;
                        CheckNextPump(PumpDirType.Left, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column + 1));
                        pNextPumpData.m_secondVisitCount--;
                    }
                    if (pNextPumpData.m_secondVisitCount == 0)
                    {
                        pNextPumpData.m_visitedRotateState = 0;
                    }
                }
                else if (pExDirType == PumpDirType.Right)
                {
                    if (pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        if (pNextPumpData.m_type == PumpType.SingleCurve)
                        {
                            return;
                        }
                        else
                        {
                            if (pNextPumpData.m_position[pPathIndex].Count >= 2)
                            {
                                return;
                            }
                        }
                    }
                    pPumpIndex++;
                    if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        pNextPumpData.mPath.Add(pPathIndex);
                        pNextPumpData.m_position.Add(pPathIndex, new List<int>() { pPumpIndex });
                    }
                    else
                    {
                        pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
                    }
                    pFormerPump.Add(pNextPumpData);
                    List<Pump> tempFormerPump = new List<Pump>();
                    for (int i = 0; i < pFormerPump.Count; i++)
                    {
                        tempFormerPump.Add(pFormerPump[i]);
                    }
                    if (pNextPumpData.m_visitedRotateState == 0)
                    {
                        pNextPumpData.m_rotateVisitedCount++;
                        // Entering at Right, the column + 1 side, the first turn leaves toward row
                        // - 1 and the second toward row + 1.
                        CheckNextPump(PumpDirType.Bottom, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row - 1, pNextPumpData.column));
                        pNextPumpData.m_rotateVisitedCount--;
                    }
                    if (pNextPumpData.m_rotateVisitedCount == 0)
                    {
                        m_pathIndex++;
                        for (int i = tempFormerPump.Count - 1; i >= 0; i--)
                        {
                            if (!tempFormerPump[i].m_position.ContainsKey(m_pathIndex))
                            {
                                tempFormerPump[i].mPath.Add(m_pathIndex);
                                tempFormerPump[i].m_position.Add(m_pathIndex, new List<int>() { pPumpIndex - tempFormerPump.Count + i });
                            }
                            else
                            {
                                tempFormerPump[i].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + i);
                            }
                        }
                        pPathIndex = m_pathIndex;
                        pFormerPump = tempFormerPump;
                        pNextPumpData.m_visitedRotateState = 1;
                    }
                    if (pNextPumpData.m_visitedRotateState == 1)
                    {
                        pNextPumpData.m_secondVisitCount++;
                        CheckNextPump(PumpDirType.Top, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row + 1, pNextPumpData.column));
                        pNextPumpData.m_secondVisitCount--;
                    }
                    if (pNextPumpData.m_secondVisitCount == 0)
                    {
                        pNextPumpData.m_visitedRotateState = 0;
                    }
                }
                else if (pExDirType == PumpDirType.Left)
                {
                    if (pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        if (pNextPumpData.m_type == PumpType.SingleCurve)
                        {
                            return;
                        }
                        else
                        {
                            if (pNextPumpData.m_position[pPathIndex].Count >= 2)
                            {
                                return;
                            }
                        }
                    }
                    pPumpIndex++;
                    if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        pNextPumpData.mPath.Add(pPathIndex);
                        pNextPumpData.m_position.Add(pPathIndex, new List<int>() { pPumpIndex });
                    }
                    else
                    {
                        pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
                    }
                    pFormerPump.Add(pNextPumpData);
                    List<Pump> tempFormerPump = new List<Pump>();
                    for (int i = 0; i < pFormerPump.Count; i++)
                    {
                        tempFormerPump.Add(pFormerPump[i]);
                    }
                    if (pNextPumpData.m_visitedRotateState == 0)
                    {
                        pNextPumpData.m_rotateVisitedCount++;
                        // Entering at Left, the first turn leaves toward row + 1 and the second
                        // toward row - 1.
                        CheckNextPump(PumpDirType.Top, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row + 1, pNextPumpData.column));
                        pNextPumpData.m_rotateVisitedCount--;
                    }
                    if (pNextPumpData.m_rotateVisitedCount == 0)
                    {
                        m_pathIndex++;
                        for (int i = tempFormerPump.Count - 1; i >= 0; i--)
                        {
                            if (!tempFormerPump[i].m_position.ContainsKey(m_pathIndex))
                            {
                                tempFormerPump[i].mPath.Add(m_pathIndex);
                                tempFormerPump[i].m_position.Add(m_pathIndex, new List<int>() { pPumpIndex - tempFormerPump.Count + i });
                            }
                            else
                            {
                                tempFormerPump[i].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + i);
                            }
                        }
                        pPathIndex = m_pathIndex;
                        pFormerPump = tempFormerPump;
                        pNextPumpData.m_visitedRotateState = 1;
                    }
                    if (pNextPumpData.m_visitedRotateState == 1)
                    {
                        pNextPumpData.m_secondVisitCount++;
                        CheckNextPump(PumpDirType.Bottom, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row - 1, pNextPumpData.column));
                        pNextPumpData.m_secondVisitCount--;
                    }
                    if (pNextPumpData.m_secondVisitCount == 0)
                    {
                        pNextPumpData.m_visitedRotateState = 0;
                    }
                }
                break;
            // A single curve appears at most once per path id and always branches: both turns are
            // explored, the second under a fresh id. It keeps no visit counters; a second entry
            // under the same id returns at once.
            case PumpType.SingleCurve:
                if (pExDirType == PumpDirType.Top || pExDirType == PumpDirType.Bottom)
                {
                    if (pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        return;
                    }
                    pPumpIndex++;
                    pNextPumpData.mPath.Add(pPathIndex);
                    // Add cannot meet an existing key here, since the check above returns for one.
                    pNextPumpData.m_position.Add(pPathIndex, new List<int>() { pPumpIndex });
                    pFormerPump.Add(pNextPumpData);
                    List<Pump> tempFormerPump = new List<Pump>();
                    for (int i = 0; i < pFormerPump.Count; i++)
                    {
                        tempFormerPump.Add(pFormerPump[i]);
                    }
                    // Entering at Top or Bottom, the first turn goes toward column + 1 under the
                    // current id and the second toward column - 1.
                    CheckNextPump(PumpDirType.Left, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column + 1));
                    // The new id is taken after the first turn returns, so ids made inside that
                    // turn come first; the copy is retagged with the same step formula as in the
                    // double curve case.
                    m_pathIndex++;
                    for (int i = tempFormerPump.Count - 1; i >= 0; i--)
                    {
                        if (!tempFormerPump[i].m_position.ContainsKey(m_pathIndex))
                        {
                            tempFormerPump[i].mPath.Add(m_pathIndex);
                            tempFormerPump[i].m_position.Add(m_pathIndex, new List<int>() { pPumpIndex - tempFormerPump.Count + i });
                        }
                        else
                        {
                            tempFormerPump[i].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + i);
                        }
                    }
                    // The second turn runs under m_pathIndex with the copied route.
                    CheckNextPump(PumpDirType.Right, m_pathIndex, pPumpIndex, tempFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column - 1));
                }
                else if (pExDirType == PumpDirType.Right || pExDirType == PumpDirType.Left)
                {
                    if (pNextPumpData.m_position.ContainsKey(pPathIndex))
                    {
                        return;
                    }
                    pPumpIndex++;
                    pNextPumpData.mPath.Add(pPathIndex);
                    pNextPumpData.m_position.Add(pPathIndex, new List<int>() { pPumpIndex });
                    pFormerPump.Add(pNextPumpData);
                    List<Pump> tempFormerPump = new List<Pump>();
                    for (int i = 0; i < pFormerPump.Count; i++)
                    {
                        tempFormerPump.Add(pFormerPump[i]);
                    }
                    // Entering at Right or Left, the first turn goes toward row + 1 under the
                    // current id and the second toward row - 1.
                    CheckNextPump(PumpDirType.Top, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row + 1, pNextPumpData.column));
                    m_pathIndex++;
                    for (int i = tempFormerPump.Count - 1; i >= 0; i--)
                    {
                        if (!tempFormerPump[i].m_position.ContainsKey(m_pathIndex))
                        {
                            tempFormerPump[i].mPath.Add(m_pathIndex);
                            tempFormerPump[i].m_position.Add(m_pathIndex, new List<int>() { pPumpIndex - tempFormerPump.Count + i });
                        }
                        else
                        {
                            tempFormerPump[i].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + i);
                        }
                    }
                    CheckNextPump(PumpDirType.Bottom, m_pathIndex, pPumpIndex, tempFormerPump, CheckIfPumpExist(pNextPumpData.row - 1, pNextPumpData.column));
                }
                break;
        }
    }

    /// <summary>
    /// Finds children by name; the load methods and the win flow need m_PumpPanel and m_Mask set,
    /// so Init calls this before any level loads.
    /// </summary>
    public void FindView()
    {
        m_PumpPanel = transform.Find("PumpPanel");
        m_Mask = transform.Find("mask").gameObject;
    }

    private void SetMaskActive(bool pActive)
    {
        m_Mask.SetActive(pActive);
    }
    #endregion

    #region 注册各种界面事件
    /// <summary>
    /// Init calls this once, guarded by viewFlag; it registers nothing.
    /// </summary>
    public void AddEventListener()
    {

    }
    #endregion
    #region 移除各种界面事件
    public void Dispose()
    {
    }
    #endregion
}
