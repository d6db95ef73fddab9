/*
 * Tests drive the game through the GameTest harness. Start seeds saved preferences as key=value
 * strings and launches again. Run feeds text commands such as show, click, wait and quit, and
 * returns the screen text. Printed gathers the log lines from analytics, ads and social calls.
 * Restarting with Start is how values that must persist across launches are checked.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The start, the sound switches, a new day and the quit.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void StartShowsTheMainMenuAndReadsTheSavedPlayerBack()
    {
        // The first launch has no saved data, so the defaults apply: 100 coins, no daily challenge
        // button, and a login day count written as 1.
        string screen = Run("show");
        Assert.Equal("MainUIPanel", Screen()[0]);
        Assert.Contains("[FixLevelButton]", screen);
        Assert.DoesNotContain("DailyChallengeButton", screen);
        Assert.Equal("100", Find<UnityEngine.UI.Text>("SecondPagePanel/CoinTxt").text);
        Assert.True(Find<AudioSource>("MyAudio").isPlaying);
        Assert.Contains("[analytics] initialize", Printed);
        Assert.Contains("[ads] init YOUR_ANDROID_ADMOB_APP_ID", Printed);
        Assert.Contains("[facebook] init", Printed);
        Assert.Equal(1, PlayerPrefs.GetInt("LoginDayCount"));

        // The saved values replace those defaults; with 25 fixed levels reached, the daily
        // challenge button appears.
        Start("PlayerCoins=7", "HowManyFixedLevel=25", "IsNeverJumpRate=0", "LoginDayCount=4");
        Assert.Contains("[DailyChallengeButton]", Run("show"));
        Assert.Equal("7", Find<UnityEngine.UI.Text>("SecondPagePanel/CoinTxt").text);
        Assert.Equal(25, Game.m_currMaxFixedLevel);
        Assert.Equal(4, Game._loginDays);
        Assert.True(Game._isNeverJumpRate);
    }

    [Fact]
    public void SoundSwitchesMuteSwapTheIconAndStaySetAtTheNextStart()
    {
        Run("click MainUIPanel/musicButton", "click MainUIPanel/volumnButton");
        Assert.True(Find<AudioSource>("MyAudio").mute);
        Assert.True(Find<AudioSource>("MyAudio/audioPanel").mute);
        Assert.Equal("music off", Find<UnityEngine.UI.Image>("MainUIPanel/musicButton").sprite.name);
        Assert.Equal("sound off", Find<UnityEngine.UI.Image>("MainUIPanel/volumnButton").sprite.name);

        // A Start with no arguments keeps the preferences the clicks wrote, so both mutes must
        // survive the restart.
        Start();
        // The music keeps playing while muted; it does not stop.
        Assert.Contains("music playing (muted), sounds muted", Run("show"));
        Assert.Equal("music off", Find<UnityEngine.UI.Image>("MainUIPanel/musicButton").sprite.name);
        Run("click MainUIPanel/musicButton");
        Assert.False(Find<AudioSource>("MyAudio").mute);
        Assert.Equal("music on", Find<UnityEngine.UI.Image>("MainUIPanel/musicButton").sprite.name);
    }

    [Fact]
    public void ANewDayRaisesTheLoginDayClearsTheChallengesAndResetsTheRatingCounters()
    {
        DateTime yesterday = DateTime.Today.AddDays(-1);
        string[] saved = { "LoginDayCount=3", "MyChallengeResult=1,3,10;2,0,0;3,0;4,0;5,0;", "TodayJumpRateCount=6", "HasTodayJumpRate=1", "IsYesterdayNeedJumpRate=1" };
        // This launch is not treated as a new day, so the saved count of 3 stands and the
        // challenge results stay.
        Start(saved);
        Assert.Equal(3, Game._loginDays);
        Assert.True(PlayerPrefs.HasKey("MyChallengeResult"));

        // Setting LocalTime to yesterday makes this launch a new day. Login days go from 3 to 4,
        // the stored challenge results are removed, the rating counters reset, and LocalTime is
        // rewritten to today.
        Start("LocalTime=" + yesterday.Year + "," + yesterday.Month + "," + yesterday.Day);
        Assert.Equal(4, Game._loginDays);
        Assert.Equal(4, PlayerPrefs.GetInt("LoginDayCount"));
        Assert.False(PlayerPrefs.HasKey("MyChallengeResult"));
        Assert.Equal(0, Game._todayJumpRateCount);
        Assert.False(Game._hasTodayJumpRate);
        // IsYesterdayNeedJumpRate is kept through the reset.
        Assert.True(Game._isYesterdayNeedJumpRate);
        Assert.Equal(DateTime.Today.Year + "," + DateTime.Today.Month + "," + DateTime.Today.Day, PlayerPrefs.GetString("LocalTime"));
    }

    [Fact]
    public void QuitSendsThePlayTimeAndTheMaxLevel()
    {
        Play(1);
        Run("wait 3.5", "quit");
        // The pattern accepts a play time of either 4 or 5 after the 3.5-second wait.
        Assert.Matches(@"progression Complete Statistic1PlayTime [45]\b", Printed);
        Assert.Contains("[analytics] progression Complete Statistic1MaxLevel 1", Printed);
    }
}
