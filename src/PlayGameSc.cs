using UnityEngine;

/// <summary>
/// Leaderboard hooks that only log or do nothing.
/// </summary>
public class PlayGameSc : MonoBehaviour
{



    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("PlayServ start");
        SingIn();
    }



    private void SingIn()
    {
        Debug.Log("PlayServ sign");
    }

    public static void addscore(long score)
    {
    }

    public static void ShowleaderboardUi()
    {
        Debug.Log("PlayServ show leader");
    }





}
