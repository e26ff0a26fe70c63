// The host's part: adds the game's start to a GameObject, runs frames, feeds the player's input and prints what
// the player would see. Commands on standard input, one a line:
//   wait SECONDS | click KEY [ARG] | slide SLIDER VALUE | tap | flap [N] | body X | network on|off | screen | quit
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Core;
using Kogarasi.WebView;

/// <summary>
/// Runs the game without a screen and turns each frame into printed lines. Every command ends in
/// one or more calls to Step, which advances one frame through Host and prints only what changed
/// since the previous frame. The static fields below keep the last printed values between calls.
/// </summary>
static class Program
{
    /// <summary>
    /// One frame is 1/30 s, so "wait 1" runs about 30 frames and "wait 0" runs none.
    /// </summary>
    const float Frame = 1f / 30f;
    /// <summary>
    /// The last mode, splash and state printed. Step compares each frame's values against these so
    /// that each change is printed once.
    /// </summary>
    static string s_mode;
    static string s_splash;
    /// <summary>
    /// Index in AudioSource.Played of the first sound not yet printed.
    /// </summary>
    static int s_played;
    static AGameState s_state;
    /// <summary>
    /// The player's x in the camera picture. Flap places the hands 0.15 either side of it, so
    /// "body" moves later flaps as well.
    /// </summary>
    static float s_bodyX = 0.5f;

