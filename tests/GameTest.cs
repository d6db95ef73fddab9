using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using WaterPump;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does, on its own PlayerPrefs file, and drives it with the
/// start's typed commands; what the stand-ins print is kept in Printed.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const string Levels = "FixedLevelPanel/Scroll View/Viewport/Content/";
    protected const string Challenges = "DailyChallengePanel/Scroll View/Viewport/Content/Challenge";

    private readonly TextWriter console = Console.Out;
    private readonly StringWriter printed = new StringWriter();
    protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        Console.SetOut(printed);
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        SelfGenUIManager.m_howManyEmpty = 0;
        Start();
    }

    /// <summary>Starts the game (again) on the test's PlayerPrefs file, after adding "key=value" entries.</summary>
    protected void Start(params string[] prefs)
    {
        File.AppendAllLines(prefsPath, prefs.Select(p => p.Replace('=', '\t')));
        PlayerPrefs.FilePath = prefsPath;
        Player.Canvas = SceneBuilder.Build();
        World.Frame();
    }

    protected string Printed { get { return printed.ToString(); } }

    protected string Run(params string[] commands)
    {
        return string.Concat(commands.Select(Player.Execute));
    }

    /// <summary>The panels on the screen, top first, but for the developer panel.</summary>
    protected string[] Screen()
    {
        return Run("show").Split('\n').Where(l => l.StartsWith("== ")).Select(l => l.Trim('=', ' ')).Where(n => n != "SelfGenUI").ToArray();
    }

    protected static T Find<T>(string path)
    {
        return Player.Canvas.Find(path).GetComponent<T>();
    }

    protected static MyGameManager Game { get { return Singleton<MyGameManager>.Instance; } }

    protected static WaterPumpGamePanelManager Board { get { return Singleton<WaterPumpGamePanelManager>.Instance; } }

    protected static List<Pump> Route { get { return Singleton<WPProxy>.Instance.GetTargetPumpData(); } }

    /// <summary>The pumps on the board.</summary>
    protected static Pump[] Pumps()
    {
        return Singleton<WPProxy>.Instance.GetPumpData().SelectMany(r => r).Where(p => p != null).ToArray();
    }

    protected static int Count(string text, string part)
    {
        return text.Split(part).Length - 1;
    }

    protected static Pump At(int row, int column)
    {
        return Singleton<WPProxy>.Instance.CheckIfPumpDataExist(row, column);
    }

    /// <summary>From the main menu to a level, and the second the board takes to be solved.</summary>
    protected void Play(int level)
    {
        Run("click MainUIPanel/FixLevelButton", "click " + Levels + level + "/bg_Image", "wait 1.5");
    }

    /// <summary>Taps a route pipe until it sits in its winning pose.</summary>
    protected void Turn(Pump pump)
    {
        while (pump.m_currRotateState != pump.m_winRotateState)
        {
            Run("pump " + pump.row + " " + pump.column);
        }
    }

    /// <summary>
    /// Plays the loaded board as a player would: turns each pipe of the route into its pose, taps
    /// the faucet and waits for the water and the robot.
    /// </summary>
    protected void Solve()
    {
        List<Pump> route = new List<Pump>(Route);
        foreach (Pump pump in route.Where(p => p.m_type != PumpType.StartPump && p.m_type != PumpType.EndPump))
        {
            Turn(pump);
        }
        Run("pump " + route[0].row + " " + route[0].column, "wait 10");
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsPath);
        Assert.Empty(World.errors);
    }
}
