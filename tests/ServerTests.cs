/*
 * Runs the game against the local server that Server starts and routes HttpClient to as a proxy.
 * Each Play is a fresh run signed in through the FB variables, while the server's records persist
 * across the runs of one test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests
{
    [Fact]
    public void SignedInPlayerIsCreatedThenKeepsItsBestOnTheServer()
    {
        using var server = new Server();
        using (var play = new Play("board", "u1", "Ann"))
        {
            Assert.Equal("Ann", play.Text("player"));
            Assert.True(GameObject.Find("picture").GetComponent<Image>().sprite);
            play.Do("click highscoreboard", "wait 0.1");
            Assert.Equal("1. Ann 0\nBest: 0\nRank: 1", play.Text("leaderboard"));
            // Two hits upload a best of 2; the next run reads it back, and a one-hit round does
            // not lower it.
            play.Round(hits: 2);
        }
        using (var play = new Play("board", "u1", "Ann"))
        {
            Assert.Equal("2", play.Text("best"));
            play.Round(hits: 1);
        }
        using (var play = new Play("board", "u1", "Ann"))
            Assert.Equal("2", play.Text("best"));
    }

    [Fact]
    public void LeaderboardListsPlayersBestFirstWithRankAndCancelledSignInUploadsNothing()
    {
        using var server = new Server();
        using (var play = new Play("board", "u1", "Ann"))
            play.Round(hits: 1);
        using (var play = new Play("board", "u2", "Bob"))
        {
            play.Do("click highscoreboard", "wait 0.1");
            // Players are listed best first, followed by Bob's own best and rank.
            Assert.Equal("1. Ann 1\n2. Bob 0\nBest: 0\nRank: 2", play.Text("leaderboard"));
            Assert.False(play.Shown("loading"));
        }
        // With no FB user, sign-in is cancelled, and the local best of 2 is neither uploaded nor
        // ranked.
        using (var play = new Play())
        {
            Assert.Contains("User cancelled login", play.Output);
            play.Round(hits: 2);
            play.Do("click highscoreboard", "wait 0.1");
            Assert.Equal("1. Ann 1\n2. Bob 0\nBest: 2\nRank: -", play.Text("leaderboard"));
        }
    }
}
