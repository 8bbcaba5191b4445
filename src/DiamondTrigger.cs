/*
 * When the ball enters a diamond's trigger, it plays the pickup animation and sound, adds 20
 * points and removes the diamond two seconds later.
 */
using UnityEngine;

public class DiamondTrigger : MonoBehaviour
{
    [SerializeField] GameObject diamond;
    [SerializeField] AudioClip aquiredSound;

    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "ball")
        {
            diamond.GetComponent<Animator>().Play("DiamondAnimDestroy");
            Destroy(diamond,2.0f);
            ScoreManager.instance.addDiamondCaptureScore();
            diamond.GetComponent<AudioSource>().PlayOneShot(aquiredSound,0.4f);
        }
    }
}
