/*
 * Tests drive the daily challenge, the board generator and the developer panel through scripted
 * clicks and waits. They then check coins, the saved MyChallengeResult string, pump states and the
 * files the generator writes. The generator tests first point Application.streamingAssetsPath at a
 * temporary copy of the tier files, so the generator's writes land in that copy, and they delete
 * the folder at the end. The tier lookup is private and is reached by reflection. Each game test
 * passes key=value settings to Start before it plays, so a board must be loaded before Solve or
 * the pump checks run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using WaterPump;
using Xunit;

/// <summary>
/// The daily challenge, the generator that files its boards, the developer
/// panel and the next solution; the generator's tiers, splice and boards.
/// </summary>
public class DailyTests : GameTest
{
    /// <summary>A copy of the tier files in a folder of the test's own.</summary>
    private static string CopyTierFiles()
    {
        // A fresh GUID in the name keeps repeated or parallel runs from sharing a folder.
        string dir = Path.Combine(Path.GetTempPath(), "tiers-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        // Only top-level files are copied. File.Copy would throw on an existing target, and the
        // new folder rules that out.
        foreach (string file in Directory.GetFiles(Application.streamingAssetsPath))
        {
            File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        }
        // From here on, every read and write of the tier files goes to the copy. The path is not
        // put back, and callers delete the folder themselves.
        Application.streamingAssetsPath = dir;
        return dir;
    }

    private void PlayChallenge(int level)
    {
        // The entry path is Challenges, then the level, a slash and the level again, so level 1
        // gives "…1/1". The 1.5-second wait lets the board load before pumps are read.
        Run("click MainUIPanel/DailyChallengeButton", "click " + Challenges + level + "/" + level, "wait 1.5");
    }

    [Fact]
    public void DailyChallengePlaysTodaysBoardPaysTheFirstClearAndOpensTheNext()
    {
        // After 25 fixed levels, challenge 1 is open with its 10-coin reward, while challenge 2
        // stays masked and locked until the first is cleared.
        Start("HowManyFixedLevel=25", "LoginDayCount=2");
        Run("click MainUIPanel/DailyChallengeButton");
        string screen = Run("show");
        Assert.Contains("Challenge1: [1]  name_Txt \"Challenge 1\"  reward_Txt \"10\"\n", screen);
        Assert.Contains("Challenge2: bg_Image  name_Txt \"Challenge 2\"  reward_Txt \"20\"  mask  lock\n", screen);
        Run("click " + Challenges + "1/1", "wait 1.5");
        // 48 pumps make an 8-by-6 board. The start cell is the flat index of the first cell
        // beginning "5,", and index / 6 and index % 6 give its row and column, so index 13 is row
        // 2, column 1.
        Assert.Equal(48, Pumps().Length);
        string[][] board = DailyChallengeLevel.level1[1];
        int start = board.SelectMany(r => r).ToList().FindIndex(c => c.StartsWith("5,"));
        Assert.Equal(PumpType.StartPump, At(start / 6, start % 6).m_type);

        // The first clear adds the 10-coin reward, so the total reaches 110. The saved entry
        // becomes "1,stars,10", and challenge 2 opens as "2,0,0" while the rest keep two fields.
        Solve();
        int stars = Singleton<BattleUIPanelManager>.Instance.GetCurrGetStar;
        Assert.Equal(110, Game.PlayerCoins);
        Assert.Contains("\"You have got 10 coins!\"", Run("show"));
        Assert.Equal("1," + stars + ",10;2,0,0;3,0;4,0;5,0;", PlayerPrefs.GetString("MyChallengeResult"));
        Run("click ConfigUIPanel/Image/closeButton");
        screen = Run("show");
        Assert.Contains("Challenge1: [1]  name_Txt \"Challenge 1\"  image_1/star1", screen);
        Assert.Contains("Challenge2: [2]  name_Txt \"Challenge 2\"  reward_Txt \"20\"\n", screen);

        // Replaying a cleared challenge pays nothing: coins stay at 110 and the win goes straight
        // back to the challenge list.
        Run("click " + Challenges + "1/1", "wait 1.5");
        Solve();
        Assert.Equal(110, Game.PlayerCoins);
        Assert.Equal(new[] { "DailyChallengePanel", "SecondPagePanel" }, Screen());

        // Two backs reach the main menu. A fixed level won afterwards must save FixedLevel1, which
        // shows the challenge mode was left behind.
        Run("click SecondPagePanel/back_Button", "click SecondPagePanel/back_Button");
        Assert.Equal("MainUIPanel", Screen()[0]);
        Play(1);
        Solve();
        Assert.True(PlayerPrefs.HasKey("FixedLevel1"));
    }

    [Fact]
    public void CoinAdFromAToolKeepsTheDailyChallengeSoItsWinPays()
    {
        // With only 10 coins the hint cannot be paid for, so the ad panel opens. Watching the ad
        // must not take the game out of the daily challenge.
        Start("HowManyFixedLevel=26", "PlayerCoins=10", "_hasGuideAdTrans=0");
        PlayChallenge(1);
        Run("click BattleUIPanel/bottomPanel/tips4Pumps", "click ConfigUIPanel/AdPanel/adButton", "click ConfigUIPanel/Image/closeButton");
        Solve();
        Assert.Contains("\"You have got 10 coins!\"", Run("show"));
        // "1,3,10" records three stars and the reward. No FixedLevel0 key means the win was not
        // filed as a fixed level.
        Assert.StartsWith("1,3,10;2,0,0;", PlayerPrefs.GetString("MyChallengeResult"));
        Assert.False(PlayerPrefs.HasKey("FixedLevel0"));
    }

    [Fact]
    public void GeneratorFilesBoardsIntoTheTierFilesThroughTheMarker()
    {
        string dir = CopyTierFiles();
        // Counts the "关" character in every file before the run, so each file can later be shown
        // to have gained boards.
        Dictionary<string, int> before = Directory.GetFiles(dir).ToDictionary(f => f, f => Count(File.ReadAllText(f), "关"));
        // Turning on the AutoRun object and calling Init starts generation, and 600 seconds of
        // game time let it write into every tier file.
        Player.Canvas.Find("AutoRun").gameObject.SetActive(true);
        Singleton<AutoRunManager>.Instance.Init();
        Run("wait 600");
        foreach (string file in Directory.GetFiles(dir))
        {
            string text = File.ReadAllText(file);
            // Each file must still hold exactly one "哦" marker, at its very end right after a "关",
            // so that later splices keep finding it.
            Assert.Equal(1, Count(text, "哦"));
            Assert.True(Count(text, "关") > before[file], file);
            Assert.EndsWith("关哦\n    };\n}", text.TrimEnd());
        }
        Directory.Delete(dir, true);
    }

    [Fact]
    public void GeneratorTiersRoutesByTheirPipesUpToAHundredATier()
    {
        AutoRunManager generator = Singleton<AutoRunManager>.Instance;
        // The second argument is an out parameter, so its value is read back from args[1] after
        // Invoke.
        MethodInfo getAvailLevel = typeof(AutoRunManager).GetMethod("GetAvailLevel", BindingFlags.Instance | BindingFlags.NonPublic);
        Func<int, (int, int)> tier = pipes =>
        {
            object[] args = { pipes, 0 };
            int result = (int)getAvailLevel.Invoke(generator, args);
            return (result, (int)args[1]);
        };
        // Below 10 pipes there is no tier (-1,-1). 10 and 12 go to tier 1, 13 and 14 to tier 2, 18
        // to tier 3, 19 to tier 4, and 22 and 40 to tier 5. The second value is the next board
        // number in that tier.
        Assert.Equal((-1, -1), tier(9));
        Assert.Equal((1, 1), tier(10));
        Assert.Equal((1, 2), tier(12));
        Assert.Equal((2, 1), tier(13));
        Assert.Equal((3, 1), tier(18));
        Assert.Equal((4, 1), tier(19));
        Assert.Equal((5, 1), tier(22));
        Assert.Equal((5, 2), tier(40));
        // Tier 1 already holds boards 1 and 2 from the earlier calls, so 11 pipes fill slots 3 to
        // 100. The next call returns (-1,-1) because a tier stops at 100, while tier 2 goes on
        // from 2.
        for (int i = 3; i <= 100; i++)
        {
            Assert.Equal((1, i), tier(11));
        }
        Assert.Equal((-1, -1), tier(11));
        Assert.Equal((2, 2), tier(14));
    }

    [Fact]
    public void RecordGenDataSplicesTheBoardBeforeTheMarker()
    {
        string dir = CopyTierFiles();
        string path = Path.Combine(dir, "DailyChallengeLevel2.cs");
        string[] parts = File.ReadAllText(path).Split('哦');
        // An 8-by-6 board whose cells read "row,column" lets the assertions find each row in the
        // written text.
        DataSelfGenerate.result = Enumerable.Range(0, 8).Select(r => Enumerable.Range(0, 6).Select(c => r + "," + c).ToArray()).ToArray();
        // Board 8 is filed in tier 2's file. The tier-6 call must create no new file, as the count
        // of five files checks.
        Singleton<AutoRunManager>.Instance.RecordGenData(2, 8);
        Singleton<AutoRunManager>.Instance.RecordGenData(6, 1);

        string text = File.ReadAllText(path);
        // The file must read: the text before the marker, then the board as a tab-indented
        // string[][] literal, then "//8关哦", then the rest of the file.
        Assert.StartsWith(parts[0] + "\n\t\tnew string[][]\n\t\t{\n\t\t\tnew string[]{\"0,0\",\"0,1\",", text);
        Assert.EndsWith("\t\t\tnew string[]{\"7,0\",\"7,1\",\"7,2\",\"7,3\",\"7,4\",\"7,5\",},\n\t\t},//8关哦" + parts[1] + "\n", text);
        Assert.Equal(5, Directory.GetFiles(dir).Length);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void DeveloperPanelSetsTheEmptyCellsClearsSparePipesAndTurnsTheRouteFourAtATime()
    {
        // The number typed in the empty-cells field sets how many cells GenNewLevel leaves as
        // "-1"; here that is 5.
        Run("type SelfGenUI/emptyInputField 5", "click SelfGenUI/selfGenButton");
        Singleton<DataSelfGenerate>.Instance.GenNewLevel();
        string[] cells = DataSelfGenerate.result.SelectMany(r => r).ToArray();
        Assert.Equal(8, DataSelfGenerate.result.Length);
        Assert.All(DataSelfGenerate.result, r => Assert.Equal(6, r.Length));
        Assert.Equal(5, cells.Count(c => c == "-1"));
        Assert.Single(cells, c => c.StartsWith("5,"));
        Assert.Single(cells, c => c.StartsWith("6,"));
        // Each filled cell holds four numbers. The type is 1–6. The state is at most 2 for types
        // 1, 2 and 4 and at most 4 otherwise. The second and fourth numbers are always 1 and 0.
        Assert.All(cells.Where(c => c != "-1").Select(c => c.Split(',').Select(int.Parse).ToArray()), c =>
        {
            Assert.InRange(c[0], 1, 6);
            Assert.InRange(c[2], 1, c[0] == 1 || c[0] == 2 || c[0] == 4 ? 2 : 4);
            Assert.Equal(new[] { 1, 0 }, new[] { c[1], c[3] });
        });

        Start("HowManyFixedLevel=25");
        PlayChallenge(1);
        // Clear-extra hides every image of the pumps off the route and keeps every image of the
        // route pumps.
        Run("click SelfGenUI/clearExtraButton");
        Assert.True(Pumps().Where(p => !p.m_isChose).All(p => p.m_Image.All(i => !i.enabled)));
        Assert.True(Pumps().Where(p => p.m_isChose).All(p => p.m_Image.All(i => i.enabled)));

        List<Pump> route = Route;
        // Each press sets the next four route pumps to their winning states. The same list object
        // is kept rather than rebuilt, and here it begins at the end pump.
        Run("click SelfGenUI/fourPipesTipsButton");
        Assert.Same(route, Route);
        Assert.Equal(PumpType.EndPump, Route[0].m_type);
        Assert.True(Route.Skip(1).Take(3).All(p => p.m_currRotateState == p.m_winRotateState));
        Assert.Contains(Route.Skip(4).Take(Route.Count - 6), p => p.m_currRotateState != p.m_winRotateState);
        Run("click SelfGenUI/fourPipesTipsButton");
        Assert.True(Route.Skip(4).Take(4).All(p => p.m_currRotateState == p.m_winRotateState));
        // Presses continue in steps of four until all but the last route pump match. Tapping that
        // last pump then lets the water run and pays the 10-coin reward.
        for (int i = 8; i < Route.Count - 1; i += 4)
        {
            Run("click SelfGenUI/fourPipesTipsButton");
        }
        Assert.True(Route.Take(Route.Count - 1).All(p => p.m_currRotateState == p.m_winRotateState));
        Run("pump " + Route.Last().row + " " + Route.Last().column, "wait 10");
        Assert.Contains("\"You have got 10 coins!\"", Run("show"));
    }

    [Fact]
    public void NextSolutionMarksEachRouteToTheOutletInTurnAndWrapsRound()
    {
        Start("HowManyFixedLevel=25");
        PlayChallenge(1);
        Pump end = Route.Last();
        List<string> routes = new List<string>();
        // mPath.Count + 1 presses visit every route to the outlet once and then one more, so the
        // last route must equal the first, which shows the cycle wraps round.
        for (int i = 0; i <= end.mPath.Count; i++)
        {
            Run("click SelfGenUI/nextSolutionButton");
            Assert.Equal(PumpType.StartPump, Route[0].m_type);
            Assert.Same(end, Route.Last());
            routes.Add(string.Join(" ", Route.Select(p => p.row + "," + p.column)));
        }
        Assert.True(end.mPath.Count > 1);
        Assert.Equal(end.mPath.Count, routes.Take(end.mPath.Count).Distinct().Count());
        Assert.Equal(routes[0], routes.Last());
    }
}
