/*
 * Drives whole-game scenarios through Play: each test starts a fresh run, gives text commands such
 * as clicks, throws and waits, and then checks which objects exist and what their Text or TextMesh
 * shows. A throw strikes about 1 s after it is made, and the next ball appears about 2.1 s after
 * it. Each hit adds the bonus seconds named by its label: three, four or five.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    [Fact]
    public void LoadingBarFillsOverSixtyFramesThenBoardOpens()
    {
        using var play = new Play("preloader");
        play.Do("wait 0.5");
        // Half a second in, the bar is near half full; the board's Script object must appear only
        // on the frame after fillamount reaches 1.
        Assert.InRange(GameObject.Find("fill").GetComponent<Image>().fillAmount, 0.4f, 0.6f);
        for (int i = 0; i < 31; i++) Engine.Frame();
        Assert.Equal(1f, GameObject.Find("preloader").GetComponent<preloader>().fillamount);
        Assert.False(play.Shown("Script"));
        Engine.Frame();
        Assert.True(play.Shown("Script"));
    }

    [Fact]
    public void BoardStartShowsSavedBestPromoOnceAndPlayServicesLog()
    {
        // Play(null) loads no scene, so the saved best can be stored after the constructor's
        // engine reset and before the board first starts.
        using var play = new Play(null);
        PlayerPrefs.SetInt("Highscore", 7);
        play.Load("board");
        Assert.Equal("7", play.Text("best"));
        Assert.True(play.Shown("promo"));
        Assert.Contains("PlayServ start", play.Output);
        // The click reloads the board without Play.Load, so its 0.1 s wait is given here; the
        // promo is expected only on the first board start of a run.
        play.Do("click Restart", "wait 0.1");
        Assert.Equal("7", play.Text("best"));
        Assert.False(play.Shown("promo"));
    }

    [Fact]
    public void StartgameBeginsSixtySecondRoundWithUmpireAndBall()
    {
        using var play = new Play();
        play.Do("click Startgame");
        Assert.Equal("60", play.Text("countdown"));
        Assert.Equal("0", play.Text("score"));
        // Umpire itself fails unless exactly one "umpire i" object is shown.
        Assert.InRange(play.Umpire, 0, 4);
        Assert.True(play.Shown("Sphere(Clone)"));
        Assert.False(play.Shown("Splash"));
        play.Do("wait 1");
        Assert.Equal("59", play.Text("countdown"));
    }

    [Fact]
    public void ThrowPlaysSoundOnceThenNextBallFollows()
    {
        using var play = new Play();
        play.Do("click Startgame");
        var first = GameObject.Find("Sphere(Clone)");
        // The second throw comes while the first ball is still out, and only one ball sound is
        // expected; the next ball appears between 1.9 s and 2.1 s.
        play.Do("throw", "throw", "wait 1.9");
        Assert.Equal(1, play.Count("Plays sound ball"));
        Assert.Single(Engine.Objects, o => o.name == "Sphere(Clone)");
        play.Do("wait 0.2");
        Assert.Equal(2, Engine.Objects.Count(o => o.name == "Sphere(Clone)"));
        play.Do("wait 2");
        // Assert.False uses the GameObject's bool conversion, which is false once the object is
        // destroyed.
        Assert.False(first);
        Assert.True(play.Shown("Sphere(Clone)"));
    }

    [Fact]
    public void HitOnTheUmpiresBoardScoresAddsTimeAndTiltsIt()
    {
        using var play = new Play();
        play.Do("click Startgame");
        // Boards are named by umpire index, so this is the board the hit will strike.
        var board = GameObject.Find(play.Umpire.ToString()).transform;
        play.Hit();
        Assert.Equal("1", play.Text("score"));
        Assert.True(play.Shown("three"));
        Assert.False(play.Shown("timer"));
        Assert.Contains("Plays sound board", play.Output);
        play.Do("wait 0.5");
        // RotateTo here sets its x angle only when its time runs out, so these are the end angles
        // of the tilt.
        Assert.Equal(-20f, board.localEulerAngles.x);
        play.Do("wait 0.5");
        Assert.Equal(0f, board.localEulerAngles.x);
        Assert.True(play.Shown("timer"));
        Assert.False(play.Shown("three"));
        // 60 s minus the 2 s waited, plus the 3 s bonus of "three", gives 61.
        Assert.Equal("61", play.Text("countdown"));
    }

    [Fact]
    public void StreakBonusGrowsAndWrongBoardOrMissResetsIt()
    {
        using var play = new Play();
        play.Do("click Startgame");
        float start = Time.time;
        var labels = new List<string>();
        void Throw(string command)
        {
            // One second brings the ball to its board, where the label is read; the extra 1.3 s
            // lets the next ball appear.
            play.Do(command, "wait 1");
            labels.Add(new[] { "three", "four", "five" }.FirstOrDefault(play.Shown) ?? "none");
            play.Do("wait 1.3");
        }
        for (int i = 0; i < 5; i++) Throw("throw " + play.Umpire);
        // (Umpire + 1) % 5 is always another board, e.g. 4 becomes 0; the bare "throw" below
        // misses.
        Throw("throw " + (play.Umpire + 1) % 5);
        for (int i = 0; i < 3; i++) Throw("throw " + play.Umpire);
        Throw("throw");
        for (int i = 0; i < 3; i++) Throw("throw " + play.Umpire);
        // A wrong board or a miss shows no label and restarts the streak at three; the score
        // counts the 5 + 3 + 3 = 11 good hits, and the bonuses sum to 19 + 10 + 10 = 39 s.
        Assert.Equal("three three four four five none three three four none three three four", string.Join(" ", labels));
        Assert.Equal("11", play.Text("score"));
        // 60 s and 39 s of bonus; the game-over screen follows 2 s after.
        play.WaitUntil(start + 100.9);
        // 99 s of play plus 2 s puts the game-over screen at 101 s, between these two checks.
        Assert.False(play.Shown("gameover"));
        play.Do("wait 0.2");
        Assert.True(play.Shown("gameover"));
    }

    [Fact]
    public void BallScoresOnlyOnItsFirstBoard()
    {
        using var play = new Play();
        play.Do("click Startgame");
        int umpire = play.Umpire;
        play.Hit();
        var ball = GameObject.Find("Sphere(Clone)");
        // The same ball strikes a second board directly; neither the sound nor the score may
        // repeat.
        GameObject.Find(((umpire + 1) % 5).ToString()).SendMessage("OnCollisionEnter", new Collision { gameObject = ball });
        Assert.Equal(1, play.Count("Plays sound board"));
        Assert.Equal("1", play.Text("score"));
    }

    [Fact]
    public void HitAfterTimeIsUpScoresWithoutBonus()
    {
        using var play = new Play();
        // A throw at 59.5 s strikes after the countdown has run out, so it scores without a bonus
        // label.
        play.Do("click Startgame", "wait 59.5");
        play.Hit();
        Assert.Equal("1", play.Text("score"));
        Assert.False(play.Shown("three"));
        play.Do("wait 1.5");
        Assert.Equal("1", play.Text("final score"));
    }

    [Fact]
    public void CountdownEndShowsTimesUpThenGameOverSavesBestAndShowsAd()
    {
        using var play = new Play();
        play.Do("click Startgame");
        float start = Time.time;
        play.Hit();
        // One hit's 3 s bonus moves the time-up to 63 s, and game over follows by 65.1 s.
        play.WaitUntil(start + 63.1);
        Assert.Equal("Times up!", play.Text("countdown"));
        Assert.False(play.Shown("gameover"));
        play.Do("wait 2");
        Assert.Equal("1", play.Text("final score"));
        Assert.Equal(1, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal(1, play.Count("Ad shows: INTERSTITIAL"));
    }

    [Fact]
    public void HomeLeavesTheRoundWithoutSaving()
    {
        using var play = new Play();
        play.Do("click Startgame");
        play.Hit();
        // Waiting 70 s outlasts the round, yet no game-over appears and nothing is saved.
        play.Do("click homebutton");
        Assert.True(play.Shown("Splash"));
        Assert.Contains("Ad shows: INTERSTITIAL", play.Output);
        play.Do("wait 70");
        Assert.False(play.Shown("gameover"));
        Assert.Equal("0", play.Text("best"));
        Assert.Equal(0, PlayerPrefs.GetInt("Highscore"));
    }

    [Fact]
    public void PlayAgainStartsOverAndRestartKeepsTheBest()
    {
        using var play = new Play();
        // Round ends with an 80 s wait, past the time-up and the game-over delay.
        play.Round(hits: 1);
        Assert.True(play.Shown("gameover"));
        play.Do("click playagain");
        Assert.False(play.Shown("gameover"));
        Assert.Equal("0", play.Text("score"));
        Assert.Equal("60", play.Text("countdown"));
        play.Do("click Restart", "wait 0.1");
        Assert.Equal("1", play.Text("best"));
        Assert.True(play.Shown("Splash"));
    }

    [Fact]
    public void ExitPopupOpensOnlyOutsideARound()
    {
        using var play = new Play();
        play.Do("click Startgame", "escape");
        Assert.False(play.Shown("exit popup"));
        play.Do("click homebutton", "escape");
        Assert.True(play.Shown("exit popup"));
    }

    [Fact]
    public void LinksOpenTheirPagesAndPromoLinksClosePromo()
    {
        using var play = new Play();
        // Clicking the promo link closes the promo.
        play.Do("click RateUs", "click MoreGames", "click wcl");
        Assert.Contains("Opens market://details?id=com.evlarix.umpirescall", play.Output);
        Assert.Contains("Opens https://play.google.com/store/apps/dev?id=", play.Output);
        Assert.Contains("Opens market://details?id=air.evlarix.worldcricketlive", play.Output);
        Assert.False(play.Shown("promo"));
    }
}
