using UnityEngine;

/// <summary>
/// Static playback point: the clips and AudioSource are filled in Start, so player() called earlier
/// has nothing to play.
/// </summary>
public class audiomanager : MonoBehaviour
{

    public static AudioClip playerhit, playerthrow;
    static AudioSource audiosrc;
    // Start is called before the first frame update
    void Start()
    {
        playerhit = Resources.Load<AudioClip>("board");
        playerthrow = Resources.Load<AudioClip>("ball");

        audiosrc = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only "board" and "ball" play a sound, and any other name is ignored.
    /// </summary>
    public static void player(string clip) {
        switch (clip) {
            case "board":
                audiosrc.PlayOneShot(playerhit);
                break;
            case "ball":
                audiosrc.PlayOneShot(playerthrow);
                break;
                
        }
    }
}
