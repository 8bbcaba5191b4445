/*
 * Drives the run: startGame moves the plane, which carries the spawned platforms, along negative x
 * at ballSpeed and schedules a speed-up every 10 seconds plus the per-second time score. While the
 * game runs, each click toggles the ball between two animated states and flips cameraPos, which
 * the camera follower reads each frame. Another script sets isGameOver; the next Update then plays
 * the end sound, shows the game-over panel, halts the plane and stops the speed-ups.
 */
using UnityEngine;

public class BallBehaviorController : MonoBehaviour
{
    //for ball behaviour
    public static BallBehaviorController instance;
    [SerializeField] public GameObject plane;
    [SerializeField] public bool ballBehaviour;
     public CameraPosition cameraPos;
    [SerializeField] public float ballSpeed;
    public bool isGameStarted;
    public bool isGameOver;
    
    //audio
    [SerializeField] AudioClip gameOverSound;
    [SerializeField] AudioClip ballBehaviourSound;

    private void Awake()
    {
        // These resets overwrite any values saved in the Inspector for the flags and the camera
        // side.
        isGameStarted=false;
        isGameOver = false;
        cameraPos = CameraPosition.UP_SIDE;
        ballBehaviour = false;
        if (instance==null)
        {
            instance = this;
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        if (isGameStarted && !isGameOver)
        {
            // Clicks before startGame or after game over are ignored, and both toggle directions
            // play the same sound.
            if (Input.GetMouseButtonDown(0))
            {
                if (!ballBehaviour)
                {
                    GetComponent<AudioSource>().PlayOneShot(ballBehaviourSound, 0.5f);
                    GetComponent<Animator>().Play("BallBehaviour");
                    ballBehaviour = true;
                    cameraPos = CameraPosition.DOWN_SIDE;
                }
                else
                {
                    GetComponent<AudioSource>().PlayOneShot(ballBehaviourSound, 0.5f);
                    GetComponent<Animator>().Play("BallBehaviourReset");
                    ballBehaviour = false;
                    cameraPos = CameraPosition.UP_SIDE;
                }
            }
        }
        // Runs once: disabling the controller stops its Update, while the queued stop still fires.
        if (isGameOver)
        {
            GetComponent<AudioSource>().PlayOneShot(gameOverSound, 0.5f);
            Invoke("stopAudioPlayback", 1.5f);
            UIManager.instance.OnGameOver();
            // Zeroing the plane's velocity stops the track, and the platforms parented to it stop
            // with it.
            plane.GetComponent<Rigidbody>().velocity = new Vector3(0.0f, 0.0f, 0.0f);
            CancelInvoke("increaseBallSpeed");
            enabled = false;
        }
    }

    public void increaseBallSpeed()
    {
        // Each call makes the track one unit faster than it is.
        ballSpeed += 1.0f;
        plane.GetComponent<Rigidbody>().velocity = new Vector3(-ballSpeed, 0.0f, 0.0f);
        // Velocity x is negative, so the remainder is zero or negative; it is zero only when the
        // speed is a multiple of 5, e.g. ballSpeed 4 becomes 5 and gives -5.
        if(plane.GetComponent<Rigidbody>().velocity.x%5 == 0)
        {
            increaseBallAnimatorSpeed();
        }
        
    }

    public void increaseBallAnimatorSpeed()
    {
        Debug.Log("Animator Increased");
        GetComponent<Animator>().speed += 1.0f;
    }

    public void startGame()
    {
        plane.GetComponent<Rigidbody>().velocity = new Vector3(-ballSpeed, 0.0f, 0.0f);
        isGameStarted = true;
        // The first speed-up comes after 2 seconds, then every 10; from a starting speed s, the
        // n-th call sets the speed to s+n.
        InvokeRepeating("increaseBallSpeed", 2.0f, 10.0f);
        ScoreManager.instance.InvokeRepeating("addTimeScore", 0.0f, 1.0f);
    }

    private void stopAudioPlayback()
    {
        GetComponent<AudioSource>().Stop();
    }

}
