/*
 * Each platform the ball leaves is removed two seconds later and replaced by one new platform at
 * the track's end.
 */
using UnityEngine;

public class PlateformTrigger : MonoBehaviour
{

    [SerializeField] GameObject thisPlateform;

    private void OnTriggerExit(Collider col)
    {
        if(col.gameObject.tag == "ball")
        {
            Destroy(this.thisPlateform, 2.0f);
            PlateformSpawner.instance.generatePlateform();
        }
    }

}
