/*
 * Drives the menu through the Game harness: each test starts a game, clicks event keys, advances
 * time with Step and asserts the state id, the shown panels and label texts. OpenAvatarChoice
 * brings a fresh or kept profile to the avatar choice state 3002, and Turn moves the carousel
 * forward. Starting with keepSaves reloads the previous game's profile, which is how these tests
 * check that a gift or a flag survives a restart.
 */
using System;
using UnityEngine;
using Core;
using Xunit;

/// <summary>
/// The menu's title and header, the avatar choice, and the way from it into a flight.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Looked up on each access rather than cached, so after a restart the panel is read through
    /// the current Game.Context.
    /// </summary>
    static MenuSelectionPanel Selection
    {
        get { return (MenuSelectionPanel)Game.Context.panelManager.GetPanel("MenuASelectionPanel"); }
    }

    static MenuCommonPanel Header
    {
        get { return (MenuCommonPanel)Game.Context.panelManager.GetPanel("MenuCommonPanel"); }
    }

    static PlayerProfile Profile
    {
        get { return Game.Context.Profiles.GetValue(); }
    }

    /// <summary>
    /// A new player opens the avatar choice: the first launch leads to the wall, Back returns to the choice.
    /// </summary>
    static void OpenAvatarChoice(bool keepSaves = false)
    {
        Game.Start(keepSaves);
        Assert.True(Game.Click("AvatarSelection"));
        Game.Step(0.5f);
        // On a fresh profile the click lands in 3007 with a MessagePopup, and Cancel then Back
        // reaches the choice; later launches skip this branch.
        if (Game.StateId == 3007)
        {
            Game.Click("Cancel", "MessagePopup");
            Game.Click("Back");
        }
        Game.Step(0.5f);
        Assert.Equal(3002, Game.StateId);
    }

    static void Turn(int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            Assert.True(Game.Click("CarouselNext"));
            Game.Step(0.5f);
        }
    }

    [Fact]
    public void TitleHeaderShowsCoinsOpenBarAndBadge()
    {
        Game.Start();
        Assert.Equal(3001, Game.StateId);
        Assert.Equal("0", Header.coinsLabel.text);
        Assert.True(Header.telescopicBar.buttons.activeSelf);

        // The kept profile has not had its first launch yet, so this open grants the 123-coin gift
        // read next.
        OpenAvatarChoice(true);
        Assert.Equal("123", Header.coinsLabel.text);
        // The badge shows exactly when an achievement is claimable, so this holds either way.
        Assert.Equal(Game.Context.AchievementManager.GetClaimableCount() > 0, Header.achievementCountLabel.gameObject.activeSelf);
    }

    [Fact]
    public void BackStackReturnsThroughEachStateEntered()
    {
        Game.Start();
        Assert.True(Game.Click("Leaderboard"));
        Assert.True(Game.Click("LevelSelection"));
        Assert.True(Game.Click("Help"));
        Assert.Equal(1, Game.StateId);

        // Back pops states in reverse order of entry, ending on the title state 3001.
        Game.Click("Back");
        Assert.Equal(3003, Game.StateId);
        Game.Click("Back");
        Assert.Equal(3009, Game.StateId);
        Game.Click("Back");
        Assert.Equal(3001, Game.StateId);
    }

    [Fact]
    public void FirstLaunchGivesWelcomeAndCoinsThenTheWallAndOnlyOnce()
    {
        Game.Start();
        Game.Click("AvatarSelection");
        Game.Step(0.5f);
        Assert.Equal(3007, Game.StateId);
        Assert.Contains("MessagePopup", Game.ShownPanels());
        Assert.Equal("123", Header.coinsLabel.text);

        // After the restart there is no popup and the balance is still 123, so the gift is given
        // once.
        OpenAvatarChoice(true);
        Assert.DoesNotContain("MessagePopup", Game.ShownPanels());
        Assert.Equal(123, Game.Context.StoreDatasManager.GetCredit("Coins"));
    }

    [Theory]
    [InlineData(0, "Pig", "0 / 1000 m", false)]
    [InlineData(1, "Turtle", "0 / 1200 m", true)]
    [InlineData(2, "Fish", "0 / 800 m", true)]
    public void CarouselShowsEachCharacterWithPlayOrBuy(int steps, string name, string gauge, bool locked)
    {
        // Each row clicks Next steps times from Pig, and AvatarName follows the carousel in lower
        // case, e.g. Turtle gives turtle.
        OpenAvatarChoice();
        Turn(steps);

        Assert.Equal(name, Selection.nameLabel.text);
        Assert.Equal(gauge, Selection.weightGauge.boostLabel.text);
        Assert.Equal(locked, Selection.buyButton.gameObject.activeSelf);
        Assert.Equal(!locked, Selection.playButton.gameObject.activeSelf);
        Assert.Equal(name.ToLowerInvariant(), Profile.AvatarName);
    }

    [Fact]
    public void CarouselPreviousWrapsToTheLastCharacter()
    {
        // Previous from Pig wraps to Fish, which is also reached by two Next steps.
        OpenAvatarChoice();
        Assert.True(Game.Click("CarouselPrevious"));
        Game.Step(0.5f);
        Assert.Equal("Fish", Selection.nameLabel.text);
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(48, true)]
    public void WeightGainPopupOnlyAfterDaysAway(int hoursAway, bool shown)
    {
        OpenAvatarChoice();
        CharacterRecord pig = Profile.MapGainWeightMessageData["pig"];
        pig.CurrentWeight = 0.5f;
        pig.FirstLaunchSinceLastWeightGain = DateTime.Now.AddHours(-hoursAway);
        // Saving is needed because the restart below reloads the profile from disk.
        Game.Context.Profiles.Save();

        OpenAvatarChoice(true);
        // 2 hours away leaves the ratio at 0.5 with no popup; 48 hours shows the popup and raises
        // the ratio to 0.7, compared to three decimals.
        Assert.Equal(shown, Array.IndexOf(Game.ShownPanels(), "MenuWeightGainPopup") >= 0);
        CharacterData pigData = Game.Context.PlayerCharacter.GetData("pig");
        Assert.Equal(shown ? 0.7f : 0.5f, pigData.WeightRatio, 3);
        if (shown)
        {
            MenuWeightGainPopup popup = (MenuWeightGainPopup)Game.Context.panelManager.GetPanel("MenuWeightGainPopup");
            Assert.Equal("+ 1000 g", popup.characterWeightGainsWidget.weightDifferenceLabel.text);
            // The pattern accepts either -200 m or -201 m, and the welcome text carries the 48
            // hours set above.
            Assert.Matches("^-20[01] m$", popup.characterWeightGainsWidget.bonusBoostLabel.text);
            Assert.Contains("48", popup.msgWelcomeLabel.text);
            Assert.Equal("300 / 1000 m", Selection.weightGauge.boostLabel.text);
        }
    }

    [Fact]
    public void GiveMeFlapCreditsCoinsAndTheHeaderShowsThem()
    {
        OpenAvatarChoice();
        // 500 on top of the 123-coin gift gives 623.
        Assert.True(Game.Click("GIVEMEFLAP", "500"));
        Assert.Equal(623, Game.Context.StoreDatasManager.GetCredit("Coins"));
        Assert.Equal("623", Header.coinsLabel.text);
    }

    [Fact]
    public void TutorialPagesTurnWithinBoundsAndClose()
    {
        OpenAvatarChoice();
        Assert.True(Game.Click("AskTuto"));
        MenuTutoPanel tuto = (MenuTutoPanel)Game.Context.panelManager.GetPanel("MenuTutorialPanel");
        // Paging clamps at both ends: Previous on page 1 stays there, and three Next clicks from
        // page 1 stop at 3 / 3.
        Assert.Equal("1 / 3", tuto.pageLabel.text);
        Game.Click("PreviousStep");
        Assert.Equal("1 / 3", tuto.pageLabel.text);
        Game.Click("NextStep");
        Game.Click("NextStep");
        Game.Click("NextStep");
        Assert.Equal("3 / 3", tuto.pageLabel.text);

        Game.Click("CloseTuto");
        Game.Step(0.5f);
        Assert.DoesNotContain("MenuTutorialPanel", Game.ShownPanels());
        // Closing the tutorial from the avatar choice starts no flight.
        Assert.Equal("MenuGameMode", Game.ModeName);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    [InlineData(2, true)]
    public void PlayOpensModeChoiceWhileLockedLeadsToTheStore(int steps, bool locked)
    {
        OpenAvatarChoice();
        Turn(steps);
        Assert.True(Game.Click("Next"));
        Game.Step(0.5f);

        // Unlocked Pig stays in 3002 with the mode popup, while a locked character goes to 3007
        // with the wall on tab index 1.
        Assert.Equal(locked ? 3007 : 3002, Game.StateId);
        Assert.Equal(!locked, Array.IndexOf(Game.ShownPanels(), "MenuModeSelectionPopup") >= 0);
        if (locked)
        {
            MenuWallOfferPanel wall = (MenuWallOfferPanel)Game.Context.panelManager.GetPanel("MenuWallOfferPanel");
            Assert.Equal(1, wall.tabs.SelectedIndex);
        }
    }

    [Fact]
    public void ModeSelectTouchFliesWithTheChosenCharacter()
    {
        OpenAvatarChoice();
        // 623 coins cover the turtle, whose price the store tests show as 500 (600 leaves 100);
        // one Turn then selects it and Play replaces Buy.
        Game.Click("GIVEMEFLAP", "500");
        Assert.True(Game.Click("BuyWithCoins", "turtle"));
        Turn(1);
        Assert.True(Selection.playButton.gameObject.activeSelf);

        Game.Click("Next");
        Assert.True(Game.Click("ModeSelect", "Touch"));
        Assert.Equal("TouchGameMode", Game.ModeName);
        Assert.Equal("turtle", Game.Context.PlayerCharacter.GetCurrentCharacter().SaveKey);
    }

    [Fact]
    public void ModeSelectMotionOpensTheTutorialFirstThenFliesDirectly()
    {
        OpenAvatarChoice();
        Game.Click("Next");
        // The first Motion choice stays in 3002 and opens the tutorial, the flight starting only
        // on close; after a restart Motion flies directly.
        Assert.True(Game.Click("ModeSelect", "Motion"));
        Assert.Equal(3002, Game.StateId);
        Assert.Contains("MenuTutorialPanel", Game.ShownPanels());
        Assert.True(Game.Click("CloseTuto"));
        Assert.Equal("MotionGameMode", Game.ModeName);

        OpenAvatarChoice(true);
        Game.Click("Next");
        Game.Click("ModeSelect", "Motion");
        Assert.Equal("MotionGameMode", Game.ModeName);
    }

    [Fact]
    public void DanceStaysBehindItsPurchase()
    {
        OpenAvatarChoice();
        Game.Click("Next");
        Assert.True(Game.Click("ModeSelect", "Dance"));
        Game.Step(0.5f);

        Assert.Equal("MenuGameMode", Game.ModeName);
        Assert.Equal(3002, Game.StateId);
        // Dance shows SweatPayToReplayPopup in place of the mode popup and starts no flight.
        Assert.Contains("SweatPayToReplayPopup", Game.ShownPanels());
        Assert.DoesNotContain("MenuModeSelectionPopup", Game.ShownPanels());
    }
}
