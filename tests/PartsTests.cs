/*
 * Tests single components built on bare GameObjects; Play(null) loads no scene and captures
 * Console output for counting.
 */
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class PartsTests
{
    [Fact]
    public void EventBusCallsEachListenerUntilItStops()
    {
        using var play = new Play(null);
        var bus = new GameObject("bus", typeof(EventManager)).GetComponent<EventManager>();
        string heard = string.Empty;
        // Each listener appends to heard, so the final string records which ones ran and in what
        // order.
        System.Action<EventParam> first = e => heard += "first " + e.data + ";", second = e => heard += "second;";
        bus.StartListening("X", first);
        bus.StartListening("X", second);
        bus.TriggerEvent("X", new EventParam { data = "1" });
        bus.StopListening("X", first);
        bus.TriggerEvent("X", default);
        bus.TriggerEvent("Y", default);
        bus.StopListening("X", second);
        bus.TriggerEvent("X", default);
        // Both listeners hear "1"; once first is removed, X reaches only second; Y has no
        // listeners; at the end X reaches none.
        Assert.Equal("first 1;second;second;", heard);
    }

    [Fact]
    public void InterstitialShowsOnlyWhenReadyAndOnce()
    {
        using var play = new Play(null);
        var ads = new GameObject("ads", typeof(Admob)).GetComponent<Admob>();
        // One frame lets the component start; the first show finds no ad ready and prints nothing,
        // and of the next two calls only one shows.
        Engine.Frame();
        ads.showInterstitialAd();
        Assert.Equal(0, play.Count("Ad shows"));
        ads.showInterstitialAd();
        ads.showInterstitialAd();
        Assert.Equal(1, play.Count("Ad shows: INTERSTITIAL"));
    }

    [Fact]
    public void RewardedVideoRewardsOnceThoughFinishedTwiceAndNotOnAnEarlierScene()
    {
        using var play = new Play();
        // The restart gives a later board scene, whose Script object holds the Admob checked here.
        play.Do("click Restart", "wait 0.1");
        var ads = GameObject.Find("Script").GetComponent<Admob>();
        int rewards = 0;
        ads.OnRewardCompleted += (sender, e) => rewards++;
        ads.RequestRewardVideo();
        Assert.True(ads.isRewardVideoAvailable());
        ads.showRewardVideo();
        ads.showRewardVideo();
        Assert.Equal(1, rewards);
        Assert.False(ads.isRewardVideoAvailable());
    }

    [Fact]
    public void ServerCallWithNothingListeningRaisesFailed()
    {
        using var play = new Play(null);
        // Port 0 yields a free port, and stopping the listener leaves nothing there, so requests
        // sent through this proxy fail.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        listener.Stop();
        var http = new GameObject("http", typeof(HTTPCommunication)).GetComponent<HTTPCommunication>();
        // The type "none" shows whether the event arrived at all.
        EventParam reply = new EventParam { type = "none" };
        http.StartListening("SERVER_RESPONSE", e => reply = e);
        http.callServer("{}");
        Engine.Frame();
        // The proxy is reset before the asserts, so a failed check cannot leave it pointing at the
        // dead port.
        HttpClient.DefaultProxy = new WebProxy();
        Assert.Equal("FAILED", reply.type);
        Assert.Null(reply.data);
    }
}
