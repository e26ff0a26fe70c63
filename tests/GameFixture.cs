using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (the start on a new GameObject) in a fresh save folder, and drives it.
/// </summary>
static class Game
{
    /// <summary>
    /// Each host step is one frame at 30 frames a second.
    /// </summary>
    internal const float Frame = 1f / 30f;

    internal static GameContext Context
    {
        get { return ServiceLocator<GameContext>.Instance; }
    }

    /// <summary>
    /// A new game on a new save folder; keepSaves starts it again on the previous one (a second run). Random
    /// draws are seeded, so that a run (the menu's random offers among them) is the same each time.
    /// </summary>
    internal static void Start(bool keepSaves = false)
    {
        Host.Reset();
        if (!keepSaves)
        {
            // A new folder under the temp path each time, so no save from another test is read.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "fitflap-tests", Guid.NewGuid().ToString("N"));
        }
        // The same seed on every start makes every run draw the same numbers.
        UnityEngine.Random.InitState(7);
        new GameObject("Game").AddComponent<GameStart>();
        Step();
    }

    internal static void Step(float seconds = Frame)
    {
        // The time is cut into whole frames; one frame's default is a single host step. Exceptions
        // caught by the host during the steps fail the test.
        for (float t = 0f; t < seconds; t += Frame)
        {
            Host.Step(Frame);
        }
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// A button wired to the event key is clicked; false when nobody listens to it.
    /// </summary>
    internal static bool Click(string key, string arg = "")
    {
        // The click is only sent when something listens to the key.
        if (!Context.EventManager.HasListener(key))
        {
            return false;
        }
        GameObject buttonObject = new GameObject("Button_" + key);
        BKButton button = buttonObject.AddComponent<BKButton>();
        button.eventKey = key;
        button.strArg = arg;
        buttonObject.SendMessage("OnClick");
        UnityEngine.Object.Destroy(buttonObject);
        // One frame so that the event's effects have run before the caller asserts.
        Step();
        return true;
    }

    internal static string ModeName
    {
        get { return Context.GameModes.GetCurrent(); }
    }

    internal static int StateId
    {
        // The state of whichever mode is current.
        get { return Context.GameModes.GetCurrent<GameMode>().GetState().StateId; }
    }

    /// <summary>
    /// The names of the panels shown.
    /// </summary>
    internal static string[] ShownPanels()
    {
        return GameObject.Find("PopupManager").GetComponentsInChildren<BKPanel>(false)
            .Where(panel => panel.gameObject.activeInHierarchy).Select(panel => panel.name).ToArray();
    }
}
