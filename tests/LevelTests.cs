/*
 * Tests play the fixed levels through the UI. They check the level list, tap counting and the
 * score meter, saved stars and progress keys, and restart. They also check the hint and blast
 * tools with their coin costs, the tutorials, and the rating, daily-pass and interstitial prompts
 * that follow certain wins.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WaterPump;
using Xunit;

/// <summary>The fixed levels and what winning them leads to.</summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// A pump counts as blown when the Image on its first child is disabled, which is how a blast
    /// shows on screen.
    /// </summary>
    private static bool Blown(Pump pump)
    {
        return !pump.transform.GetChild(0).GetComponent<Image>().enabled;
    }

    [Fact]
    public void LevelSelectShowsSavedStarsAndOpensOnlyOpenLevels()
    {
        // FixedLevel keys hold saved stars and ReadyLevel opens a level. Level 3 is open with no
        // stars, and level 4 has neither key, so it shows the lock among the 25 entries.
        Start("HowManyFixedLevel=3", "FixedLevel1=3", "FixedLevel2=1", "ReadyLevel3=0");
        Run("click MainUIPanel/FixLevelButton");
        Assert.Equal(new[] { "SecondPagePanel", "FixedLevelPanel" }, Screen());
        string screen = Run("show");
        Assert.Contains("Content/1: [bg_Image]  name_Txt \"1\"  image_1/star1  image_2/star2  image_3/star3\n", screen);
        Assert.Contains("Content/2: [bg_Image]  name_Txt \"2\"  image_1/star1\n", screen);
        Assert.Contains("Content/3: [bg_Image]  name_Txt \"3\"\n", screen);
        Assert.Contains("Content/4: [bg_Image]  name_Txt \"4\"  lock\n", screen);
        Assert.Equal(25, Count(screen, "name_Txt"));

        // Clicking the locked level 4 leaves the list in place, while the open level 3 starts with
        // its title.
        Run("click " + Levels + "4/bg_Image");
        Assert.Equal(new[] { "SecondPagePanel", "FixedLevelPanel" }, Screen());
        Run("click " + Levels + "3/bg_Image");
        Assert.Equal("LEVEL 3", Find<Text>("BattleUIPanel/topPanel/WhichLevelText").text);
    }

    [Fact]
    public void PlayingALevelTurnsPipesScoresTapsAndSavesTheWin()
    {
        Start("HowManyFixedLevel=3", "ReadyLevel4=0");
        Play(4);
        Assert.Equal("LEVEL 4", Find<Text>("BattleUIPanel/topPanel/WhichLevelText").text);
        // Level 4's board is four columns wide, read from the GridLayoutGroup constraint.
        Assert.Equal(4, Find<GridLayoutGroup>("WaterPumpGamePanel/PumpPanel").constraintCount);
        // A spare pump, one off the route, turns and counts a tap without affecting the win.
        Pump spare = Pumps().First(p => !p.m_isChose);
        int state = spare.m_currRotateState;
        Run("pump " + spare.row + " " + spare.column);
        Assert.NotEqual(state, spare.m_currRotateState);
        Assert.Equal(1, Board.m_totalClicks);
        Image meter = Find<Image>("BattleUIPanel/topPanel/score_liquid");
        // Tapping goes on until the meter first drops below full. The cap of 50 taps ends the loop
        // if the meter never falls, and the next assert then fails.
        while (meter.fillAmount == 1 && Board.m_totalClicks < 50)
        {
            Run("pump " + spare.row + " " + spare.column);
        }
        Assert.True(meter.fillAmount < 1);

        // Tapping the start pump before the route is set does not win, and the board stays.
        Run("pump " + Route[0].row + " " + Route[0].column, "wait 10");
        Assert.Equal("WaterPumpGamePanel", Screen()[0]);
        Solve();
        Assert.Equal("ScoreUIPanel", Screen()[0]);
        // The robot appears on the last route pump. The score panel lights one star per earned
        // star, FixedLevel4 stores that count, ReadyLevel5 opens the next level and
        // HowManyFixedLevel rises to 4. The logged pass time must begin with a digit from 1 to 9.
        Assert.True(Route.Last().transform.Find("robot").gameObject.activeSelf);
        int stars = Singleton<BattleUIPanelManager>.Instance.GetCurrGetStar;
        Assert.Equal(stars, Enumerable.Range(1, 3).Count(i => Player.Canvas.Find("ScoreUIPanel/star" + i).gameObject.activeSelf));
        Assert.Equal(stars, PlayerPrefs.GetInt("FixedLevel4"));
        Assert.True(PlayerPrefs.HasKey("ReadyLevel5"));
        Assert.Equal(4, PlayerPrefs.GetInt("HowManyFixedLevel"));
        Assert.Matches(@"progression Complete FixedLevel4PassTime [1-9]", Printed);
    }

    [Fact]
    public void ScorePanelReplaysGoesOnAndClosesAfterTheLastLevel()
    {
        Start("HowManyFixedLevel=26", "ReadyLevel24=0");
        Play(24);
        Solve();
        // Replay reloads the same level with the tap count back at zero.
        Run("click ScoreUIPanel/ReplyBtn", "wait 1.5");
        Assert.Equal("LEVEL 24", Find<Text>("BattleUIPanel/topPanel/WhichLevelText").text);
        Assert.Equal(0, Board.m_totalClicks);
        Assert.Equal("WaterPumpGamePanel", Screen()[0]);

        Solve();
        Run("click ScoreUIPanel/NextBtn", "wait 1.5");
        Assert.Equal("LEVEL 25", Find<Text>("BattleUIPanel/topPanel/WhichLevelText").text);
        Solve();
        // Level 25 is the last, so Next returns to the level list instead of loading another
        // board, and m_CurrLevel stays at 25.
        Run("click ScoreUIPanel/NextBtn");
        Assert.Equal(new[] { "FixedLevelPanel", "SecondPagePanel" }, Screen());
        Assert.Equal(25, Board.m_CurrLevel);
    }

    [Fact]
    public void RestartReloadsTheLevelOnceItWasTouched()
    {
        Start("HowManyFixedLevel=3", "ReadyLevel3=0");
        Play(3);
        Pump pipe = Route[1];
        int state = pipe.m_currRotateState;
        // Restart does nothing on an untouched board, so the old pump object survives. After one
        // tap, restart rebuilds the board: Unity's == reports the old pump as destroyed, and the
        // new pump at its cell is back in its starting state with no taps counted.
        Run("click BattleUIPanel/bottomPanel/Jump2NextButton");
        Assert.True(pipe != null);

        Run("pump " + pipe.row + " " + pipe.column, "click BattleUIPanel/bottomPanel/Jump2NextButton", "wait 1.5");
        Assert.True(pipe == null);
        Assert.Equal(state, At(pipe.row, pipe.column).m_currRotateState);
        Assert.Equal(0, Board.m_totalClicks);
        Assert.Contains("[analytics] design Click:FixRefreshBtn:On 1", Printed);
    }

    [Fact]
    public void HintTurnsUpToFourRoutePipesForTwentyFiveCoinsOneAtATime()
    {
        Start("HowManyFixedLevel=5", "ReadyLevel6=0");
        Play(6);
        Pump[] pipes = Route.Where(p => p.m_type != PumpType.StartPump && p.m_type != PumpType.EndPump).ToArray();
        // Two quick presses cost only one 25-coin hint, since 75 remain. After the wait the first
        // four route pumps between the ends are set and at least one further pump is not.
        Run("click BattleUIPanel/bottomPanel/tips4Pumps", "click BattleUIPanel/bottomPanel/tips4Pumps");
        Assert.Equal(75, Game.PlayerCoins);
        Run("wait 1");
        Assert.True(pipes.Take(4).All(p => p.m_currRotateState == p.m_winRotateState));
        Assert.Contains(pipes.Skip(4), p => p.m_currRotateState != p.m_winRotateState);

        // A second hint costs another 25 and leaves level 6 ready to win from the start pump.
        Run("click BattleUIPanel/bottomPanel/tips4Pumps", "wait 1");
        Assert.Equal(50, Game.PlayerCoins);
        Run("pump " + Route[0].row + " " + Route[0].column, "wait 10");
        Assert.Equal("ScoreUIPanel", Screen()[0]);
    }

    [Fact]
    public void BlastBlowsUpTheSparePipesOncePerLevelForFiftyCoins()
    {
        Start("HowManyFixedLevel=5", "FixedLevel2=3", "ReadyLevel6=0");
        Play(6);
        Pump[] pumps = Pumps();
        // One blast costs 50, hides only the off-route pumps and shakes the camera. A second press
        // on the same level charges nothing.
        Run("click BattleUIPanel/bottomPanel/clearNoUsePump", "wait 1");
        Assert.Equal(50, Game.PlayerCoins);
        Assert.True(pumps.Where(p => !p.m_isChose).All(Blown));
        Assert.DoesNotContain(pumps.Where(p => p.m_isChose), Blown);
        Assert.True(Singleton<BattleUIPanelManager>.Instance._isNowShakingCmr);
        Run("click BattleUIPanel/bottomPanel/clearNoUsePump");
        Assert.Equal(50, Game.PlayerCoins);

        // Back on level 2, the blast button is disabled and drawn grey.
        Run("click SecondPagePanel/back_Button", "click " + Levels + "2/bg_Image", "wait 1.5");
        Button blast = Find<Button>("BattleUIPanel/bottomPanel/clearNoUsePump");
        Assert.False(blast.enabled);
        Assert.Equal(Color.grey, blast.image.color);
    }

    [Fact]
    public void ShortOfCoinsFirstGuidesToAddCoinsThenOffersAnAdAndReturnsToTheGame()
    {
        // With 10 coins the hint first opens the add-coin guide, whose click grants 30 and brings
        // the total to 40. The 50-coin blast is still out of reach, so the ad panel appears and
        // its ad adds 30 more, making 70. Closing returns to the same board, as the surviving
        // route pump shows.
        Start("HowManyFixedLevel=5", "PlayerCoins=10", "ReadyLevel6=0");
        Play(6);
        Pump pipe = Route[1];
        Run("click BattleUIPanel/bottomPanel/tips4Pumps");
        Assert.Equal("NewBieGuidePanel", Screen()[0]);
        Run("click NewBieGuidePanel/myClickImg");
        Assert.Equal(40, Game.PlayerCoins);
        Assert.Contains("\"You have got 30 coins!\"", Run("show"));
        Run("click ConfigUIPanel/Image/closeButton");
        Assert.Equal(new[] { "WaterPumpGamePanel", "BattleUIPanel", "SecondPagePanel" }, Screen());

        Run("click BattleUIPanel/bottomPanel/clearNoUsePump");
        Assert.Contains("AdPanel: [adButton]", Run("show"));
        Run("click ConfigUIPanel/AdPanel/adButton");
        Assert.Equal(70, Game.PlayerCoins);
        Assert.Contains("\"You have got 30 coins!\"", Run("show"));
        Run("click ConfigUIPanel/Image/closeButton");
        Assert.Equal(new[] { "WaterPumpGamePanel", "BattleUIPanel", "SecondPagePanel" }, Screen());
        Assert.True(pipe != null);
    }

    [Fact]
    public void TutorialsGuideTheFirstLevelThenGiveAFreeHintAndAFreeBlast()
    {
        // Level 1 opens on the tutorial, whose click sets the first route pipe. The others are
        // turned by hand with no guide in the way until the route is complete, when the guide
        // returns and covers the start pump.
        Play(1);
        Assert.Equal("NewBieGuidePanel", Screen()[0]);
        Pump[] pipes = Route.Skip(1).Take(Route.Count - 2).ToArray();
        Run("click NewBieGuidePanel/myClickImg");
        Assert.Equal(pipes[0].m_winRotateState, pipes[0].m_currRotateState);
        foreach (Pump pipe in pipes.Skip(1))
        {
            Assert.NotEqual("NewBieGuidePanel", Screen()[0]);
            Turn(pipe);
        }
        Assert.Equal("NewBieGuidePanel", Screen()[0]);
        Assert.Equal("StartPointPump(Clone) is covered", Run("pump " + Route[0].row + " " + Route[0].column));
        // The guide's next click pours the water, saving three stars and opening level 2.
        Run("click NewBieGuidePanel/myClickImg", "wait 10");
        Assert.Equal("ScoreUIPanel", Screen()[0]);
        Assert.Equal(3, PlayerPrefs.GetInt("FixedLevel1"));
        Assert.Equal(2, Count(Printed, "progression Complete FixedLevel1PassTime"));
        Assert.True(PlayerPrefs.HasKey("ReadyLevel2"));

        // Level 2 brings a free hint: coins stay at 100 and route pump 1 is set.
        Run("click ScoreUIPanel/NextBtn", "wait 2");
        Assert.Equal("NewBieGuidePanel", Screen()[0]);
        Run("click NewBieGuidePanel/myClickImg", "wait 1");
        Assert.Equal(100, Game.PlayerCoins);
        Assert.Equal(Route[1].m_winRotateState, Route[1].m_currRotateState);

        // Level 10 brings a free blast: coins stay at 100 and every spare pump is blown.
        Start("HowManyFixedLevel=10", "ReadyLevel10=0");
        Play(10);
        Run("wait 1");
        Assert.Equal("NewBieGuidePanel", Screen()[0]);
        Run("click NewBieGuidePanel/myClickImg", "wait 1");
        Assert.Equal(100, Game.PlayerCoins);
        Assert.True(Pumps().Where(p => !p.m_isChose).All(Blown));
    }

    [Fact]
    public void WinningLevelSixteenAsksForARatingThatStaysOpenClosesOrOpensTheStore()
    {
        // Winning level 16 asks for a rating. One star saves IsNeverJumpRate and keeps the panel
        // open, and four stars open the store page and return to the list. After a fresh start,
        // two stars close the panel without opening the store, so the store-open line is still
        // printed only once.
        Start("HowManyFixedLevel=15", "ReadyLevel16=0");
        Play(16);
        Solve();
        Assert.Contains("RatePanel: [starsPanel/0]", Run("show"));
        Run("click ConfigUIPanel/RatePanel/starsPanel/1", "wait 1");
        Assert.True(PlayerPrefs.HasKey("IsNeverJumpRate"));
        Assert.Equal("ConfigUIPanel", Screen()[0]);
        Run("click ConfigUIPanel/RatePanel/starsPanel/4", "wait 1");
        Assert.Contains("[store] open market://details?id=com.water.pipe.plumber", Printed);
        Assert.Equal(new[] { "SecondPagePanel", "FixedLevelPanel" }, Screen());

        Start("HowManyFixedLevel=15");
        Play(16);
        Solve();
        Run("click ConfigUIPanel/RatePanel/starsPanel/2", "wait 1");
        Assert.Equal(new[] { "SecondPagePanel", "FixedLevelPanel" }, Screen());
        Assert.Equal(1, Count(Printed, "[store] open"));
    }

    [Fact]
    public void WinningLevelTwentyFiveOffersTheDailyChallenge()
    {
        // Winning level 25 offers the daily pass, and its Go button opens the challenge list above
        // the second page.
        Start("HowManyFixedLevel=24", "ReadyLevel25=0");
        Play(25);
        Solve();
        Assert.Contains("DailyPassPanel: [goButton]", Run("show"));
        Run("click ConfigUIPanel/DailyPassPanel/goButton");
        Assert.Equal(new[] { "SecondPagePanel", "DailyChallengePanel" }, Screen());
    }

    [Fact]
    public void InterstitialsShowAtLevelTwelveAfterAMinuteAndEveryThirdWinInARow()
    {
        // The first interstitial comes with the win at level 12, and another follows the win after
        // a 61-second wait. The next quick win shows none, and the one after it, the third win in
        // a row, shows one again.
        Start("HowManyFixedLevel=11", "ReadyLevel12=0");
        Play(12);
        Solve();
        Assert.Equal(1, Count(Printed, "[ads] interstitial shown"));

        Run("click ScoreUIPanel/NextBtn", "wait 61");
        Solve();
        Assert.Equal(2, Count(Printed, "[ads] interstitial shown"));
        Run("click ScoreUIPanel/NextBtn", "wait 1.5");
        Solve();
        Assert.Equal(2, Count(Printed, "[ads] interstitial shown"));
        Run("click ScoreUIPanel/NextBtn", "wait 1.5");
        Solve();
        Assert.Equal(3, Count(Printed, "[ads] interstitial shown"));
    }
}