    static void Main()
    {
        new GameObject("Game").AddComponent<GameStart>();
        // Runs one frame first, so the start-up mode and state are printed before the
        // GameContext's event manager is read.
        Step();
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("WVLoadFinish", page => Console.WriteLine("[web view] loaded " + page.stringParameter));
        Console.WriteLine("FitFlap: type wait SECONDS, click KEY [ARG], slide SLIDER VALUE, tap, flap [N], body X, network on|off, screen, quit");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so runs of spaces give no empty words and a blank line is
            // skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    // The invariant culture makes "0.5" parse with a dot whatever the machine's
                    // locale is. Without an argument the wait lasts 1 second.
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
                    // Every word after the key is rejoined with single spaces into one argument,
                    // so "click Buy a  b" passes "a b". Without those words the argument is empty.
                    Click(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : string.Empty);
                    break;
                case "tap":
                    Host.Tap();
                    Step();
                    break;
                case "flap":
                    // Each flap takes 20 frames; without a number one flap is made.
                    int count = words.Length > 1 ? int.Parse(words[1]) : 1;
                    for (int i = 0; i < count * 20; i++)
                    {
                        // Triangle wave over 20 frames. With k = i % 20, the height is 0.35 at
                        // k=0, rises to 0.85 at k=10 and falls back. For example, k=5 and k=15
                        // both give 0.35 + 0.5 * 5/10 = 0.6.
                        float height = 0.35f + 0.5f * (i % 20 < 10 ? i % 20 : 20 - i % 20) / 10f;
                        SkeletonMotionDevice.SetHands(s_bodyX - 0.15f, height, s_bodyX + 0.15f, height);
                        Step();
                    }
                    break;
                case "body":
                    if (words.Length < 2)
                    {
                        Console.WriteLine("body needs a position");
                        break;
                    }
                    s_bodyX = float.Parse(words[1], CultureInfo.InvariantCulture);
                    SkeletonMotionDevice.SetBody(s_bodyX);
                    Step();
                    break;
                case "network":
                    // Only "on" turns the network on; "off", any other word or no word turns it
                    // off.
                    ServiceLocator<GameContext>.Instance.Connectivity.HasNetwork = words.Length > 1 && words[1] == "on";
                    Console.WriteLine("network " + (ServiceLocator<GameContext>.Instance.Connectivity.HasNetwork ? "on" : "off"));
                    break;
                case "slide":
                    Slide(words.Length > 1 ? words[1] : string.Empty, words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 1f);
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
            // Checked after every command, so a quit set off by a click or a slide also ends the
            // loop.
            if (Application.QuitRequested)
            {
                Console.WriteLine("the game has quit");
                return;
            }
        }
    }

    /// <summary>
    /// A button wired to the event key (and strArg) is clicked, as a player would click it.
    /// </summary>
    static void Click(string key, string arg)
    {
        // A key with no listener prints a message and creates no button.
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
        // Destroy only schedules the removal, so the Step that follows runs the frame in which the
        // button goes away.
        UnityEngine.Object.Destroy(buttonObject);
        Step();
    }

    /// <summary>
    /// The shown slider of that name is dragged to the value (0..1), as a player would drag it.
    /// </summary>
    static void Slide(string name, float value)
    {
        // Only sliders active in the hierarchy and named exactly as given count; when several
        // match, the first one found is used.
        UISlider slider = UnityEngine.Object.FindObjectsOfType<UISlider>().FirstOrDefault(s => s.name == name && s.gameObject.activeInHierarchy);
        if (slider == null)
        {
            Console.WriteLine("no slider " + name + " shown");
            return;
        }
        // The slider clamps the value to 0..1 and runs onChange only when the clamped value
        // differs. Sliding a slider that is already at 1 to 1.5 therefore changes nothing.
        slider.value = value;
        Step();
    }

    static void Step()
    {
        Host.Step(Frame);
        GameModeRegistry modes = ServiceLocator<GameContext>.Instance.GameModes;
        string mode = modes.GetCurrent();
        GameMode current = modes.GetCurrent<GameMode>();
        // The state is none when the current mode is not a GameMode.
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
        // Prints every clip added since the previous Step and moves s_played past it.
        for (; s_played < AudioSource.Played.Count; s_played++)
        {
            Console.WriteLine("[sound] " + AudioSource.Played[s_played]);
        }
        GameObject splashes = GameObject.Find("Splashscreens");
        // The first child of "Splashscreens" that is itself active is taken as the splash on show.
        // Without that object, or with no active child, the splash is none.
        Transform splash = splashes != null ? splashes.transform.Cast<Transform>().FirstOrDefault(child => child.gameObject.activeSelf) : null;
        // A change to none is printed too.
        if ((splash != null ? splash.name : null) != s_splash)
        {
            s_splash = splash != null ? splash.name : null;
            Console.WriteLine("[splash] " + (s_splash ?? "none"));
        }
    }

    /// <summary>
    /// Prints a full snapshot rather than changes, using the mode and state that Step last
    /// recorded.
    /// </summary>
    static void PrintScreen()
    {
        Console.WriteLine("mode " + s_mode + ", state " + (s_state != null ? s_state.StateId + " " + s_state.GetType().Name : "none"));
        string[] playing = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(source => source.isPlaying && source.clip != null)
            .Select(source => source.clip.name + " (volume " + source.volume.ToString("0.##", CultureInfo.InvariantCulture) + ")").ToArray();
        if (playing.Length > 0)
        {
            Console.WriteLine("  playing " + string.Join(", ", playing));
        }
        if (MotionSkeleton.isActive())
        {
            Texture2D preview = MotionSkeleton.GetPreviewTexture();
            Console.WriteLine("  camera on, preview " + (preview != null ? preview.width + "x" + preview.height : "none"));
        }
        foreach (WebViewBehavior webView in UnityEngine.Object.FindObjectsOfType<WebViewBehavior>().Where(view => view.Visible))
        {
            Console.WriteLine("  web view " + webView.Url);
        }
        // Without a PopupManager object, no panels are listed.
        GameObject root = GameObject.Find("PopupManager");
        if (root == null)
        {
            return;
        }
        // Only direct children are checked. Each active child with a BKPanel is printed with its
        // enabled labels that have text (name="text") and its enabled sprites that have a sprite
        // name (name=sprite).
        foreach (Transform child in root.transform)
        {
            BKPanel panel = child.GetComponent<BKPanel>();
            if (panel == null || !child.gameObject.activeInHierarchy)
            {
                continue;
            }
            string[] texts = child.GetComponentsInChildren<UILabel>(false)
                .Where(label => label.enabled && !string.IsNullOrEmpty(label.text))
                .Select(label => label.name + "=\"" + label.text + "\"")
                .Concat(child.GetComponentsInChildren<UISprite>(false).Where(sprite => sprite.enabled && sprite.spriteName != string.Empty)
                .Select(sprite => sprite.name + "=" + sprite.spriteName)).ToArray();
            Console.WriteLine("  " + child.name + (texts.Length > 0 ? ": " + string.Join(", ", texts) : string.Empty));
        }
    }
}
