using UnityEngine;

/// <summary>
/// On the ball: a swipe up the screen throws it once, and 2 s later, when it has reached the
/// boards, the game manager brings the next ball and umpire.
/// </summary>
public class SwipeScript : MonoBehaviour
{
    public bool isBallHit;
    public float throwForce = 1f;
    private Vector3 swipeStart;
    private bool isSwiping, isThrown;
    private Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            swipeStart = Input.mousePosition;
            isSwiping = true;
        }

        // A release that does not move up the screen throws nothing.
        if (Input.GetMouseButtonUp(0) && isSwiping && !isThrown && Input.mousePosition.y > swipeStart.y)
        {
            isThrown = true;
            Vector3 swipe = Input.mousePosition - swipeStart;
            rb.AddForce(new Vector3(swipe.x, swipe.y, swipe.y) * throwForce);
            audiomanager.player("ball");
            Invoke("nextBall", 2f);
        }
    }

    void nextBall()
    {
        GameObject.Find("Script").GetComponent<Gamemanager>().AddBall();
    }
}
