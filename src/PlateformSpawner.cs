/*
 * Builds an endless track: each generatePlateform call places one platform a platform-width beyond
 * the last, parents it to the moving plane, and adds a diamond, an obstacle or nothing. Start lays
 * down 25 in a row, and later calls come when the ball leaves a platform. Because the plane moves,
 * Update re-reads the last platform's real position so the next one joins it without a gap.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class PlateformSpawner : MonoBehaviour
{
    //to spawn endless plateforms
    public static PlateformSpawner instance;
    [SerializeField] GameObject plateform;
    [SerializeField] GameObject[] obstacals;
    [SerializeField] GameObject spawnerPlateform;

    [SerializeField] GameObject diamond;
    //tracers
    Vector3 lastPos;
    GameObject lastPlateform;
    float plateformSize;
    bool isObsGenerated;

    private void Awake()
    {
        isObsGenerated = false;
        lastPos = spawnerPlateform.transform.position;
        // The platform width is taken from the spawner platform's x scale.
        plateformSize = spawnerPlateform.transform.localScale.x;
        if (instance == null)
        {
            instance = this;
        }  
    }
    // Start is called before the first frame update
    void Start()
    {
        // Start runs after every Awake, so BallBehaviorController.instance is already set for the
        // parenting.
        for(int i = 0 ; i < 25 ; i++){
            generatePlateform();
        }
    }

    // Update is called once per frame
    void Update()
    {
        lastPos = lastPlateform.transform.position;
    }

    public void generatePlateform()
    {
        lastPos.x += plateformSize;
        // Gives 1 to 9; values 1 to 5, about 5 in 9, give a diamond when the previous platform had
        // no obstacle.
        int prob = Random.Range(1, 10);
        if(prob <= 5 && !isObsGenerated){
            lastPlateform = Instantiate(plateform, lastPos, Quaternion.identity);
            lastPlateform.transform.parent = BallBehaviorController.instance.plane.transform;

            GameObject diamondObj = Instantiate(diamond, new Vector3 (lastPos.x, lastPos.y+1,lastPos.z), Quaternion.identity);
            diamondObj.transform.parent = lastPlateform.transform;
            diamondObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            isObsGenerated = false;
        }
        else if (!isObsGenerated)
        {
            int obs = Random.Range(0, obstacals.Length);
            lastPlateform = Instantiate(plateform, lastPos, Quaternion.identity);
            lastPlateform.transform.parent = BallBehaviorController.instance.plane.transform;

            GameObject obsGameObj = Instantiate(obstacals[obs], lastPlateform.transform.position, Quaternion.identity);
            obsGameObj.transform.parent = lastPlateform.transform;
            isObsGenerated = true;
        }
        else
        {
            // A platform right after an obstacle is left empty, so obstacles never sit on two
            // platforms in a row.
            lastPlateform = Instantiate(plateform, lastPos, Quaternion.identity);
            lastPlateform.transform.parent = BallBehaviorController.instance.plane.transform;
            isObsGenerated = false;
        }

    }



}
