using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the example as a new process: its scenes, its commands and its printed output.
/// </summary>
sealed class Play : IDisposable
{
    readonly StringWriter output = new();

    public Play(string scene = "board", string fbUser = null, string fbName = null)
    {
        Environment.SetEnvironmentVariable("FB_USER_ID", fbUser);
        Environment.SetEnvironmentVariable("FB_USER_NAME", fbName);
        Engine.Reset();
        typeof(Gamemanager).GetField("isIntroFirst", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Console.SetOut(output);
        Scenes.Register();
        if (scene != null) Load(scene);
    }

    public string Output => output.ToString();

    public void Load(string scene)
    {
        Engine.Load(scene);
        if (scene == "board") Do("wait 0.1");
    }

    public void Do(params string[] commands)
    {
        foreach (var command in commands) Program.Command(command);
    }

    public void WaitUntil(double time) => Do("wait " + (time - Time.time).ToString(CultureInfo.InvariantCulture));

    public string Text(string name) => GameObject.Find(name) is { } o ? o.GetComponent<Text>()?.text ?? o.GetComponent<TextMesh>()?.text : null;

    public bool Shown(string name) => GameObject.Find(name) != null;

    public int Umpire => Enumerable.Range(0, 5).Single(i => Shown("umpire " + i));

    /// <summary>A throw at the board of the shown umpire, up to the frame it strikes.</summary>
    public void Hit() => Do("throw " + Umpire, "wait 1");

    /// <summary>A round with that many hits, played to its end.</summary>
    public void Round(int hits)
    {
        Do("click Startgame");
        for (int i = 0; i < hits; i++) Do("throw " + Umpire, "wait 2.3");
        Do("wait 80");
    }

    public int Count(string part) => Output.Split(part).Length - 1;

    public void Dispose() => Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
}

/// <summary>The game's server stand-in on a free port, with HTTP pointed at it as the proxy.</summary>
sealed class Server : IDisposable
{
    readonly WebApplication app = GameServer.Create("http://127.0.0.1:0");

    public Server()
    {
        app.StartAsync().Wait();
        HttpClient.DefaultProxy = new WebProxy(app.Urls.First());
    }

    public void Dispose()
    {
        HttpClient.DefaultProxy = new WebProxy();
        app.StopAsync().Wait();
    }
}
