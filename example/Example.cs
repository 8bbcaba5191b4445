// The host's part, in place of the Unity player: builds scene 0 on the stand-in in stubs/, runs ten
// frames a second and relays the taps, clicks and trigger events typed on standard input.
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Handler names that click may call on UIManager.instance; a name outside this list matches no
    /// case and falls to default, so it prints unknown command instead of reaching GetMethod with a
    /// name it might not find.
    /// </summary>
    static readonly string[] buttons = { "OnGameStart", "OnGameRestart", "OnLike", "OnShare", "OnShowMoreApps", "OnShowVideoHint" };
    // What the ball has met, so that pass, diamond and hit take the next one on the track.
    static readonly HashSet<GameObject> met = new();
    /// <summary>
    /// Handles to the current scene's objects, set again by each BuildScene and read by Show and
    /// the tests.
    /// </summary>
    public static GameObject ball, plane, cam, startPenal, endPenal, gamePlayPenal, hintPenal;
    public static Text highScore, curruntScore, gameOverScore;

    public static void Main(string[] args)
    {
        // The first argument, when given, names the PlayerPrefs file; otherwise it lives in the
        // user's application data folder, which SpecialFolderOption.Create makes if missing.
        PlayerPrefs.path = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "endless-runner-prefs.txt");
        Load();
        // ReadLine returns null at end of input, which ends the program.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Run(line);
        }
    }

    public static void Load()
    {
        // Registering the builder lets SceneManager.LoadScene(0), here or from any later call,
        // destroy every object and rebuild through BuildScene.
        Host.scenes[0] = BuildScene;
        SceneManager.LoadScene(0);
        // One frame runs Awake and Start of the new behaviours before the first line is shown, so
        // the start screen is already set up.
        Host.Frame(0.1f);
        Show();
    }

    // Runs one command, then one frame (wait: S seconds of frames) and shows the screen.
    public static void Run(string command)
    {
        // Extra spaces are ignored; an empty line gives no words, FirstOrDefault yields null and
        // default reports an unknown command.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            // The invariant culture always reads '.' as the decimal point; "wait 2.4" gives 24
            // frames of 0.1 s, "wait 0.04" rounds to 0 frames and only shows the screen, and "wait
            // x" falls through to unknown command.
            case "wait" when words.Length == 2 && float.TryParse(words[1], CultureInfo.InvariantCulture, out float seconds):
                frames = (int)Math.Round(seconds * 10.0f);
                break;
            case "tap":
                // Host.Frame clears tap at the end of the frame below, so a tap lasts exactly one
                // frame.
                Host.tap = true;
                break;
            case "click" when words.Length == 2 && buttons.Contains(words[1]):
                typeof(UIManager).GetMethod(words[1]).Invoke(UIManager.instance, null);
                break;
            // Each guard runs Meet only when its word matched, and the trigger is sent at once;
            // when Meet finds nothing, the plain case of the same word below prints the message.
            case "pass" when Meet<PlateformTrigger>("OnTriggerExit"):
            case "diamond" when Meet<DiamondTrigger>("OnTriggerEnter"):
            case "hit" when Meet<ObstacalTrigger>("OnTriggerExit"):
                break;
            case "pass":
            case "diamond":
            case "hit":
                // Returning here skips the frame and Show, so a failed command leaves the clock
                // unchanged.
                Console.WriteLine("nothing ahead to meet: " + command);
                return;
            default:
                Console.WriteLine("unknown command: " + command);
                return;
        }
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(0.1f);
        }
        Show();
    }

    // The ball meets the next T on the track that it has not met yet; false when there is none.
    static bool Meet<T>(string message) where T : MonoBehaviour
    {
        // GetComponentsInChildren lists the plane's children depth first in the order they were
        // parented, so "next" is the first such object not met since the last BuildScene.
        T next = plane.GetComponentsInChildren<T>().FirstOrDefault(t => !met.Contains(t.gameObject));
        if (next == null)
        {
            return false;
        }
        // Marking before sending means a repeated command always moves on, even when the trigger
        // destroys or keeps the object.
        met.Add(next.gameObject);
        // The ball's Collider is the other party; its "ball" tag is what the triggers look for, as
        // the untagged-collider test shows.
        Host.Trigger(next.gameObject, message, ball.GetComponent<Collider>());
        return true;
    }

    // What the screen shows, and the sounds started since the last line.
    static void Show()
    {
        Console.WriteLine($"t {Host.time:0.0} | \"{highScore.text}\" \"{curruntScore.text}\" \"{gameOverScore.text}\" | start {State(startPenal)} end {State(endPenal)} play {State(gamePlayPenal)} hint {(hintPenal.activeSelf ? "shown" : "hidden")} | ball {ball.GetComponent<BallBehaviorController>().cameraPos} {State(ball)} | camera {State(cam)} | track {plane.GetComponent<Rigidbody>().velocity.x} ball animator {ball.GetComponent<Animator>().speed} | platforms {plane.transform.childCount} | sounds {string.Join(" ", AudioSource.started)}");
        AudioSource.started.Clear();
    }

    /// <summary>
    /// Every object passed here was made by Animated; "-" stands for an Animator that has played
    /// nothing yet.
    /// </summary>
    public static string State(GameObject g) => g.GetComponent<Animator>().state ?? "-";

    // Scene 0 as the scene and its prefabs hold it, with blank clips and no art.
    public static void BuildScene()
    {
        // LoadScene has just destroyed every object, so the old entries can never match again.
        met.Clear();
        ball = Animated("ball");
        ball.tag = "ball";
        ball.AddComponent<Collider>();
        ball.AddComponent<AudioSource>();
        plane = new GameObject("plane");
        plane.AddComponent<Rigidbody>();
        Set(ball.AddComponent<BallBehaviorController>(), "plane", plane, "ballSpeed", 5.0f, "gameOverSound", new AudioClip("gameOver"),
            "ballBehaviourSound", new AudioClip("ballBehaviour"));
        cam = Animated("camera");
        cam.AddComponent<CameraFollowController>();
        new GameObject("score").AddComponent<ScoreManager>();

        GameObject start = Plateform("startPlateform");
        // The start platform is placed before parenting, and setting the parent keeps world
        // positions, so it stays at y -1 and then moves with the plane's velocity.
        start.transform.position = new Vector3(0.0f, -1.0f, 0.0f);
        start.transform.parent = plane.transform;
        // The diamond, obstacles and the "plateform" template are not parented to the plane, so
        // they stay still and Meet never finds them.
        GameObject diamond = Animated("diamond");
        diamond.AddComponent<AudioSource>();
        Set(diamond.AddComponent<DiamondTrigger>(), "diamond", diamond, "aquiredSound", new AudioClip("aquired"));
        GameObject[] obstacals = { new GameObject("spikes"), new GameObject("wall") };
        Array.ForEach(obstacals, o => o.AddComponent<ObstacalTrigger>());
        Set(new GameObject("spawner").AddComponent<PlateformSpawner>(), "plateform", Plateform("plateform"), "obstacals", obstacals,
            "spawnerPlateform", start, "diamond", diamond);

        (startPenal, endPenal, gamePlayPenal, hintPenal) = (Animated("startPenal"), Animated("endPenal"), Animated("gamePlayPenal"), new GameObject("hintPenal"));
        (highScore, curruntScore, gameOverScore) = (Text("highScore"), Text("curruntScore"), Text("gameOverScore"));
        GameObject ui = new GameObject("ui");
        ui.AddComponent<AudioSource>();
        Set(ui.AddComponent<UIManager>(), "startPenal", startPenal, "endPenal", endPenal, "gamePlayPenal", gamePlayPenal, "highScore", highScore,
            "curruntScore", curruntScore, "gameOverScore", gameOverScore, "hintPenal", hintPenal, "buttonClickSound", new AudioClip("click"));
    }

    static GameObject Plateform(string name)
    {
        GameObject plateform = new GameObject(name);
        plateform.transform.localScale = new Vector3(4.0f, 0.5f, 2.0f);
        // thisPlateform refers to its own object, so Instantiate points each copy's field at the
        // copy.
        Set(plateform.AddComponent<PlateformTrigger>(), "thisPlateform", plateform);
        return plateform;
    }

    static GameObject Animated(string name) => new GameObject(name).AddComponent<Animator>().gameObject;

    static Text Text(string name) => new GameObject(name).AddComponent<Text>();

    // Sets serialized fields, private ones too, as a scene does.
    static void Set(object target, params object[] namesAndValues)
    {
        // Arguments come in name, value pairs; an odd count throws IndexOutOfRangeException on i +
        // 1.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            // GetField returns null for a misspelt name, and SetValue then throws, so each name
            // must match a field of the target's own type; private fields declared in a base class
            // are not found this way.
            target.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, namesAndValues[i + 1]);
        }
    }
}
