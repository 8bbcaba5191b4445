using UnityEngine;

/// <summary>
/// Plays the camera animation that matches the ball's current side on every frame and stops
/// switching after game over.
/// </summary>
public class CameraFollowController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!BallBehaviorController.instance.isGameOver)
        {
            if (BallBehaviorController.instance.cameraPos == CameraPosition.UP_SIDE)
            {
                GetComponent<Animator>().Play("camUp");
            }
            else
            {
                GetComponent<Animator>().Play("camDown");
            }
        }
    }
}
