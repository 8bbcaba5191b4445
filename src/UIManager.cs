/*
 * Runs the menus: Awake fills the high-score label and decides whether the hint panel shows,
 * OnGameStart launches the run, and the ball controller calls OnGameOver at the end. The other
 * public handlers play a click, then restart the scene or open links, and OnShare opens the
 * Android share sheet with a plain-text message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class UIManager : MonoBehaviour
{
    [SerializeField]
    GameObject startPenal;
    [SerializeField]
    GameObject endPenal;
    [SerializeField]
    GameObject gamePlayPenal;
    [SerializeField]
    Text highScore;
    [SerializeField]
    Text curruntScore;
    [SerializeField]
    Text gameOverScore;


    public static UIManager instance;

    [SerializeField] GameObject hintPenal;

    //Audio
    private AudioSource audioManager;
    [SerializeField] AudioClip buttonClickSound;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }

        startPenal.GetComponent<Animator>().speed = 2.0f;
        endPenal.GetComponent<Animator>().speed = 2.0f;
        audioManager = GetComponent<AudioSource>();

        // A saved best of 0 counts as none, so the label only shows a number once a game has
        // scored above 0.
        if(PlayerPrefs.GetInt("HIGH_SCORE", 0) > 0)
        {
            highScore.text = "High Score: " + PlayerPrefs.GetInt("HIGH_SCORE",0);
        }
        else
        {
            highScore.text = "No HighScore";
        }

        
        // On the first launch the hint panel stays visible and the flag is saved; every later
        // launch hides the panel at once.
        if(PlayerPrefs.GetInt("HINT_SHOWN", 0)==1)
        {
            hintPenal.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("HINT_SHOWN", 1);
        }
    }

    void Update()
    {
        // Refreshed each frame from ScoreManager, since the score changes through invoked timers
        // and triggers.
        curruntScore.text = "Score " + ScoreManager.instance.GetScore;
    }

    public void OnGameStart()
    {
        PlayClickSound();
        BallBehaviorController.instance.isGameStarted = true;
        // startGame sets the plane moving and starts the speed-up and time-score timers.
        BallBehaviorController.instance.startGame();
        
        startPenal.GetComponent<Animator>().Play("StartPenalExit");
        gamePlayPenal.GetComponent<Animator>().Play("GamePlayEnter");
        hintPenal.SetActive(false);
        
    }

    public void OnGameRestart()
    {
        PlayClickSound();
        // Reloading the first scene rebuilds the scene's objects, so all the Awake resets run
        // again.
        SceneManager.LoadScene(0);
    }

    public void OnGameOver()
    {
        // Called once from the ball controller at game over.
        gameOverScore.text = "Score: " + ScoreManager.instance.GetScore;
        endPenal.GetComponent<Animator>().Play("GameOverEnter");
    }

    public void OnLike()
    {
        PlayClickSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.selletro.km.reflactron");
    }

    public void OnShare()
    {
        PlayClickSound();
        // Builds an ACTION_SEND intent with text/plain content and hands it to a chooser started
        // from Unity's current activity; these Java calls only work on Android.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "https://play.google.com/store/apps/details?id=com.selletro.km.ballsamsh");
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser",intentObject,"Share");

        currentActivity.Call("startActivity", chooser);
    }

    public void OnShowMoreApps()
    {
        PlayClickSound();
        Application.OpenURL("https://play.google.com/store/search?q=com.selletro&hl=en");
    }

    public void OnShowVideoHint()
    {
        PlayClickSound();
        Application.OpenURL("https://videos.example/reflector-hint");
    }

    private void PlayClickSound()
    {
        audioManager.PlayOneShot(buttonClickSound);
    }
}
