/*
 * Covers the game's first state, the menu bar buttons with their states and panels, a click or
 * state id nothing handles, the popup queue, and EventBus subscription rules, which a bare
 * EventBus checks without a game.
 */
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

    [Theory]
    [InlineData("Settings", 1006, "FitFlapSettingsPanel")]
    [InlineData("Leaderboard", 3009, "MenuLeaderboardPanel")]
    [InlineData("Achievements", 3007, "MenuWallOfferPanel")]
    [InlineData("AvatarSelection", 3002, "MenuASelectionPanel")]
    [InlineData("MoreFlaps", 3007, "MenuWallOfferPanel")]
    [InlineData("ShowFacebook", 1004, "BKFBPanel")]
    [InlineData("ShowCredits", 1002, "MenuCreditsPanel")]
    [InlineData("Help", 1, null)]
    [InlineData("LevelSelection", 3003, null)]
    public void MenuBarButtonsEnterTheirStateAndBackReturnsToTheTitle(string key, int stateId, string panel)
    {
        // Each key enters its state with the header still shown and, where a panel is named, that
        // panel visible; Back plus half a second returns to 3001 and hides it. Help and
        // LevelSelection name no panel, so only their state is checked.
        Game.Start();
        Assert.True(Game.Click(key));
        Assert.Equal(stateId, Game.StateId);
        Assert.Contains("MenuCommonPanel", Game.ShownPanels());
        if (panel != null)
        {
            Assert.Contains(panel, Game.ShownPanels());
        }

        Assert.True(Game.Click("Back"));
        Game.Step(0.5f);
        Assert.Equal(3001, Game.StateId);
        if (panel != null)
        {
            Assert.DoesNotContain(panel, Game.ShownPanels());
        }
    }

    [Fact]
    public void AClickNobodyListensToAndAnUnknownStateIdChangeNothing()
    {
        Game.Start();
        // Click returns false when no listener handles the key, and switching to the unknown state
        // 4242 leaves the title state 3001 in place.
        Assert.False(Game.Click("NoSuchEvent"));
        Game.Context.GameModes.GetCurrent<GameMode>().SwitchState(4242);
        Game.Step();
        Assert.Equal(3001, Game.StateId);
    }

    [Fact]
    public void PopupsShowOneAtATimeInTheOrderAsked()
    {
        Game.Start();
        // The second Show waits until the first popup is dismissed; the same MessagePopup panel
        // then shows the second title, and a second dismissal hides it.
        MessagePopup.Show("first", "m1", "ok");
        MessagePopup.Show("second", "m2", "ok");
        Game.Step();
        MessagePopup popup = (MessagePopup)Game.Context.panelManager.GetPanel("MessagePopup");
        Assert.Contains("MessagePopup", Game.ShownPanels());
        Assert.Equal("first", popup.titleLabel.text);

        Game.Context.panelManager.DismissCurrentPopup();
        Game.Step(0.5f);
        Assert.Contains("MessagePopup", Game.ShownPanels());
        Assert.Equal("second", popup.titleLabel.text);

        Game.Context.panelManager.DismissCurrentPopup();
        Game.Step(0.5f);
        Assert.DoesNotContain("MessagePopup", Game.ShownPanels());
    }

    class Listener
    {
        internal int calls;
        internal BKEventParameter last;
        /// <summary>
        /// Counts calls and keeps the last parameter so the test can see what each fire delivered.
        /// </summary>
        internal void On(BKEventParameter parameter)
        {
            calls++;
            last = parameter;
        }
    }

    [Fact]
    public void EventBusKeysEnumsByNameAndUnsubscribesAnEqualDelegate()
    {
        EventBus bus = new EventBus();
        Listener listener = new Listener();
        bus.Subscribe(BKEventType.Back, new EventBus.EventCallback(listener.On));

        // Firing by the string Back reaches a callback subscribed with BKEventType.Back, and a
        // fire with no parameter still passes a non-null one whose stringParameter is null.
        bus.FireEvent("Back");
        Assert.Equal(1, listener.calls);
        Assert.NotNull(listener.last);
        Assert.Null(listener.last.stringParameter);

        bus.FireEvent(BKEventType.Back, new BKEventParameter { stringParameter = "x" });
        Assert.Equal("x", listener.last.stringParameter);

        // A new delegate over the same instance method unsubscribes the original, so the next fire
        // is not counted and no listener remains.
        bus.Unsubscribe("Back", new EventBus.EventCallback(listener.On));
        bus.FireEvent(BKEventType.Back);
        Assert.Equal(2, listener.calls);
        Assert.False(bus.HasListener("Back"));
    }
}
