/*
 * Ends the game once the ball leaves an obstacle's trigger volume.
 */
using UnityEngine;

public class ObstacalTrigger : MonoBehaviour
{
    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "ball")
        {
            BallBehaviorController.instance.isGameOver = true;
        }
    }
}
