/*
 * Tests click the main-menu and header buttons and check the coin total, the panel stack and the
 * printed store and analytics lines. Each watched ad or add-coin press adds 30 coins, taking the
 * total from 100 to 130 and then 160.
 */
using System.Linq;
using Xunit;

/// <summary>The store, the ad buttons, the add-coin button and back.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void RateButtonOpensTheStoreAndSendsTheStatistic()
    {
        // Rate opens the store page and logs its click event.
        Run("click MainUIPanel/RateButton");
        Assert.Contains("[store] open market://details?id=com.water.pipe.plumber", Printed);
        Assert.Contains("[analytics] design Click:RateMainBt:On 1", Printed);
    }

    [Fact]
    public void AdButtonsGiveThirtyCoinsForAWatchedAd()
    {
        Run("click MainUIPanel/AdButton");
        Assert.Equal(new[] { "ConfigUIPanel", "MainUIPanel" }, Screen());
        Assert.Contains("AdPanel: [adButton]", Run("show"));

        Run("click ConfigUIPanel/AdPanel/adButton");
        Assert.Equal(130, Game.PlayerCoins);
        Assert.Contains("CoinGainPanel: howManyCoinsText \"You have got 30 coins!\"", Run("show"));
        Run("click ConfigUIPanel/Image/closeButton");
        Assert.Equal("MainUIPanel", Screen()[0]);

        // NewAdButton pays the 30 coins at once, without the ad panel step. Closing the coin panel
        // leaves only the main menu, and the header text shows 160.
        Run("click MainUIPanel/NewAdButton");
        Assert.Equal(160, Game.PlayerCoins);
        Assert.Equal(new[] { "ConfigUIPanel", "MainUIPanel" }, Screen());
        Run("click ConfigUIPanel/Image/closeButton");
        Assert.Equal(new[] { "MainUIPanel" }, Screen());
        Assert.Equal("160", Find<UnityEngine.UI.Text>("SecondPagePanel/CoinTxt").text);
    }

    [Fact]
    public void AddCoinButtonGivesThirtyCoinsOutsideALevelAndInOne()
    {
        Start("HowManyFixedLevel=3");
        Run("click MainUIPanel/FixLevelButton", "click SecondPagePanel/addCoin_Button");
        Assert.Equal(130, Game.PlayerCoins);
        Assert.Contains("\"You have got 30 coins!\"", Run("show"));
        Run("click ConfigUIPanel/Image/closeButton");
        Assert.Equal(new[] { "SecondPagePanel", "FixedLevelPanel" }, Screen());

        // Inside a level the add-coin button pays too, and closing returns to the board's
        // three-panel stack.
        Run("click " + Levels + "1/bg_Image", "wait 1.5", "click SecondPagePanel/addCoin_Button");
        Assert.Equal(160, Game.PlayerCoins);
        Assert.Equal("ConfigUIPanel", Screen()[0]);
        Run("click ConfigUIPanel/Image/closeButton");
        Assert.Equal(new[] { "WaterPumpGamePanel", "BattleUIPanel", "SecondPagePanel" }, Screen());
    }

    [Fact]
    public void BackStepsThroughThePanelStackDownToTheMainMenu()
    {
        Start("HowManyFixedLevel=3");
        Play(1);
        Assert.Equal("LEVEL 1", Find<UnityEngine.UI.Text>("BattleUIPanel/topPanel/WhichLevelText").text);
        Run("click SecondPagePanel/back_Button");
        Assert.Equal(new[] { "SecondPagePanel", "FixedLevelPanel" }, Screen());
        Assert.Contains("[analytics] design Click:FixReturnBtn:On 1", Printed);
        Run("click SecondPagePanel/back_Button");
        Assert.Equal("MainUIPanel", Screen()[0]);
        // Once the main menu is shown, the back button is no longer on screen, and Run returns a
        // message saying so.
        Assert.Equal("back_Button is not on the screen", Run("click SecondPagePanel/back_Button"));
    }
}
