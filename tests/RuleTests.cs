/*
 * Tests check the game's rules directly: the solver's route and spare pumps, winning poses and
 * ComparePipe, tap scoring and stars, and that every level connects. They also cover piece
 * rotation, the panel stack, the rating counter, the guides set by the max level, the daily result
 * string and named timers. Most tests call members of the board, game and panel singletons instead
 * of clicking.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WaterPump;
using Xunit;

/// <summary>The rules the game rests on: solver, poses, score, panel stack, counters and timers.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Joins pumps as "row,column" pairs separated by spaces, in the order given.
    /// </summary>
    private static string Cells(IEnumerable<Pump> pumps)
    {
        return string.Join(" ", pumps.Select(p => p.row + "," + p.column));
    }

    [Fact]
    public void SolverPicksTheShortestRouteInStepOrderAndMarksTheSparePipes()
    {
        Start("HowManyFixedLevel=3", "ReadyLevel3=0");
        Play(1);
        // Level 1's route runs from 1,1 down and right to 5,3 over seven cells.
        Assert.Equal("1,1 2,1 3,1 3,2 3,3 4,3 5,3", Cells(Route));

        Run("click SecondPagePanel/back_Button", "click " + Levels + "3/bg_Image", "wait 1.5");
        Pump[] pumps = Pumps();
        Assert.Equal(PumpType.StartPump, Route[0].m_type);
        Assert.Equal(PumpType.EndPump, Route.Last().m_type);
        // Sorting both lists by row*6+column compares them as sets, so the chosen pumps must be
        // exactly the route. Level 3 leaves two spare pumps.
        Assert.Equal(pumps.Where(p => p.m_isChose).OrderBy(p => p.row * 6 + p.column), Route.OrderBy(p => p.row * 6 + p.column));
        Assert.Equal(2, pumps.Count(p => !p.m_isChose));
        // Neighbouring route pumps must be one cell apart, and the side a step leaves by must be
        // the side the next step enters by.
        for (int i = 1; i < Route.Count; i++)
        {
            Assert.Equal(1, System.Math.Abs(Route[i].row - Route[i - 1].row) + System.Math.Abs(Route[i].column - Route[i - 1].column));
            Board.GetNextAnimDir(i - 1, out _, out int leaves);
            Board.GetNextAnimDir(i, out int enters, out _);
            Assert.Equal(leaves, enters);
        }
    }

    [Fact]
    public void WinningPosesFollowTheRouteAndComparePipeTellsWhenItTurnedOne()
    {
        Start("HowManyFixedLevel=3");
        Play(1);
        // The five pipes after the start win in states 1, 0, 0, 2, 1. ComparePipe returns true
        // when it turns the middle pump into its winning pose, here to 0 and then 2. A later call
        // on a pose already set returns false.
        Assert.Equal(new[] { 1, 0, 0, 2, 1 }, Route.Skip(1).Take(5).Select(p => p.m_winRotateState));
        Assert.True(Board.ComparePipe(Route[1], Route[2], Route[3]));
        Assert.Equal(0, Route[2].m_currRotateState);
        Assert.False(Board.ComparePipe(Route[1], Route[2], Route[3]));
        Assert.True(Board.ComparePipe(Route[3], Route[4], Route[5]));
        Assert.Equal(2, Route[4].m_currRotateState);
        Assert.False(Board.ComparePipe(Route[5], Route[4], Route[3]));
    }

    [Fact]
    public void ScoreFallsWithTapsBeyondTheStandardAndSetsTheStars()
    {
        Start("HowManyFixedLevel=3");
        Play(1);
        BattleUIPanelManager battle = Singleton<BattleUIPanelManager>.Instance;
        Pump pipe = Route[1];
        int[] stars = new int[31];
        float[] fill = new float[31];
        // Thirty taps on the first route pipe record the stars and the meter after each tap. At 11
        // taps the level still has three stars, 12 to 16 taps give two, and from 17 taps one. At
        // 30 taps the score would be -8, but the meter stays at 1/15.
        for (int taps = 1; taps <= 30; taps++)
        {
            Run("pump " + pipe.row + " " + pipe.column);
            stars[taps] = battle.GetCurrGetStar;
            fill[taps] = Find<UnityEngine.UI.Image>("BattleUIPanel/topPanel/score_liquid").fillAmount;
        }
        // Seven taps turn level 1 into its route, so 7 + 15 - taps out of 15 is the score.
        Assert.Equal(1f, fill[7]);
        Assert.Equal(11f / 15f, fill[11], 4);
        Assert.Equal(3, stars[11]);
        Assert.Equal(2, stars[12]);
        Assert.Equal(2, stars[16]);
        Assert.Equal(1, stars[17]);
        Assert.Equal(1f / 15f, fill[30], 4);
        // At one star only the first star image in the top panel is lit.
        Assert.False(Player.Canvas.Find("BattleUIPanel/topPanel/image_2/star2").gameObject.activeSelf);
        Assert.True(Player.Canvas.Find("BattleUIPanel/topPanel/image_1/star1").gameObject.activeSelf);
    }

    [Fact]
    public void EveryLevelConnectsInItsWinningPosesAndNotAtTheStart()
    {
        // No level may be won as loaded. Each must win once every non-start route pump is set to
        // its winning state. CheckPumpDirType refreshes the open sides after the state is written
        // directly. The real table holds 25 levels, and its first matches DataFromExcel's.
        Start("HowManyFixedLevel=30");
        Play(1);
        for (int level = 1; level <= DataFromExcelReal.levels.Count; level++)
        {
            Board.LoadLevel(level);
            Run("wait 1.5");
            Assert.False(Board.CheckIfPlayerWin(false), "level " + level);
            foreach (Pump pump in Route.Where(p => p.m_type != PumpType.StartPump))
            {
                pump.m_currRotateState = pump.m_winRotateState;
                pump.CheckPumpDirType();
            }
            Assert.True(Board.CheckIfPlayerWin(false), "level " + level);
        }
        Assert.Equal(25, DataFromExcelReal.levels.Count);
        Assert.Equal(DataFromExcel.levels[0], DataFromExcelReal.levels[0]);
    }

    [Fact]
    public void TapsTurnEachPieceThroughItsStatesAndOpenSides()
    {
        Dictionary<PumpType, string[]> sides = new Dictionary<PumpType, string[]>
        {
            { PumpType.SingleLine, new[] { "LeftAndRight", "TopAndBottom" } },
            { PumpType.DoubleLine, new[] { "TopAndBottom LeftAndRight", "TopAndBottom LeftAndRight" } },
            { PumpType.SingleCurve, new[] { "TopAndRight", "BottomAndRight", "LeftAndBottom", "TopAndLeft" } },
            { PumpType.DoubleCurve, new[] { "LeftAndBottom TopAndRight", "TopAndLeft BottomAndRight" } },
        };
        Start("HowManyFixedLevel=30");
        // Chooses, counting from 1, the first level that has both a type-2 and a type-4 cell,
        // which must bring all four piece kinds onto the board.
        int level = DataFromExcelReal.levels.FindIndex(l => l.SelectMany(r => r).Any(c => c.StartsWith("2,")) && l.SelectMany(r => r).Any(c => c.StartsWith("4,"))) + 1;
        Play(1);
        Board.LoadLevel(level);
        Run("wait 1.5");
        HashSet<PumpType> seen = new HashSet<PumpType>();
        foreach (Pump pump in Pumps().Where(p => sides.ContainsKey(p.m_type)))
        {
            seen.Add(pump.m_type);
            // Each tap moves the state up by one modulo the piece's rotate count, so a curve goes
            // 3 to 0. The open sides must match the table entry for the new state.
            for (int tap = 0; tap < pump.m_PumpRotateCount; tap++)
            {
                int state = pump.m_currRotateState;
                Run("pump " + pump.row + " " + pump.column);
                Assert.Equal((state + 1) % pump.m_PumpRotateCount, pump.m_currRotateState);
                Assert.Equal(sides[pump.m_type][pump.m_currRotateState], string.Join(" ", pump.m_dirType));
            }
        }
        Assert.Equal(4, seen.Count);
    }

    [Fact]
    public void PanelStackPushesOnlyStackTypesAndNeverPopsTheMainMenu()
    {
        Transform main = Singleton<MainUIPanelManager>.Instance.transform;
        Transform config = Singleton<ConfigUIPanelManager>.Instance.transform;
        // Popping a stack that holds only the main menu leaves it in place and keeps the menu
        // shown.
        Game.BacktoForward();
        Assert.Single(Game.m_currManagerTrans);
        Assert.True(main.gameObject.activeSelf);

        // The OnlyChangeShow push shows main without adding a stack entry. The
        // ChangeShowNoEffChangeStack push adds config on top while main stays visible, and popping
        // that type hides config again.
        Game.PushStackTrans(new List<Transform> { main, config }, new List<PushStackType> { PushStackType.OnlyChangeShow, PushStackType.ChangeShowNoEffChangeStack });
        Assert.Equal(new[] { config }, Game.m_currManagerTrans.Peek());
        Assert.True(main.gameObject.activeSelf && config.gameObject.activeSelf);
        Game.BacktoForward(new List<PushStackType> { PushStackType.ChangeShowNoEffChangeStack });
        Assert.False(config.gameObject.activeSelf);
        Assert.Single(Game.m_currManagerTrans);

        Transform levels = Singleton<FixedLevelPanelManager>.Instance.transform;
        // A plain push hides the main menu, and popping shows it again while hiding the level
        // list.
        Game.PushStackTrans(new List<Transform> { levels });
        Assert.False(main.gameObject.activeSelf);
        Game.BacktoForward();
        Assert.True(main.gameObject.activeSelf);
        Assert.False(levels.gameObject.activeSelf);
    }

    [Fact]
    public void RatingCountsTenThreeStarWinsOnceADayAndCarriesOverToTheNextDay()
    {
        // With 16 levels, the tenth call on the same day returns true and resets
        // TodayJumpRateCount. Ten more calls that day return false and set
        // IsYesterdayNeedJumpRate, so after a start dated yesterday the next call returns true
        // once. IsNeverJumpRate keeps the prompt off.
        Assert.False(Game.UpdateMyJumpRateCount());
        Start("HowManyFixedLevel=16");
        for (int i = 1; i < 10; i++)
        {
            Assert.False(Game.UpdateMyJumpRateCount());
        }
        Assert.True(Game.UpdateMyJumpRateCount());
        Assert.Equal(0, PlayerPrefs.GetInt("TodayJumpRateCount"));
        for (int i = 1; i <= 10; i++)
        {
            Assert.False(Game.UpdateMyJumpRateCount());
        }
        Assert.Equal(1, PlayerPrefs.GetInt("IsYesterdayNeedJumpRate"));

        System.DateTime yesterday = System.DateTime.Today.AddDays(-1);
        Start("LocalTime=" + yesterday.Year + "," + yesterday.Month + "," + yesterday.Day);
        Assert.True(Game.UpdateMyJumpRateCount());
        Assert.False(Game.UpdateMyJumpRateCount());
        Start("IsNeverJumpRate=0");
        Assert.False(Game.UpdateMyJumpRateCount());
    }

    [Fact]
    public void MaxLevelSetsTheGuidesAndTheRatingPrompt()
    {
        NewBieGuidePanelManager guide = Singleton<NewBieGuidePanelManager>.Instance;
        // A false flag marks the guide still due. At first only the pump and water guides are due.
        // At level 2 the hint guide is due, at 10 the blast guide is due and rating is closed, and
        // at 16 none is due and rating is open. The level is also saved.
        Assert.Equal(new[] { false, false, true, true, true }, new[] { guide._hasGuidePump, guide._hasGuideWater, guide._hasGuide4TipsTrans, guide._hasGuideExplode, guide._hasGuideAdTrans });
        Game.UpdateMyMaxLevel(2);
        Assert.Equal(new[] { true, true, false, true }, new[] { guide._hasGuidePump, guide._hasGuideWater, guide._hasGuide4TipsTrans, guide._hasGuideExplode });
        Game.UpdateMyMaxLevel(10);
        Assert.Equal(new[] { true, false, false }, new[] { guide._hasGuide4TipsTrans, guide._hasGuideExplode, Game._isJumpRateOpen });
        Game.UpdateMyMaxLevel(16);
        Assert.Equal(new[] { true, true, true }, new[] { guide._hasGuide4TipsTrans, guide._hasGuideExplode, Game._isJumpRateOpen });
        Assert.Equal(16, PlayerPrefs.GetInt("HowManyFixedLevel"));
    }

    [Fact]
    public void ChallengeResultsKeepStarsCoinsAndTheNextOpenChallenge()
    {
        Start("HowManyFixedLevel=25");
        DailyChallengePanelManager daily = Singleton<DailyChallengePanelManager>.Instance;
        Run("click MainUIPanel/DailyChallengeButton");
        // Opening the list writes the default string: entry 1 with three fields (level, stars,
        // coins) and the rest with two.
        Assert.Equal("1,0,0;2,0;3,0;4,0;5,0;", PlayerPrefs.GetString("MyChallengeResult"));
        Assert.False(daily.CheckIfAlreadyGetCoins(1));
        // Levels 0 and 6 lie outside the five and count as already paid.
        Assert.True(daily.CheckIfAlreadyGetCoins(0) && daily.CheckIfAlreadyGetCoins(6));

        daily.m_currDailyChallengeLevel = 1;
        // CheckIfUpgradeMaxLevel raises m_maxPassedLevel to 1 only once. UpdateMyChallengeResult
        // stores the stars and a reward of ten coins times the level, so level 3 pays 30 and level
        // 5 pays 50, and it opens the next entry as "2,0,0".
        daily.CheckIfUpgradeMaxLevel();
        daily.UpdateMyChallengeResult(2);
        Assert.Equal(1, daily.m_maxPassedLevel);
        Assert.Equal("1,2,10;2,0,0;3,0;4,0;5,0;", PlayerPrefs.GetString("MyChallengeResult"));
        Assert.True(daily.CheckIfAlreadyGetCoins(1));

        daily.CheckIfUpgradeMaxLevel();
        Assert.Equal(1, daily.m_maxPassedLevel);
        daily.m_currDailyChallengeLevel = 3;
        daily.UpdateMyChallengeResult(3);
        Assert.Equal("1,2,10;2,0,0;3,3,30;4,0;5,0;", PlayerPrefs.GetString("MyChallengeResult"));

        daily.m_ChallengeList.Clear();
        // GetMyChallengeResult rebuilds m_ChallengeList from the saved string, one entry for each
        // ';'-ended part.
        daily.GetMyChallengeResult();
        Assert.Equal(new[] { "1,2,10", "2,0,0", "3,3,30", "4,0", "5,0" }, daily.m_ChallengeList);
        daily.m_currDailyChallengeLevel = 5;
        daily.m_maxPassedLevel = 5;
        daily.UpdateMyChallengeResult(1);
        Assert.Equal("5,1,50", daily.m_ChallengeList[4]);
    }

    [Fact]
    public void TimersRunByNameUntilTheyAreStopped()
    {
        TimerManager timers = Singleton<TimerManager>.Instance;
        // Named timers overlap. Timer a runs 3 seconds, and b, started a second later, also runs
        // 3. Stopping a again returns the same 3, an unknown name returns -1, and restarting a
        // counts from zero.
        timers.StartTimer("a");
        Run("wait 1");
        timers.StartTimer("b");
        Run("wait 2");
        Assert.Equal(3f, timers.StopTimer("a"), 1);
        Run("wait 1");
        Assert.Equal(3f, timers.StopTimer("b"), 1);
        Assert.Equal(3f, timers.StopTimer("a"), 1);
        Assert.Equal(-1f, timers.StopTimer("c"));
        timers.StartTimer("a");
        Run("wait 0.5");
        Assert.Equal(0.5f, timers.StopTimer("a"), 1);
    }
}
