/*
 * Generates random pump boards in a loop, traces every water route from the start pump to the end
 * pump, and appends boards whose shortest route is long enough into one of five tier files.
 * SelfGenLoadLevel places pumps from DataSelfGenerate.result into WPProxy's grid. IsGameWin waits,
 * clears route data and starts the recursive trace through StartCheckWin, CheckNextPump and
 * RecursionMainAI, which numbers routes and stores each pump's step numbers per route in
 * m_position. GetEndPumpShortPath and FindPathPipes pick and order the shortest route,
 * GetAvailLevel assigns a tier and RecordGenData writes the file. IsGameWin then starts the next
 * board, until every tier is full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using WaterPump;

/// <summary>
/// Tier counters live across all rounds of the generation loop, while route data and the start and
/// end pumps are reset by IsGameWin at the start of each round.
/// </summary>
public class AutoRunManager : Singleton<AutoRunManager>, IManagerHandler
{
	/// <summary>
	/// Indexed by the first comma field of a board cell minus one, so a field value of 1 selects
	/// element 0 and 3 selects element 2.
	/// </summary>
	public GameObject[] m_PumpPrefabs;

	/// <summary>
	/// Objects instantiated for the current board; SelfGenLoadLevel destroys all of them before the
	/// next board is built.
	/// </summary>
	private List<GameObject> m_PumpPrefabList = new List<GameObject>();

	/// <summary>
	/// Board grid indexed [row][column], refreshed from WPProxy; cells without a pump hold null and
	/// are skipped by every scan.
	/// </summary>
	private WaterPump.Pump[][] m_PumpData = new WaterPump.Pump[][]
	{
	};

	/// <summary>
	/// Set by the scan in IsGameWin; if the grid held several start pumps, the last one in
	/// row-major order would be kept.
	/// </summary>
	private Pump m_startPump;

	private Pump m_endPump;

	/// <summary>
	/// Tier returned by the latest GetAvailLevel call, or -1 when that board was rejected.
	/// </summary>
	private int m_availLevel = -1;

	/// <summary>
	/// Level number within the tier, handed to RecordGenData for the comment after the written
	/// board.
	/// </summary>
	private int m_whichLevel = -1;

	private int m_minDailyChangePumps;

	private int m_maxDailyChangePumps;

	[HideInInspector]
	private int m_currentAutoGenLevel = 1;

	[HideInInspector]
	private int m_currAutoGenLevelCount = 1;

	/// <summary>
	/// Levels recorded so far per tier, keyed 1 to 5; each counter stops at 100.
	/// </summary>
	private Dictionary<int, int> m_levelDic = new Dictionary<int, int>();

	/// <summary>
	/// Used as a set of full tiers, so each tier adds to m_fullLevelCount only once however many
	/// boards arrive after it fills.
	/// </summary>
	private Dictionary<int, int> m_fullLevelDic = new Dictionary<int, int>();

	private int m_fullLevelCount;

	/// <summary>
	/// After FindPathPipes, holds the chosen route's pumps sorted by step number.
	/// </summary>
	private List<Pump> m_WinPumpData = new List<Pump>();

	/// <summary>
	/// Highest route number handed out this round; route 1 is the one seeded by StartCheckWin, and
	/// every split at a curve pump opens the next number.
	/// </summary>
	private int m_pathIndex = 1;

	/// <summary>
	/// Becomes true once all five tiers are full; IsGameWin then stops scheduling new boards.
	/// </summary>
	private bool m_isOver;

	/// <summary>
	/// Text of the string[][] literal built for one board in RecordGenData.
	/// </summary>
	private StringBuilder m_pumpData;

	private StringBuilder m_pumpClassData;

	private string m_tempString;

	private string[] m_tempStringArray;

	/// <summary>
	/// Step numbers of the start and end pump on the chosen route; together they bound the ordering
	/// loop in FindPathPipes.
	/// </summary>
	private int m_startCompareIndex;

	private int m_endCompareIndex;

	private PumpDirType m_DefaultDirType;

	/// <summary>
	/// Guards the one-time view lookup and listener setup in Init.
	/// </summary>
	private bool _viewFlag;

	public bool viewFlag
	{
		get
		{
			return _viewFlag;
		}
		set
		{
			_viewFlag = value;
		}
	}

	/// <summary>
	/// Parent transform for instantiated pumps, located by FindView.
	/// </summary>
	private Transform m_PumpPanel;

	//Auto gen pump which have at least 1 path
	public void SelfGenLoadLevel(int level = 1)
	{
		Singleton<WPProxy>.Instance.ClearAutoPumpData();
		for (int i = 0; i < m_PumpPrefabList.Count; i++)
		{
			Destroy(m_PumpPrefabList[i]);
		}
		m_PumpPrefabList.Clear();
		// GenNewLevel fills DataSelfGenerate.result, whose comma-separated cell strings are read
		// here and later written verbatim by RecordGenData.
		Singleton<DataSelfGenerate>.Instance.GenNewLevel();
		for (int i = 0; i < DataSelfGenerate.result.Length; i++)
		{
			for (int j = 0; j < DataSelfGenerate.result[i].Length; j++)
			{
				CheckPumpState(DataSelfGenerate.result[i][j], i, j);
			}
		}
		m_PumpData = Singleton<WPProxy>.Instance.GetAutoPumpData();
		StartCoroutine(IsGameWin());
	}

	//new pump generating
	private void CheckPumpState(string state, int row, int column)
	{
		var array = state.Split(new char[]{ ',' });
		if (array == null)
		{
			return;
		}
		int value;
		if (int.TryParse(array[0], out value) && value != -1)
		{
			GameObject gameObject = Instantiate(m_PumpPrefabs[value - 1], Vector3.zero, Quaternion.identity);
			gameObject.transform.SetParent(m_PumpPanel);
			m_PumpPrefabList.Add(gameObject);
			Pump component = gameObject.GetComponent<Pump>();
			if (component != null)
			{
				value = 0;
				// When the rotation field does not parse, value stays 0 after TryParse and the
				// rotation is left unchanged.
				if (int.TryParse(array[2], out value))
				{
					component.m_currRotateState = value - 1;
				}
				component.row = row;
				component.column = column;
				// Go runs only after row, column and rotation are assigned. Every placed pump
				// starts with m_isChose true; FindPathPipes later turns it off for pumps not on
				// the chosen route.
				component.Go();
				component.m_isChose = true;
				Singleton<WPProxy>.Instance.AddAutoPumpData(component, row, column);
			}
		}
	}

	//logical module
	private IEnumerator IsGameWin()
	{
		// Because of this wait each board takes at least one second, and the loop never recurses
		// synchronously: SelfGenLoadLevel at the end starts a fresh coroutine.
		yield return new WaitForSeconds(1f);
		m_PumpData = Singleton<WPProxy>.Instance.GetAutoPumpData();
		m_DefaultDirType = PumpDirType.None;
		m_pathIndex = 1;
		m_startPump = null;
		m_endPump = null;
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
					else if (m_PumpData[i][j].m_type == PumpType.EndPump)
					{
						m_endPump = m_PumpData[i][j];
					}
					// Route data must be empty before tracing, since StartCheckWin calls
					// m_position.Add(1, ...) on the start pump and that would throw on a duplicate
					// key; stale steps would also skew the length comparison.
					m_PumpData[i][j].m_position.Clear();
					m_PumpData[i][j].mPath.Clear();
					m_PumpData[i][j].m_rotateVisitedCount = 0;
				}
			}
		}
		// Needs a start pump in the grid. Its return value is not used; the trace's results are
		// read afterwards from the end pump's m_position.
		StartCheckWin(m_startPump, true);
		var shortPath = GetEndPumpShortPath();
		if(!m_isOver){
			if(shortPath!=null){
				// The ordered route includes the start and end pumps, so Count - 2 is the number
				// of pumps between them; for example 14 entries give 12 pumps, which GetAvailLevel
				// puts in tier 1.
				m_availLevel = GetAvailLevel(shortPath.Count - 2, out m_whichLevel);
				if(m_availLevel!=-1){
					Debug.Log ("+++++++++++++++++++++++DailyChallengeLevel:" + m_availLevel + ";m_whichLevel:" + m_whichLevel + ";m_WinPumpData.Count:" + (shortPath.Count - 2));
					RecordGenData(m_availLevel,m_whichLevel);
				}
			}
			// Runs whether or not this board was kept, so rejected boards simply lead to another
			// try.
			SelfGenLoadLevel();
		}
	}

	/// <summary>
	/// Tiers by pumps on the shortest route: below 10 is rejected, 10 to 12 is tier 1, 13 to 15
	/// tier 2, 16 to 18 tier 3, 19 to 21 tier 4, and 22 or more tier 5. Returns the tier and,
	/// through the out parameter, the board's level number in it, or -1 for both when rejected.
	/// </summary>
	private int GetAvailLevel(int pPumpsCount, out int pWhichLevel)
	{
		int pClassName = -1;
		if (pPumpsCount < 10)
		{
			pWhichLevel = -1;
			return -1;
		}
		else if (pPumpsCount < 13)
		{
			pClassName = 1;
		}
		else if (pPumpsCount < 16)
		{
			pClassName = 2;
		}
		else if (pPumpsCount < 19)
		{
			pClassName = 3;
		}
		else if (pPumpsCount < 22)
		{
			pClassName = 4;
		}
		else
		{
			pClassName = 5;
		}
		
		// A tier's first board gets level 1 and each later one increments, so level numbers run 1
		// to 100. Example: with the counter at 99 the board becomes level 100; the next board for
		// that tier is rejected and the tier is marked full.
		if (m_levelDic.ContainsKey(pClassName))
		{	
			if (m_levelDic[pClassName] < 100)
			{
				m_levelDic[pClassName]++;
			}
			else
			{
				// Each tier that fills up is counted once in m_fullLevelCount, so it ends at 5 when
				// every tier has 100 levels.
				if (!m_fullLevelDic.ContainsKey(pClassName))
				{
					m_fullLevelDic.Add(pClassName, 1);
					m_fullLevelCount += 1;
					m_isOver = m_fullLevelCount == 5;
				}
				pWhichLevel = -1;
				return -1;
			}
		}
		else
		{
			m_levelDic.Add(pClassName, 1);

		}
		pWhichLevel = m_levelDic[pClassName];
		return pClassName;
	}

	/// <summary>
	/// Inserts the current board as a string[][] literal into the tier's file under
	/// StreamingAssets; any tier value other than 1 to 5 writes nothing.
	/// </summary>
	public void RecordGenData(int pClassName, int pWhichLevel)
	{
		string fileName;
		switch (pClassName)
		{
			case 1:
				fileName = "DailyChallengeLevel1";
				break;
			case 2:
				fileName = "DailyChallengeLevel2";
				break;
			case 3:
				fileName = "DailyChallengeLevel3";
				break;
			case 4:
				fileName = "DailyChallengeLevel4";
				break;
			case 5:
				fileName = "DailyChallengeLevel5";
				break;
			default:
				return;
		}
		//create the string[][] var in class
		m_pumpData = new StringBuilder();
		// Each board row becomes one new string[]{...} line with every cell quoted and followed by
		// a comma, as a C# array initializer allows.
		m_pumpData.AppendLine();
		m_pumpData.Append("\t\tnew string[][]\n\t\t{\n");
		string[][] tempData=DataSelfGenerate.result;
		for(int i=0;i<tempData.Length;i++){
			m_pumpData.Append("\t\t\tnew string[]{");
			for(int j=0;j<tempData[i].Length;j++){
				m_pumpData.Append("\""+tempData[i][j]+"\",");
			}
			m_pumpData.Append("},\n");
		}
		m_pumpData.Append("\t\t},//"+pWhichLevel+"关哦");
		//add the string[][] var content to class file
		m_pumpClassData = new StringBuilder();
		// The file must already exist, since FileMode.Open does not create it, and must contain
		// the marker character; with no marker the split yields one part and reading index 1
		// throws.
		using (FileStream fileStream = new FileStream(Application.streamingAssetsPath+"/"+fileName+".cs",FileMode.Open)) {
			using (StreamReader reader = new StreamReader(fileStream)) {
				m_tempString = reader.ReadToEnd();
				// Only the text before the first marker and between the first and second markers
				// is written back, so the file is expected to hold the marker exactly once.
				m_tempStringArray = m_tempString.Split('哦');
				m_pumpClassData.Append(m_tempStringArray[0]);
				m_pumpClassData.Append(m_pumpData.ToString());
				m_pumpClassData.Append(m_tempStringArray[1]);
				reader.Close();
			}
			fileStream.Close();
		}
		// FileMode.Create truncates the file before the rebuilt text is written; WriteLine appends
		// a line break at the end on each write.
		using (FileStream fileStream = new FileStream(Application.streamingAssetsPath+"/"+fileName+".cs",FileMode.Create)) {
			using (StreamWriter writer = new StreamWriter(fileStream,Encoding.UTF8)) {
				writer.WriteLine(m_pumpClassData);
				writer.Flush();
				writer.Close();
			}
			fileStream.Close();
		}
	}

	/// <summary>
	/// Route length is the end pump's first step minus the start pump's first step on the same
	/// route number; the smallest wins and ties keep the first one enumerated. Example: end {1:[9],
	/// 4:[7]} and start {1:[1], 4:[0]} give 8 and 7, so route 4. Returns null when no end pump
	/// exists, it was never reached, or no route is shared with the start.
	/// </summary>
	public List<Pump> GetEndPumpShortPath()
	{
		if (m_endPump == null || m_endPump.m_position.Count == 0)
		{
			return null;
		}
		int shortestLength = -1;
		bool isFirst = true;
		int pPathIndex = -1;
		foreach (var pair in m_endPump.m_position)
		{
			if (isFirst)
			{
				if (pair.Value.Count != 0)
				{
					if (m_startPump.m_position.ContainsKey(pair.Key) && m_startPump.m_position[pair.Key].Count != 0)
					{
						shortestLength = pair.Value[0] - m_startPump.m_position[pair.Key][0];
						pPathIndex = pair.Key;
						isFirst = false;
					}
				}
			}
			else if (pair.Value.Count != 0)
			{
				if (m_startPump.m_position.ContainsKey(pair.Key))
				{
					if (m_startPump.m_position[pair.Key].Count != 0)
					{
						if (pair.Value[0] - m_startPump.m_position[pair.Key][0] < shortestLength)
						{
							shortestLength = pair.Value[0] - m_startPump.m_position[pair.Key][0];
							pPathIndex = pair.Key;
						}
					}
				}
			}
		}
		if (pPathIndex != -1)
		{
			return FindPathPipes(pPathIndex);
		}
		return null;
	}

	/// <summary>
	/// Works in two passes: the first collects every pump carrying the route number and records the
	/// start and end steps, the second sorts them by step.
	/// </summary>
	private List<Pump> FindPathPipes(int pPathIndex)
	{
		m_PumpData = Singleton<WPProxy>.Instance.GetAutoPumpData();
		m_WinPumpData.Clear();
		for (int i = 0; i < m_PumpData.Length; i++)
		{
			for (int j = 0; j < m_PumpData[i].Length; j++)
			{
				if (m_PumpData[i][j] != null && m_PumpData[i][j].m_position.ContainsKey(pPathIndex))
				{
					if (m_PumpData[i][j].m_type == PumpType.StartPump)
					{
						m_startCompareIndex = m_PumpData[i][j].m_position[pPathIndex][0];
					}
					else if (m_PumpData[i][j].m_type == PumpType.EndPump)
					{
						m_endCompareIndex = m_PumpData[i][j].m_position[pPathIndex][0];
					}
					// The selection is stored on the pumps and the grid is written back to
					// WPProxy, so pumps off the route end up with m_isChose false.
					m_PumpData[i][j].m_isChose = true;
					m_WinPumpData.Add(m_PumpData[i][j]);
				}
				else if (m_PumpData[i][j] != null)
				{
					m_PumpData[i][j].m_isChose = false;
				}
			}
		}
		Singleton<WPProxy>.Instance.SetAutoPumpData(m_PumpData);
		if (m_WinPumpData == null)
		{
			return null;
		}
		List<Pump> list = new List<Pump>();
		// For each step from the start's to the end's, every route pump holding that step is
		// appended; a DoubleLine or DoubleCurve crossed twice on one route has two steps and
		// appears twice.
		for (int x = m_startCompareIndex; x <= m_endCompareIndex; x++)
		{
			for (int i = 0; i < m_WinPumpData.Count; i++)
			{
				List<int> steps = m_WinPumpData[i].m_position[pPathIndex];
				for (int y = 0; y < steps.Count; y++)
				{
					if (x == steps[y])
					{
						list.Add(m_WinPumpData[i]);
					}
				}
			}
		}
		m_WinPumpData = list;
		return m_WinPumpData;
	}

	/// <summary>
	/// Only when isAI is set does it seed route 1 with the start pump at step 1. It then moves to
	/// the neighbour on the start's first exit side, where Top means row - 1 and Left means column
	/// - 1; the direction passed on is the side of the neighbour the water enters, the opposite of
	/// the exit. Any other first direction traces nothing and returns false.
	/// </summary>
	private bool StartCheckWin(Pump pStartPump, bool isAI = true)
	{
		if (isAI)
		{
			pStartPump.mPath.Add(1);
			pStartPump.m_position.Add(1, new List<int> { 1 });
		}
		switch (pStartPump.m_dirType[0])
		{
			case PumpDirType.Top:
				return CheckNextPump(PumpDirType.Bottom, 1, 1, new List<Pump> { pStartPump }, CheckIfPumpExist(pStartPump.row - 1, pStartPump.column), isAI);
			case PumpDirType.Right:
				return CheckNextPump(PumpDirType.Left, 1, 1, new List<Pump> { pStartPump }, CheckIfPumpExist(pStartPump.row, pStartPump.column + 1), isAI);
			case PumpDirType.Bottom:
				return CheckNextPump(PumpDirType.Top, 1, 1, new List<Pump> { pStartPump }, CheckIfPumpExist(pStartPump.row + 1, pStartPump.column), isAI);
			case PumpDirType.Left:
				return CheckNextPump(PumpDirType.Right, 1, 1, new List<Pump> { pStartPump }, CheckIfPumpExist(pStartPump.row, pStartPump.column - 1), isAI);
		}
		return false;
	}

	/// <summary>
	/// A null result is treated by CheckNextPump as a dead end.
	/// </summary>
	private Pump CheckIfPumpExist(int pRow, int pColumn)
	{
		return Singleton<WPProxy>.Instance.CheckIfAutoPumpDataExist(pRow, pColumn);
	}

	/// <summary>
	/// A missing cell or a start pump ends the branch. An end pump gets the next step number on the
	/// route, appended if reached again on that route, and returns true. Any other pump continues
	/// through RecursionMainAI and returns false even if that branch later reaches the end, so
	/// success is read from the end pump's data.
	/// </summary>
	private bool CheckNextPump(PumpDirType pExDirType, int pPathIndex, int pPumpIndex, List<Pump> pFormerPump, Pump pNextPumpData, bool isAI = true)
	{
		if (pNextPumpData == null || pNextPumpData.m_type == PumpType.StartPump)
		{
			return false;
		}
		if (pNextPumpData.m_type == PumpType.EndPump)
		{
			if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
			{
				pNextPumpData.m_position.Add(pPathIndex, new List<int> { ++pPumpIndex });
			}
			else
			{
				pNextPumpData.m_position[pPathIndex].Add(++pPumpIndex);
			}
			pNextPumpData.mPath.Add(pPathIndex);
			return true;
		}
		else
		{
			RecursionMainAI(pExDirType, pPathIndex, pPumpIndex, pFormerPump, pNextPumpData);
			return false;
		}
	}

	/// <summary>
	/// pExDirType is the side the water enters. Each accepted visit increments the step, records it
	/// under the route number, appends the pump to pFormerPump and moves on. SingleLine and
	/// SingleCurve accept one visit per route, DoubleLine and DoubleCurve two, which is what bounds
	/// the recursion.
	/// </summary>
	private void RecursionMainAI(PumpDirType pExDirType, int pPathIndex, int pPumpIndex, List<Pump> pFormerPump, Pump pNextPumpData)
	{
		switch (pNextPumpData.m_type)
		{
			// Straight pieces exit on the opposite side and pass the same entry direction on:
			// entering from Top moves to row + 1, from Left to column + 1.
			case PumpType.SingleLine:
			case PumpType.DoubleLine:
			{
				if (pExDirType == PumpDirType.Top)
				{
					if (pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						if (pNextPumpData.m_type == PumpType.SingleLine)
						{
							return;
						}
						if (pNextPumpData.m_position[pPathIndex].Count >= 2)
						{
							return;
						}
					}
					// Example: a pump reached from a pump at step 4 records step 5 and hands 5 to
					// the next call.
					pPumpIndex++;
					if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						pNextPumpData.mPath.Add(pPathIndex);
						pNextPumpData.m_position.Add(pPathIndex, new List<int> { pPumpIndex });
					}
					else
					{
						pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
					}
					pFormerPump.Add(pNextPumpData);
					CheckNextPump(PumpDirType.Top, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row + 1, pNextPumpData.column), true);
					return;
				}
				if (pExDirType == PumpDirType.Bottom)
				{
					if (pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						if (pNextPumpData.m_type == PumpType.SingleLine)
						{
							return;
						}
						if (pNextPumpData.m_position[pPathIndex].Count >= 2)
						{
							return;
						}
					}
					pPumpIndex++;
					if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						pNextPumpData.mPath.Add(pPathIndex);
						pNextPumpData.m_position.Add(pPathIndex, new List<int> { pPumpIndex });
					}
					else
					{
						pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
					}
					pFormerPump.Add(pNextPumpData);
					CheckNextPump(PumpDirType.Bottom, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row - 1, pNextPumpData.column), true);
					return;
				}
				if (pExDirType == PumpDirType.Right)
				{
					if (pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						if (pNextPumpData.m_type == PumpType.SingleLine)
						{
							return;
						}
						if (pNextPumpData.m_position[pPathIndex].Count >= 2)
						{
							return;
						}
					}
					pPumpIndex++;
					if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						pNextPumpData.mPath.Add(pPathIndex);
						pNextPumpData.m_position.Add(pPathIndex, new List<int> { pPumpIndex });
					}
					else
					{
						pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
					}
					pFormerPump.Add(pNextPumpData);
					CheckNextPump(PumpDirType.Right, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column - 1), true);
					return;
				}
				if (pExDirType == PumpDirType.Left)
				{
					if (pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						if (pNextPumpData.m_type == PumpType.SingleLine)
						{
							return;
						}
						if (pNextPumpData.m_position[pPathIndex].Count >= 2)
						{
							return;
						}
					}
					pPumpIndex++;
					if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						pNextPumpData.mPath.Add(pPathIndex);
						pNextPumpData.m_position.Add(pPathIndex, new List<int> { pPumpIndex });
					}
					else
					{
						pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
					}
					pFormerPump.Add(pNextPumpData);
					CheckNextPump(PumpDirType.Left, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column + 1), true);
					return;
				}
				break;
			}
			// Explores both perpendicular exits, the first on the current route and the second on
			// a newly numbered route. Entering from Top tries column + 1 then column - 1; from
			// Bottom the reverse; from Right row - 1 then row + 1; from Left the reverse.
			case PumpType.DoubleCurve:
			{
				if (pExDirType == PumpDirType.Top)
				{
					if (pNextPumpData.m_position.ContainsKey(pPathIndex) && pNextPumpData.m_position[pPathIndex].Count >= 2)
					{
						return;
					}
					pPumpIndex++;
					if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						pNextPumpData.mPath.Add(pPathIndex);
						pNextPumpData.m_position.Add(pPathIndex, new List<int> { pPumpIndex });
					}
					else
					{
						pNextPumpData.m_position[pPathIndex].Add(pPumpIndex);
					}
					pFormerPump.Add(pNextPumpData);
					// Copied after this pump is appended but before the first turn extends
					// pFormerPump, so it holds exactly the pumps up to this one and seeds the new
					// route.
					List<Pump> tempFormerPump = new List<Pump>();
					for (int i = 0; i < pFormerPump.Count; i++)
					{
						tempFormerPump.Add(pFormerPump[i]);
					}
					// A nonzero m_rotateVisitedCount means this pump's first turn is still being
					// explored higher in the recursion, so a nested visit explores that turn only
					// and opens no new route. m_visitedRotateState of 1 means the second turn is
					// in progress higher up, so a nested visit skips the first turn and opens its
					// own route for the second.
					if (pNextPumpData.m_visitedRotateState == 0)
					{
						pNextPumpData.m_rotateVisitedCount++;
						CheckNextPump(PumpDirType.Left, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column + 1), true);
						pNextPumpData.m_rotateVisitedCount--;
					}
					if (pNextPumpData.m_rotateVisitedCount == 0)
					{
						m_pathIndex++;
						for (int j = tempFormerPump.Count - 1; j >= 0; j--)
						{
							if (!tempFormerPump[j].m_position.ContainsKey(m_pathIndex))
							{
								tempFormerPump[j].mPath.Add(m_pathIndex);
								// Steps on the new route are pPumpIndex - Count + j. Example:
								// pPumpIndex 5 with 5 copied pumps gives the start pump step 0 and
								// this pump step 4, keeping the gaps between steps.
								tempFormerPump[j].m_position.Add(m_pathIndex, new List<int> { pPumpIndex - tempFormerPump.Count + j });
							}
							else
							{
								tempFormerPump[j].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + j);
							}
						}
						pPathIndex = m_pathIndex;
						pFormerPump = tempFormerPump;
						pNextPumpData.m_visitedRotateState = 1;
					}
					if (pNextPumpData.m_visitedRotateState == 1)
					{
						CheckNextPump(PumpDirType.Right, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column - 1), true);
						// Cleared after the second turn so a later visit on another route can
						// explore both turns again.
						pNextPumpData.m_visitedRotateState = 0;
						return;
					}
				}
				else if (pExDirType == PumpDirType.Bottom)
				{
					if (pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						if (pNextPumpData.m_type == PumpType.SingleCurve)
						{
							return;
						}
						if (pNextPumpData.m_position[pPathIndex].Count >= 2)
						{
							return;
						}
					}
					pPumpIndex++;
					if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						pNextPumpData.mPath.Add(pPathIndex);
						pNextPumpData.m_position.Add(pPathIndex, new List<int> { pPumpIndex });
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
						CheckNextPump(PumpDirType.Right, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column - 1), true);
						pNextPumpData.m_rotateVisitedCount--;
					}
					if (pNextPumpData.m_rotateVisitedCount == 0)
					{
						m_pathIndex++;
						for (int j = tempFormerPump.Count - 1; j >= 0; j--)
						{
							if (!tempFormerPump[j].m_position.ContainsKey(m_pathIndex))
							{
								tempFormerPump[j].mPath.Add(m_pathIndex);
								tempFormerPump[j].m_position.Add(m_pathIndex, new List<int> { pPumpIndex - tempFormerPump.Count + j });
							}
							else
							{
								tempFormerPump[j].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + j);
							}
						}
						pPathIndex = m_pathIndex;
						pFormerPump = tempFormerPump;
						pNextPumpData.m_visitedRotateState = 1;
					}
					if (pNextPumpData.m_visitedRotateState == 1)
					{
						CheckNextPump(PumpDirType.Left, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column + 1), true);
						pNextPumpData.m_visitedRotateState = 0;
						return;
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
						if (pNextPumpData.m_position[pPathIndex].Count >= 2)
						{
							return;
						}
					}
					pPumpIndex++;
					if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						pNextPumpData.mPath.Add(pPathIndex);
						pNextPumpData.m_position.Add(pPathIndex, new List<int> { pPumpIndex });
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
						CheckNextPump(PumpDirType.Bottom, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row - 1, pNextPumpData.column), true);
						pNextPumpData.m_rotateVisitedCount--;
					}
					if (pNextPumpData.m_rotateVisitedCount == 0)
					{
						m_pathIndex++;
						for (int j = tempFormerPump.Count - 1; j >= 0; j--)
						{
							if (!tempFormerPump[j].m_position.ContainsKey(m_pathIndex))
							{
								tempFormerPump[j].mPath.Add(m_pathIndex);
								tempFormerPump[j].m_position.Add(m_pathIndex, new List<int> { pPumpIndex - tempFormerPump.Count + j });
							}
							else
							{
								tempFormerPump[j].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + j);
							}
						}
						pPathIndex = m_pathIndex;
						pFormerPump = tempFormerPump;
						pNextPumpData.m_visitedRotateState = 1;
					}
					if (pNextPumpData.m_visitedRotateState == 1)
					{
						CheckNextPump(PumpDirType.Top, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row + 1, pNextPumpData.column), true);
						pNextPumpData.m_visitedRotateState = 0;
						return;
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
						if (pNextPumpData.m_position[pPathIndex].Count >= 2)
						{
							return;
						}
					}
					pPumpIndex++;
					if (!pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						pNextPumpData.mPath.Add(pPathIndex);
						pNextPumpData.m_position.Add(pPathIndex, new List<int> { pPumpIndex });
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
						CheckNextPump(PumpDirType.Top, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row + 1, pNextPumpData.column), true);
						pNextPumpData.m_rotateVisitedCount--;
					}
					if (pNextPumpData.m_rotateVisitedCount == 0)
					{
						m_pathIndex++;
						for (int j = tempFormerPump.Count - 1; j >= 0; j--)
						{
							if (!tempFormerPump[j].m_position.ContainsKey(m_pathIndex))
							{
								tempFormerPump[j].mPath.Add(m_pathIndex);
								tempFormerPump[j].m_position.Add(m_pathIndex, new List<int> { pPumpIndex - tempFormerPump.Count + j });
							}
							else
							{
								tempFormerPump[j].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + j);
							}
						}
						pPathIndex = m_pathIndex;
						pFormerPump = tempFormerPump;
						pNextPumpData.m_visitedRotateState = 1;
					}
					if (pNextPumpData.m_visitedRotateState == 1)
					{
						CheckNextPump(PumpDirType.Bottom, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row - 1, pNextPumpData.column), true);
						pNextPumpData.m_visitedRotateState = 0;
						return;
					}
				}
				break;
			}
			// Accepted once per route, and every accepted visit splits: one turn continues the
			// current route, then a new route with a copy of the pumps so far takes the other
			// turn. Entering from Top or Bottom tries column + 1 then column - 1; from Right or
			// Left row + 1 then row - 1.
			case PumpType.SingleCurve:
			{
				if (pExDirType == PumpDirType.Top || pExDirType == PumpDirType.Bottom)
				{
					if (pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						return;
					}
					pPumpIndex++;
					pNextPumpData.mPath.Add(pPathIndex);
					pNextPumpData.m_position.Add(pPathIndex, new List<int> { pPumpIndex });
					pFormerPump.Add(pNextPumpData);
					List<Pump> tempFormerPump = new List<Pump>();
					for (int i = 0; i < pFormerPump.Count; i++)
					{
						tempFormerPump.Add(pFormerPump[i]);
					}
					CheckNextPump(PumpDirType.Left, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column + 1), true);
					// The shared counter is advanced only after the first turn returns, so route
					// numbers opened inside that turn are never reused here.
					m_pathIndex++;
					for (int i = tempFormerPump.Count - 1; i >= 0; i--)
					{
						if (!tempFormerPump[i].m_position.ContainsKey(m_pathIndex))
						{
							tempFormerPump[i].mPath.Add(m_pathIndex);
							tempFormerPump[i].m_position.Add(m_pathIndex, new List<int> { pPumpIndex - tempFormerPump.Count + i });
						}
						else
						{
							tempFormerPump[i].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + i);
						}
					}
					CheckNextPump(PumpDirType.Right, m_pathIndex, pPumpIndex, tempFormerPump, CheckIfPumpExist(pNextPumpData.row, pNextPumpData.column - 1), true);
					return;
				}
				if (pExDirType == PumpDirType.Right || pExDirType == PumpDirType.Left)
				{
					if (pNextPumpData.m_position.ContainsKey(pPathIndex))
					{
						return;
					}
					pPumpIndex++;
					pNextPumpData.mPath.Add(pPathIndex);
					pNextPumpData.m_position.Add(pPathIndex, new List<int> { pPumpIndex });
					pFormerPump.Add(pNextPumpData);
					List<Pump> tempFormerPump = new List<Pump>();
					for (int i = 0; i < pFormerPump.Count; i++)
					{
						tempFormerPump.Add(pFormerPump[i]);
					}
					CheckNextPump(PumpDirType.Top, pPathIndex, pPumpIndex, pFormerPump, CheckIfPumpExist(pNextPumpData.row + 1, pNextPumpData.column), true);
					m_pathIndex++;
					for (int i = tempFormerPump.Count - 1; i >= 0; i--)
					{
						if (!tempFormerPump[i].m_position.ContainsKey(m_pathIndex))
						{
							tempFormerPump[i].mPath.Add(m_pathIndex);
							tempFormerPump[i].m_position.Add(m_pathIndex, new List<int> { pPumpIndex - tempFormerPump.Count + i });
						}
						else
						{
							tempFormerPump[i].m_position[m_pathIndex].Add(pPumpIndex - tempFormerPump.Count + i);
						}
					}
					CheckNextPump(PumpDirType.Bottom, m_pathIndex, pPumpIndex, tempFormerPump, CheckIfPumpExist(pNextPumpData.row - 1, pNextPumpData.column), true);
					return;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Only the first call looks up the view and registers listeners, guarded by viewFlag; every
	/// call starts a generation round.
	/// </summary>
	public void Init()
	{
		if (!viewFlag)
		{
			viewFlag = true;
			FindView();
			AddEventListener();
		}
		SelfGenLoadLevel();
	}

	public void FindView()
	{
		// Searches direct children for one named PumpPanel; Transform.Find returns null when none
		// matches.
		m_PumpPanel = transform.Find("PumpPanel");
	}

	public void AddEventListener()
	{
	}

	public void Dispose()
	{
	}
}
