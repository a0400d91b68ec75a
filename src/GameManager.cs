/*
 * Runs one timed round of a ball-throwing game and the menus around it, along with Facebook login,
 * server sync of the best score and a leaderboard. Startgame resets state, spawns a ball and
 * starts the LoseTime countdown; changeUmpire scores each hit, and a run of matching hits buys
 * extra seconds through addtime. When the clock reaches zero, gameCompleted runs two seconds
 * later, saves a new best locally and sends the round's score when a Facebook id is known.
 * Facebook callbacks chain from Awake to a getUserData request, and server replies come back
 * through onServerResponse, which hands leaderboard data to the one-entry-at-a-time loadAllFBImg
 * chain. The ad banner is hidden during play and shown on menus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using SimpleJSON;
using Facebook.Unity;

public class Gamemanager : MonoBehaviour
{
    [SerializeField]
    private GameObject ball;

    /// <summary>
    /// Static, so it survives reloads of the scene by Restart; the intro popup is therefore shown
    /// only on the first Start while the app runs.
    /// </summary>
    private static bool isIntroFirst = false;
    /// <summary>
    /// Only tballthrowTime gets the 60 initializer; cballthrowTime stays 0 until Startgame copies
    /// the other value into it.
    /// </summary>
    public float cballthrowTime,  tballthrowTime = 60f;
    private GameObject dBall;
    public GameObject Splash;
    public GameObject umpire;
    public GameObject[] umpiress;
    /// <summary>
    /// Index into umpiress of the target currently shown, or -1 when none is; AddBall copies it to
    /// previousUmpire before choosing a new one.
    /// </summary>
    int currentUmpire = -1;
    int previousUmpire = -1;
    Gamemanager parentScript;
    public Text scoreText;
    int score;
    public GameObject mainCamera;
    private Vector3 cameraOffset;
    Vector3 cameraDefalePos;
    public Text timeinterval;
    public GameObject idleimage;
    public TextMesh countdowntext;
    public GameObject scoreboard, gameover;
    public Text displayscore, highscore;
    public GameObject home;
    public GameObject high;
    public EvlaRixPromoBanner introAdPopup, exitPopup;
    /// <summary>
    /// Seconds left in the round, counted down by LoseTime and raised by addtime; a new ball is
    /// spawned only while it is above zero.
    /// </summary>
    int timeleft = 60;
    private Admob admob;
    public GameObject addtimegameobject;
    public GameObject timer, three, four, five, intro;
    /// <summary>
    /// Run of consecutive correct hits; reset to 0 by a wrong target or by a ball replaced without
    /// being hit, and it sets the bonus size in addtime.
    /// </summary>
    int count;
    public GameObject promo, leaderboard;

    public UnityEngine.UI.Image fbimage;
    public UnityEngine.UI.Text fb_text;
    public UnityEngine.GameObject loading_dis;
    public UnityEngine.Sprite[] MyTempImg;
    public string[] MyPlayerName, MyScore;


    string fbName=string.Empty, fbId=string.Empty, fbEmail=string.Empty;
    /// <summary>
    /// Profile pictures already fetched, keyed by Facebook id and shared by the player picture and
    /// the leaderboard, so an id is downloaded once while this object lives.
    /// </summary>
    Dictionary<string, Texture2D> fbImageTexture = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Filled by LoginCallback2; while its fbId is empty, neither server update is sent.
    /// </summary>
    UserData USERDATA = new UserData();
    Animator anim;
    /// <summary>
    /// While true, holding Escape opens the exit popup; it is false only during a round.
    /// </summary>
    bool isQuitPopup;

    public GameObject[] promotionimage;
    HTTPCommunication hTTP;
    int currentPimage = -1;
    int hScoreValue;
    /// <summary>
    /// Rank text passed to the leaderboard; a server rank of "0" is shown as "-".
    /// </summary>
    string myRank="-";
    int totalLeaderCnt;
    List<EvlarixCore.LeaderBoardObj> MyTempList = new List<EvlarixCore.LeaderBoardObj>();

    /// <summary>
    /// Starts the login chain: the Init callback logs in on success, while an SDK that is already
    /// initialized only records activation and does not log in again here.
    /// </summary>
    void Awake()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an activate App Event
            FB.ActivateApp();
        }
    }

    public void OnEnable()
    {
      
        
    }
    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            onFBLogin();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Called by the SDK when its own UI covers or uncovers the game; a timeScale of 0 also freezes
    /// the WaitForSeconds in LoseTime, so the countdown pauses too.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    void onFBLogin()
    {
        Debug.Log("onFB login " + FB.IsInitialized);
        // The email permission can be declined, which is why LoginCallback2 reads email with
        // TryGetValue.
        var perms = new List<string>() { "public_profile", "email" };
        FB.LogInWithReadPermissions(perms, AuthCallback);

    }
    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            // Login alone gives no profile, so the id, name and email are read by a second Graph
            // call.
            FB.API("/me?fields=id,name,email", HttpMethod.GET, LoginCallback2);
        }
        else
        {
            Debug.Log("User cancelled login");
        }
    }

    private void LoginCallback2(IGraphResult result)
    {
        if (result.Error != null)
        {
         
            Debug.Log("Error Response:\n" + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("Login cancelled by Player");
        }
        else
        {
            // name and id are read with the indexer, so a successful reply must contain them;
            // email falls back to an empty string.
            fbName = result.ResultDictionary["name"].ToString();
            fb_text.text = fbName;
            fbId = result.ResultDictionary["id"].ToString();
            object emailValue;
            fbEmail = result.ResultDictionary.TryGetValue("email", out emailValue) && emailValue != null ? emailValue.ToString() : string.Empty;
            USERDATA.fbId = fbId;
            USERDATA.name = fbName;
            USERDATA.emailId = fbEmail;
            loadFBImage(fbimage, fbId);

            // Asks the game server for this player's stored record; the reply arrives at
            // onServerResponse under getUserData.
            GetUserData gameData = new GetUserData() { request = "getUserData", fbId = fbId, tableName = "umpirescall" };
            string gameDataString = JsonUtility.ToJson(gameData);
            hTTP.callServer(gameDataString);
        }
    }

    /// <summary>
    /// Sets img to the 128x128 picture for id, taken from the cache when present and otherwise
    /// after a Graph fetch; a failed fetch leaves the image as it was. The sprite rectangle assumes
    /// the texture has the requested 128x128 size.
    /// </summary>
    void loadFBImage(Image img, string id)
    {
        Texture2D imgTemp = null;
        if (fbImageTexture.TryGetValue(id, out imgTemp))
        {
            img.sprite = Sprite.Create(imgTemp, new Rect(0, 0, 128, 128), new Vector2());
        }
        else
        {
            FB.API(id + "/picture?type=square&width=128&height=128", HttpMethod.GET, result =>
            {

                if (result.Error == null && result.Texture != null)
                {
                    // Cached so later requests for this id skip the network.
                    fbImageTexture.Add(id, result.Texture);
                    img.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
                }
            });
        }
    }

    /// <summary>
    /// Reads the saved best, which is 0 when nothing is stored, registers for server replies and
    /// shows the banner while the menu is up.
    /// </summary>
    void Start()
    {
        anim = GetComponent<Animator>();
        isQuitPopup = true;
        anim.Play("scale");
        leaderboard.SetActive(false);
        hScoreValue = PlayerPrefs.GetInt("Highscore");
        highscore.text = hScoreValue + string.Empty;

        hTTP = GetComponent<HTTPCommunication>();
        hTTP.StartListening("SERVER_RESPONSE", onServerResponse);
        admob = GetComponent<Admob>();
        admob.RequestBanner();
        admob.bannerVisisble(true);
        if (!isIntroFirst)
        {
            introAdPopup.startPopup();
            isIntroFirst = true;
        }
    }

    public void close()
    {
        promo.SetActive(false);
    }
    /// <summary>
    /// Replies whose type is not SUCCESS are dropped silently; the request field says which call is
    /// being answered.
    /// </summary>
    void onServerResponse(EventParam eventParam)
    {
        var jsonNode = JSON.Parse(eventParam.data);
        if (eventParam.type == "SUCCESS")
        {
            switch ((string)jsonNode["request"])
            {
                case "getLeaderBoard":
                    myRank = "-";
                    if(jsonNode["myRank"]!="0")
                    {
                        myRank= jsonNode["myRank"];
                    }
                    MyTempList = new List<EvlarixCore.LeaderBoardObj>();
                    totalLeaderCnt = jsonNode["leaderData"].Count;
                    // With entries, the board is shown at the end of the loadAllFBImg chain; with
                    // none, it is shown at once with an empty list.
                    if (totalLeaderCnt > 0)
                    {
                        loadAllFBImg(0, jsonNode);
                    }
                    else
                    {
                        EvlarixCore.LeaderBoardManager.DisplayLeaderBoard(MyTempList, string.Empty, string.Empty + hScoreValue, myRank, "https://www.facebook.com/samplestudiopage/");
                        loading_dis.SetActive(false);
                    }
                    break;
                case "getUserData":
                    // No record on the server: one is created with score 0, but only for a
                    // logged-in player.
                    if (jsonNode["result"] == "FAILED")
                    {
                        
                        if (USERDATA.fbId != string.Empty)
                        {
                            USERDATA.request = "updateUserData";
                            USERDATA.score = 0;
                            USERDATA.gameData = string.Empty;
                            string data = JsonUtility.ToJson(USERDATA);
                            hTTP.callServer(data);
                        }
                    }
                    else
                    {
                        // The server value replaces the local best, even when the local one is
                        // higher.
                        hScoreValue = jsonNode["score"];
                        PlayerPrefs.SetInt("Highscore", hScoreValue);
                        highscore.text = string.Empty + hScoreValue;
                    }
                    break;
                case "updateUserData":
                    break;
            }
        }
    }

    /// <summary>
    /// Walks the entries one at a time. Entry i is appended once its picture is cached or its fetch
    /// ends, then i+1 follows, so the list keeps server order. The last entry shows the board.
    /// </summary>
    void loadAllFBImg(int i, JSONNode data)
    {
        EvlarixCore.LeaderBoardObj MYOBJ= new EvlarixCore.LeaderBoardObj();
        MYOBJ.PlayerName = data["leaderData"][i]["name"];
        MYOBJ.PlayerScore = data["leaderData"][i]["score"];
        Texture2D temp = null;
        if (fbImageTexture.TryGetValue(data["leaderData"][i]["fb_id"], out temp))
        {
            MYOBJ.ProfileSprite = temp;
            MyTempList.Add(MYOBJ);
            // Cached picture: the entry is added and the next one starts at once, with no network
            // wait.
            if (i + 1 < totalLeaderCnt)
            {
                loadAllFBImg(i + 1, data);
            }
            else
            {
                EvlarixCore.LeaderBoardManager.DisplayLeaderBoard(MyTempList, string.Empty, string.Empty + hScoreValue, myRank, "https://www.google.co.in/webhp?hl=en&sa=X&ved=0ahUKEwihosrQm9vcAhVMP48KHQChALQQPAgD");
                loading_dis.SetActive(false);
            }

        }
        else
        {
            // Cache miss: i and data are captured, so the next step starts only inside this
            // callback, which keeps entries in server order.
            FB.API(data["leaderData"][i]["fb_id"] + "/picture?type=square&width=128&height=128", HttpMethod.GET, result =>
            {

                // An entry whose picture fails is listed without one, so the chain still ends.
                if (result.Error == null && result.Texture != null)
                {
                    fbImageTexture.Add(data["leaderData"][i]["fb_id"], result.Texture);
                    MYOBJ.ProfileSprite = result.Texture;
                }
                MyTempList.Add(MYOBJ);
                if (i + 1 < totalLeaderCnt)
                {
                    loadAllFBImg(i + 1, data);
                }
                else
                {
                    loading_dis.SetActive(false);
                    EvlarixCore.LeaderBoardManager.DisplayLeaderBoard(MyTempList, string.Empty, string.Empty + hScoreValue, myRank, "https://www.facebook.com/samplestudiopage/");
                }
            });
        }
    }

    /// <summary>
    /// Sends the score of the round just ended, not the best, and does nothing without a Facebook
    /// id.
    /// </summary>
    void updateUserDataToServer()
    {
        if (USERDATA.fbId != string.Empty)
        {
            USERDATA.request = "updateUserData";
            USERDATA.score = score;
            USERDATA.gameData = string.Empty;
            string data = JsonUtility.ToJson(USERDATA);
            hTTP.callServer(data);
        }
    }

    void OnCollisionEnter(Collision collision)
    {

    }

    /// <summary>
    /// Opens the panel first; it is filled when the getLeaderBoard reply is processed.
    /// </summary>
    public void highscoreboard()
    {
        leaderboard.SetActive(true);
       
        getHighScoreFromServer();
    }

    void getHighScoreFromServer()
    {
        GetUserData gameData = new GetUserData() { request = "getLeaderBoard", fbId = USERDATA.fbId, tableName = "umpirescall" };
        string gameDataString = JsonUtility.ToJson(gameData);
        hTTP.callServer(gameDataString);
    }

    public void settimeinterval(float timevalue)
    {
        timeinterval.text = timevalue.ToString();
    }

    public void camerascreen(bool activeStatus)
    {

    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            // Escape during a round does nothing, because Startgame sets isQuitPopup to false.
            if (isQuitPopup == true)
            {
                exitPopup.startPopup();
                return;
            }
        }
    }

    public void Startgame()
    {
       
        home.SetActive(true);
        cballthrowTime = tballthrowTime;
        Splash.SetActive(false);
        score = 0;
        count = 0;
        timeleft = 60;
        previousUmpire = -1;
        if (currentUmpire > -1)
        {
            // Hides an umpire left visible by a round that ended early, as through homebutton,
            // which does not clear currentUmpire.
            umpiress[currentUmpire].SetActive(false);
        }

        // Setting -1 before AddBall makes it see no previous target, so the new one fades straight
        // in without fading out first.
        currentUmpire = -1;
        // With the default argument of -1, this call changes nothing.
        changeUmpire();
        isQuitPopup = false;
        countdowntext.text = string.Empty + timeleft;

        AddBall();
        UpdateScore();
        // Started by name so that homebutton and LoseTime itself can stop it with the same string.
        StartCoroutine("LoseTime");
        scoreboard.SetActive(true);
        gameover.SetActive(false);
        if (admob)
        {
            // Requested at the start so that gameCompleted or homebutton can show it.
            admob.RequestInterstitial();
            admob.bannerVisisble(false);
        }

    }

    public void playagain()
    {
        gameover.SetActive(false);
        Startgame();
    }

    public void Quit()
    {
        exitPopup.startPopup();
    }

    void LateUpdate()
    {

    }

    /// <summary>
    /// Hides the old target, picks a new one from 0 to 4 (the int upper bound is exclusive; it may
    /// repeat) and replaces the ball. Example: previous 2, new 4: target 2 is hidden now, the
    /// umpire fades to 0 over 0.2 s, then movetoUmpireUp shows 4 and fades it back in.
    /// </summary>
    public void AddBall()
    {
        previousUmpire = currentUmpire;
        if (previousUmpire >= 0)
        {
            umpiress[previousUmpire].SetActive(false);
        }

        currentUmpire = UnityEngine.Random.Range(0, 5);
        if (previousUmpire == -1)
        {
            movetoUmpireUp();
        }
        else
        {
            movetoUmpireDown();
        }

        if (dBall)
        {
            // A ball replaced before it was hit ends the streak.
            if (!dBall.GetComponent<SwipeScript>().isBallHit)
            {
                count = 0;
                Debug.Log("countzero" + count);
            }
            // The old ball is destroyed after 2 seconds, but the field is cleared now so a new
            // ball can take its place.
            Destroy(dBall, 2);
            dBall = null;
        }

        // Once time is up, the old ball is still cleared, but no new one is spawned.
        if (timeleft <= 0)
        {
            return;
        }
        dBall = Instantiate(ball, new Vector3(0, 0.68f, -14.69f), Quaternion.identity);
        dBall.transform.parent = gameObject.transform;
    }
    /// <summary>
    /// Run by the Invoke in LoseTime. A new best is stored before updateUserDataToServer runs; then
    /// an interstitial is shown and the banner returns.
    /// </summary>
    void gameCompleted()
    {
        if (dBall)
        {
            Destroy(dBall);
            dBall = null;
        }
        umpiress[currentUmpire].SetActive(false);
        currentUmpire = -1;
        gameover.SetActive(true);
        home.SetActive(false);
        isQuitPopup = true;
        displayscore.text = string.Empty + score;
        // Only a higher score replaces the best; a tie keeps the old one.
        if (score > hScoreValue)
        {
            hScoreValue = score;
            PlayerPrefs.SetInt("Highscore", score);
            highscore.text = string.Empty + score;
        }
        updateUserDataToServer();

        if (admob)
        {
            admob.showInterstitialAd();
            admob.bannerVisisble(true);
        }
    }



    /// <summary>
    /// The bonus follows the streak after it has been incremented: a count of 1–2 gives 3 seconds,
    /// 3–4 gives 4 and 5 or more gives 5. Example: the fourth hit in a row has count 4, so timeleft
    /// rises by 4. Each branch swaps the timer for the matching number and shakes it for 1 s; its
    /// oncomplete method then restores the timer.
    /// </summary>
    void addtime()
    {
        if (count >= 3 && count <= 4)
        {
            four.SetActive(true);
            timer.SetActive(false);

            timeleft = timeleft + 4;
            iTween.ShakePosition(four, iTween.Hash("y", 0.2, "time", 1f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "moveright", "oncompletetarget", this.gameObject));

        }

        else if (count >= 5)
        {
            timer.SetActive(false);
            five.SetActive(true);
            timeleft = timeleft + 5;

            iTween.ShakePosition(five, iTween.Hash("y", 0.2, "time", 1f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "moveright1", "oncompletetarget", this.gameObject));
        }
        else
        {
            timer.SetActive(false);
            timeleft = timeleft + 3;
            three.SetActive(true);
            iTween.ShakePosition(three, iTween.Hash("y", 0.2, "time", 1f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "moveright2", "oncompletetarget", this.gameObject));
        }

    }
    /// <summary>
    /// The three oncomplete targets do the same thing: show the timer and hide every bonus number,
    /// whichever one was shaken.
    /// </summary>
    void moveright()
    {

        timer.SetActive(true);
        three.SetActive(false);
        four.SetActive(false);
        five.SetActive(false);
    }
    void moveright1()
    {
        timer.SetActive(true);
        three.SetActive(false);
        four.SetActive(false);
        five.SetActive(false);
       

    }
    void moveright2()
    {
        timer.SetActive(true);
        three.SetActive(false);
        four.SetActive(false);
        five.SetActive(false);
    }
    /// <summary>
    /// hitvalue is the index of the target struck. A different index breaks the streak and scores
    /// nothing; the current one adds a point and a streak step, and adds time only while the round
    /// is still running. Example: with count at 4, a correct hit makes count 5 and adds 5 seconds.
    /// </summary>
    public void changeUmpire(int hitvalue = -1)
    {
        if (hitvalue >= 0)
        {
            if (hitvalue != currentUmpire)
            {
                count = 0;
                return;
            }
            score++;
            count++;
            Debug.Log("count" + count);
            if (timeleft > 0)
            {
                addtime();
            }

            UpdateScore();
        }
    }
    public void introfalse()
    {
        
    }

    /// <summary>
    /// Fades the umpire out over 0.2 s, after which iTween calls movetoUmpireUp by name on this
    /// object to show the new target.
    /// </summary>
    private void movetoUmpireDown()
    {
        iTween.FadeTo(umpire, iTween.Hash("alpha", 0f, "time", 0.2f, "oncomplete", "movetoUmpireUp", "oncompletetarget", this.gameObject));
    }
    private void movetoUmpireUp()
    {
        // currentUmpire may already be -1 when the fade ends, and then nothing is shown.
        if (currentUmpire > -1)
        {
            umpiress[currentUmpire].SetActive(true);
            iTween.FadeTo(umpire, iTween.Hash("alpha", 1f, "time", 0.2f));
        }
    }
    public void RateUs()
    {
        Application.OpenURL("market://details?id=com.evlarix.umpirescall");
    }
    public void MoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    void UpdateScore()
    {
        scoreText.text = string.Empty + score;
    }
    /// <summary>
    /// Stops the countdown and cancels any pending gameCompleted, so leaving within the 2-second
    /// delay does not bring up the game-over screen.
    /// </summary>
    public void homebutton()
    {
        home.SetActive(false);
        Splash.SetActive(true);
        isQuitPopup = true;
        gameover.SetActive(false);
        Destroy(dBall);
        dBall = null;
        StopCoroutine("LoseTime");
        CancelInvoke("gameCompleted");
        if (admob)
        {
            admob.showInterstitialAd();
        }
    }
    public void Restart()
    {
        SceneManager.LoadScene("board");
    }

    public void flickspinner()
    {
        Application.OpenURL("market://details?id=com.evlarix.flickspinner");
        promo.SetActive(false);
    }
    public void wcl()
    {
        promo.SetActive(false);
        Application.OpenURL("market://details?id=air.evlarix.worldcricketlive");
    }
    public void robber()
    {
        promo.SetActive(false);
        Application.OpenURL("market://details?id=com.evlarix.robberbag");
    }

    /// <summary>
    /// Ticks once per second of scaled time. Example: from 60 with no bonus, the 60th tick reaches
    /// 0, shows "Times up!" and schedules gameCompleted 2 s later.
    /// </summary>
    IEnumerator LoseTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            timeleft--;
            countdowntext.text = string.Empty + timeleft;

            if (timeleft <= 0)
            {
                StopCoroutine("LoseTime");
                countdowntext.text = "Times up!";
                Invoke("gameCompleted", 2);
            }
        }
    }
}
