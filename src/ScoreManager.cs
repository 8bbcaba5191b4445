/*
 * Keeps the score: 20 per diamond and 1 per second of play.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager instance;
    int score;
    public int GetScore
    {
        get 
        {
            return this.score ;
        }
    }

    private void Awake()
    {
        // The time points, 1 every second, start with the game in BallBehaviorController.startGame.
        score = 0;
        if (instance == null)
        {
            instance = this;
        }
    }
    void Update()
    {
        // This check keeps firing every frame after game over, but the stored best is only
        // rewritten when the score beats it, e.g. a score of 57 over a saved 40.
        if (BallBehaviorController.instance.isGameOver)
        {
            CancelInvoke("addTimeScore");
            if(PlayerPrefs.GetInt("HIGH_SCORE",0) < score)
            {
                PlayerPrefs.SetInt("HIGH_SCORE", score);
            }
        }
    }
    public void addDiamondCaptureScore()
    {
        score = score + 20;
        Debug.Log("Scored : "+score);
    }

    public void addTimeScore()
    {
        score++;
    }
}
