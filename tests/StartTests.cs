using UnityEngine;
using Core;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartsOnTheMenuTitleWithTheCoinCount()
    {
        Game.Start();
        Assert.Equal("MenuGameMode", Game.ModeName);
        Assert.Equal(3001, Game.StateId);
        Assert.Contains("MenuCommonPanel", Game.ShownPanels());
        MenuCommonPanel header = (MenuCommonPanel)Game.Context.panelManager.GetPanel("MenuCommonPanel");
        Assert.Equal("0", header.coinsLabel.text);
    }
}
