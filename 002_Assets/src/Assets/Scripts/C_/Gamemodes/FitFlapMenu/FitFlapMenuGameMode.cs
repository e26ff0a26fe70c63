using UnityEngine;

/// <summary>
/// The FitFlap menu: remembers the action chosen on the offers wall for the menu state that carries it out.
/// </summary>
class FitFlapMenuGameMode : BKMenuGameMode
{
    /// <summary>
    /// Hours away from the game for an animal to gain weightGain grams.
    /// </summary>
    [Tooltip("Hours away from the game for an animal to gain weightGain grams.")]
    public float hoursNeedToGainWeight = 24f;

    /// <summary>
    /// Grams an animal gains every hoursNeedToGainWeight hours away from the game.
    /// </summary>
    [Tooltip("Grams an animal gains every hoursNeedToGainWeight hours away from the game.")]
    public float weightGain = 500f;

    /// <summary>
    /// Boost bonus (ratio) of the instant weight loss offered to a returning player.
    /// </summary>
    [Tooltip("Boost bonus (ratio) of the instant weight loss offered to a returning player.")]
    public float fitBonus = 0.05f;

    /// <summary>
    /// The call-to-action popups offered when the menu starts.
    /// </summary>
    [Tooltip("The call-to-action popups offered when the menu starts.")]
    public CallToAction callToAction;

    /// <summary>
    /// The action chosen on the offers wall, for the next menu state to carry out.
    /// </summary>
    internal Core.MenuItem nextAction = Core.MenuItem.None;

    /// <summary>
    /// Whether a package has been bought in the menu.
    /// </summary>
    internal bool HasBoughtPackage;

    /// <summary>
    /// Whether the call to action has still to offer its popup in this visit of the menu.
    /// </summary>
    private bool m_callToActionPending;

    /// <summary>
    /// The menu's header (coins, menu bar, achievement badge) shows in every menu state; the call to action listens
    /// to its popups' buttons.
    /// </summary>
    internal override void EnterState()
    {
        base.EnterState();
        Core.ServiceLocator<Core.GameContext>.Instance.panelManager.ShowPanel("MenuCommonPanel");
        callToAction.Subscribe();
        m_callToActionPending = true;
    }

    /// <summary>
    /// The call to action may offer its popup at the first frame of the menu, once the game's data are registered.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (m_callToActionPending)
        {
            m_callToActionPending = false;
            callToAction.ShowRandomPopup();
        }
    }

    /// <summary>
    /// Leaving the menu: the call to action no longer listens.
    /// </summary>
    internal override void ExitMode()
    {
        base.ExitMode();
        callToAction.Unsubscribe();
    }

    /// <summary>
    /// Leaving the offers wall: only the actions that another menu state carries out stay pending (play, sweat,
    /// dance, settings, more games); the ones the wall carried out itself are done.
    /// </summary>
    internal void ActionMode()
    {
        switch (nextAction)
        {
            case Core.MenuItem.Play:
            case Core.MenuItem.Sweat:
            case Core.MenuItem.Danse:
            case Core.MenuItem.Settings:
            case Core.MenuItem.MoreGame:
                break;
            default:
                nextAction = Core.MenuItem.None;
                break;
        }
    }
}
