// The host's part of the engine: builds the game's two scenes in code (there are no scene files),
// starts with "preloader", runs frames and hands the player's typed commands to the scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EvlarixCore;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Load("preloader");
        // Stops at the end of input or on "quit"; every other line goes to Command.
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Command(line);
    }

    public static void Command(string line)
    {
        // A blank line leaves no words, so the switch sees null and prints the help.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // S seconds at 60 frames a second, so "wait 1.5" runs 90 frames. The invariant
                // culture reads "1.5" the same in any locale.
                for (int i = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 0; i--) Engine.Frame();
                break;
            case "click":
                // As the scene's buttons do: a public method of the Gamemanager on "Script".
                var script = GameObject.Find("Script");
                // The preloader scene has no active "Script" object. SendMessage calls the method
                // on every component that has it.
                if (script) script.SendMessage(words[1]);
                else Console.WriteLine("No buttons in this scene yet");
                break;
            // The next AddForce takes and clears NextHit. A name that finds no active object means
            // a miss.
            case "throw":
                // A swipe up the screen; the ball then strikes board N, or nothing.
                Rigidbody.NextHit = words.Length > 1 ? GameObject.Find(words[1]) : null;
                // Pressed on one frame and released 400 px higher on the next, so the ball sees a
                // button-down, then an upward swipe.
                Input.mousePosition = new Vector3(200, 100, 0);
                Input.mouseHeld = true;
                Engine.Frame();
                Input.mousePosition = new Vector3(200, 500, 0);
                Input.mouseHeld = false;
                Engine.Frame();
                break;
            case "escape":
                // Held for exactly one frame.
                Input.keysHeld.Add(KeyCode.Escape);
                Engine.Frame();
                Input.keysHeld.Remove(KeyCode.Escape);
                break;
            case "show":
                foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy))
                {
                    string text = o.GetComponent<Text>()?.text ?? o.GetComponent<TextMesh>()?.text;
                    Image image = o.GetComponent<Image>();
                    // A fill of 0.25 prints as 25 percent, in the current culture's format.
                    if (text != null) Console.WriteLine(o.name + ": " + text);
                    else if (image) Console.WriteLine(o.name + ": " + (image.sprite ? "picture" : "filled " + image.fillAmount.ToString("P0")));
                    else if (Scenes.Panels.Contains(o)) Console.WriteLine("[" + o.name + "]");
                }
                break;
            default:
                Console.WriteLine("Commands: wait S, click NAME, throw [N], escape, show, quit");
                break;
        }
    }
}

/// <summary>
/// The two scenes, as their scene files would lay them out, with the names the scripts look up.
/// </summary>
public static class Scenes
{
    /// <summary>Panels and umpires, which "show" names when they are active.</summary>
    public static readonly List<GameObject> Panels = new();

    public static void Register()
    {
        // Builders only create objects, and Load runs Awake afterwards, so every field set here is
        // in place first.
        Engine.Scenes["preloader"] = () =>
        {
            var loader = new GameObject("preloader", typeof(preloader)).GetComponent<preloader>();
            Set(loader, "fill", Make("fill", null, true, typeof(Image)).GetComponent<Image>());
            Set(loader, "unit", 60f);
        };
        Engine.Scenes["board"] = Board;
    }

    static void Board()
    {
        // Panels is static, so without this it would keep the last board's destroyed panels.
        Panels.Clear();
        var script = new GameObject("Script", typeof(Gamemanager), typeof(HTTPCommunication), typeof(Admob), typeof(Animator));
        var game = script.GetComponent<Gamemanager>();
        new GameObject("Audio", typeof(audiomanager), typeof(AudioSource));
        new GameObject("PlayGames", typeof(PlayGameSc));
        // Named 0 to 4, the names that "throw N" looks up.
        for (int i = 0; i < 5; i++) new GameObject(i.ToString(), typeof(Board)).GetComponent<Board>().umpireValue = i;

        game.umpire = Panel("umpire", null, true);
        game.umpiress = Enumerable.Range(0, 5).Select(i => Panel("umpire " + i, game.umpire, false)).ToArray();
        game.Splash = Panel("Splash", null, true);
        game.highscore = Label("best", game.Splash, "0");
        game.fb_text = Label("player", game.Splash, string.Empty);
        game.fbimage = Make("picture", game.Splash, true, typeof(Image)).GetComponent<Image>();
        game.scoreboard = Panel("scoreboard", null, false);
        game.scoreText = Label("score", game.scoreboard, "0");
        game.countdowntext = Make("countdown", game.scoreboard, true, typeof(TextMesh)).GetComponent<TextMesh>();
        game.timer = Panel("timer", game.scoreboard, true);
        game.three = Label("three", game.scoreboard, "+3 s", false).gameObject;
        game.four = Label("four", game.scoreboard, "+4 s", false).gameObject;
        game.five = Label("five", game.scoreboard, "+5 s", false).gameObject;
        game.home = Panel("home", null, false);
        game.gameover = Panel("gameover", null, false);
        game.displayscore = Label("final score", game.gameover, string.Empty);
        game.promo = Panel("promo", null, false);
        game.introAdPopup = game.promo.AddComponent<EvlaRixPromoBanner>();
        game.exitPopup = Panel("exit popup", null, false).AddComponent<EvlaRixPromoBanner>();
        game.leaderboard = Panel("leaderboard", null, true);
        game.leaderboard.AddComponent<LeaderBoardManager>();
        game.leaderboard.AddComponent<Text>();
        game.loading_dis = Label("loading", game.leaderboard, "Loading...").gameObject;
        // Taken out of the scene, so it neither runs nor is found; it only serves as a prefab.
        Set(game, "ball", Engine.Prefab(new GameObject("Sphere", typeof(SwipeScript), typeof(Rigidbody))));
    }

    static GameObject Make(string name, GameObject parent, bool active, params Type[] components)
    {
        var o = new GameObject(name, components);
        // A null parent leaves the object at the root.
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        return o;
    }

    static GameObject Panel(string name, GameObject parent, bool active)
    {
        var panel = Make(name, parent, active);
        Panels.Add(panel);
        return panel;
    }

    static Text Label(string name, GameObject parent, string text, bool active = true)
    {
        var label = Make(name, parent, active, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A private [SerializeField] field, set as the scene file sets it.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
