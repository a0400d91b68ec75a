/*
 * Reacts to a ball hitting this board. On the first scoring contact it reports umpireValue to the
 * Gamemanager found on the "Script" object, plays the board sound and tilts the board back and
 * forth. A one-second lock plus the ball's isBallHit flag keep one throw from scoring twice.
 */
using UnityEngine;

public class Board : MonoBehaviour
{

    private Animator animator;
    /// <summary>
    /// Set on the first contact and cleared by resetFrame one second later; any collision in
    /// between is ignored entirely.
    /// </summary>
    private bool isBoardAnimation;
    Gamemanager parentScript;
    public int umpireValue, add;
    private Vector3 ogScale;
    private Vector3 toScale;
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        GameObject parentObject = GameObject.Find("Script");
        parentScript = parentObject.GetComponent<Gamemanager>();
        // Reparents the board under the "Script" object, so it follows that object's transform.
        transform.parent = parentObject.transform;
        ogScale = new Vector3(transform.localRotation.x, transform.localRotation.y, transform.localRotation.z);
        toScale = new Vector3(0f,-20f,0f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnCollisionExit(Collision collision)
    {
    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Collicion " +collision.gameObject.name);
        if (isBoardAnimation == false)
        {           


            isBoardAnimation = true;
            Invoke("resetFrame", 1f);

            // Every object that collides with the board must carry a SwipeScript.
            if(collision.gameObject.GetComponent<SwipeScript>().isBallHit == false)
            {

                parentScript.changeUmpire(umpireValue);
                audiomanager.player("board");
                scaleUp();
               
               
            }

            // Only the ball clone is marked, so any Board it touches afterwards skips the scoring
            // branch.
            if (collision.gameObject.name == "Sphere(Clone)")
            {
                collision.gameObject.GetComponent<SwipeScript>().isBallHit = true;
            }
        }

    }

    void resetFrame()
    {
        isBoardAnimation = false;
    }


    void scaleDown() {
       iTween.RotateTo(this.gameObject, iTween.Hash("x",0, "time", 0.5f, "easeType", iTween.EaseType.easeInSine));
    }

    void scaleUp() {

        // Tilts to -20 on x over 0.5 s, then scaleDown returns it to 0 over another 0.5 s, so the
        // swing lasts about as long as the lock.
        iTween.RotateTo(this.gameObject, iTween.Hash("x",-20f, "time", 0.5f, "easeType", iTween.EaseType.easeInSine, "onComplete", "scaleDown"));
    }




    }
