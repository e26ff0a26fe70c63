// The host's part: adds the game's start to a GameObject, runs frames, feeds the player's input and prints what
// the player would see. Commands on standard input, one a line:
//   wait SECONDS | click KEY [ARG] | tap | flap [N] | body X | network on|off | screen | quit
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Core;

static class Program
{
    const float Frame = 1f / 30f;
    static string s_mode;
    static AGameState s_state;

    static void Main()
    {
        new GameObject("Game").AddComponent<GameStart>();
        Step();
        Console.WriteLine("FitFlap: type wait SECONDS, click KEY [ARG], tap, flap [N], body X, network on|off, screen, quit");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    float seconds = words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f;
                    for (float t = 0f; t < seconds; t += Frame)
                    {
                        Step();
                    }
                    break;
                case "click":
                    if (words.Length < 2)
                    {
                        Console.WriteLine("click needs an event key");
                        break;
                    }
                    Click(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : string.Empty);
                    break;
                case "tap":
                    Host.Tap();
                    Step();
                    break;
                case "flap":
                    int count = words.Length > 1 ? int.Parse(words[1]) : 1;
                    for (int i = 0; i < count * 20; i++)
                    {
                        float height = 0.35f + 0.5f * (i % 20 < 10 ? i % 20 : 20 - i % 20) / 10f;
                        SkeletonMotionDevice.SetHands(0.35f, height, 0.65f, height);
                        Step();
                    }
                    break;
                case "body":
                    SkeletonMotionDevice.SetBody(float.Parse(words[1], CultureInfo.InvariantCulture));
                    Step();
                    break;
                case "network":
                    ServiceLocator<GameContext>.Instance.Connectivity.HasNetwork = words.Length > 1 && words[1] == "on";
                    Console.WriteLine("network " + (ServiceLocator<GameContext>.Instance.Connectivity.HasNetwork ? "on" : "off"));
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
    }

    /// <summary>
    /// A button wired to the event key (and strArg) is clicked, as a player would click it.
    /// </summary>
    static void Click(string key, string arg)
    {
        if (!ServiceLocator<GameContext>.Instance.EventManager.HasListener(key))
        {
            Console.WriteLine("nobody listens to " + key + " here");
            return;
        }
        GameObject buttonObject = new GameObject("Button_" + key);
        BKButton button = buttonObject.AddComponent<BKButton>();
        button.eventKey = key;
        button.strArg = arg;
        buttonObject.SendMessage("OnClick");
        UnityEngine.Object.Destroy(buttonObject);
        Step();
    }

    static void Step()
    {
        Host.Step(Frame);
        GameModeRegistry modes = ServiceLocator<GameContext>.Instance.GameModes;
        string mode = modes.GetCurrent();
        GameMode current = modes.GetCurrent<GameMode>();
        AGameState state = current != null ? current.GetState() : null;
        if (mode != s_mode)
        {
            s_mode = mode;
            Console.WriteLine("[mode] " + mode);
        }
        if (state != s_state)
        {
            s_state = state;
            Console.WriteLine("[state] " + (state != null ? state.StateId + " " + state.GetType().Name : "none"));
        }
    }

    static void PrintScreen()
    {
        Console.WriteLine("mode " + s_mode + ", state " + (s_state != null ? s_state.StateId + " " + s_state.GetType().Name : "none"));
        GameObject root = GameObject.Find("PopupManager");
        if (root == null)
        {
            return;
        }
        foreach (Transform child in root.transform)
        {
            BKPanel panel = child.GetComponent<BKPanel>();
            if (panel == null || !child.gameObject.activeInHierarchy)
            {
                continue;
            }
            string[] texts = child.GetComponentsInChildren<UILabel>(false)
                .Where(label => label.enabled && !string.IsNullOrEmpty(label.text))
                .Select(label => label.name + "=\"" + label.text + "\"").ToArray();
            Console.WriteLine("  " + child.name + (texts.Length > 0 ? ": " + string.Join(", ", texts) : string.Empty));
        }
    }
}
