/*
 * Drives the game through Example.Run and checks what it shows, plays and stores, one test at a
 * time because the engine's state is static. Each test gets a new instance: the constructor points
 * PlayerPrefs at a fresh temporary file, seeds Random with 7 and loads scene 0, and Dispose
 * deletes the file. The helpers read the ball singleton, the plane's velocity and the platforms
 * under the plane. Run captures printed output by swapping Console.Out.
 */
using UnityEngine;
using Xunit;

// The tests share the stand-in's static engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test launches scene 0 through the example, with a PlayerPrefs file of its own and a fixed seed.
public class GameTests : IDisposable
{
    /// <summary>
    /// GetTempFileName creates an empty file, which PlayerPrefs reads as holding no keys, so every
    /// test starts from the defaults.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();

    public GameTests()
    {
        PlayerPrefs.path = prefs;
        // Seeding before Load makes the platforms spawned at launch the same on every run.
        UnityEngine.Random.InitState(7);
        Example.Load();
    }

    public void Dispose() => File.Delete(prefs);

    static BallBehaviorController Ball => BallBehaviorController.instance;
    static float Track => Example.plane.GetComponent<Rigidbody>().velocity.x;
    static PlateformTrigger[] Plateforms => Example.plane.GetComponentsInChildren<PlateformTrigger>();

    /// <summary>
    /// This reads the source's playing list, which keeps clips until Stop, not the shared started
    /// list that each Show clears.
    /// </summary>
    static string[] Sounds(Component c) => c.GetComponent<AudioSource>().playing.Select(clip => clip.name).ToArray();

    // Runs the example's commands and returns what they print.
    static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Array.ForEach(commands, Example.Run);
        Console.SetOut(console);
        return output.ToString();
    }

    [Fact]
    public void LaunchShowsTheStartPanelAndBuildsTheTrack()
    {
        Assert.Equal(2.0f, Example.startPenal.GetComponent<Animator>().speed);
        Assert.Equal("No HighScore", Example.highScore.text);
        // The start platform sits at x 0, so only the 25 spawned ahead are counted.
        Assert.Equal(25, Plateforms.Count(p => p.transform.position.x > 0.0f));
        Assert.True(Example.hintPenal.activeSelf);
        Example.Load();
        Assert.False(Example.hintPenal.activeSelf);
    }

    [Fact]
    public void StartButtonStartsTheGame()
    {
        Run("click OnGameStart");
        Assert.Equal(new[] { "click" }, Sounds(UIManager.instance));
        // -5 is the negated ballSpeed that BuildScene sets.
        Assert.Equal(-5.0f, Track);
        Assert.Equal("StartPenalExit", Example.State(Example.startPenal));
        Assert.Equal("GamePlayEnter", Example.State(Example.gamePlayPenal));
        Assert.False(Example.hintPenal.activeSelf);
    }

    [Fact]
    public void TapFlipsTheBallAndTheCameraBetweenStartAndGameOverOnly()
    {
        // The first tap, before the start, is expected to change nothing.
        Run("tap", "click OnGameStart", "tap");
        Assert.Equal(CameraPosition.DOWN_SIDE, Ball.cameraPos);
        Assert.Equal("BallBehaviour", Example.State(Example.ball));
        Assert.Equal("camDown", Example.State(Example.cam));
        Assert.Equal(new[] { "ballBehaviour" }, Sounds(Ball));
        Run("tap");
        Assert.Equal("BallBehaviourReset", Example.State(Example.ball));
        Assert.Equal("camUp", Example.State(Example.cam));
        Run("hit", "tap");
        Assert.Equal(CameraPosition.UP_SIDE, Ball.cameraPos);
    }

    [Fact]
    public void SpeedUpsAddOneUnitEachUntilGameOver()
    {
        // Starting from 3, the track is expected at -6 after 22.5 s, three steps of one unit, and
        // at 0 once the game is over.
        Ball.ballSpeed = 3.0f;
        Run("click OnGameStart", "wait 22.5");
        Assert.Equal(-6.0f, Track);
        Assert.Equal(2.0f, Example.ball.GetComponent<Animator>().speed);
        Run("hit", "wait 10");
        Assert.Equal(0.0f, Track);
    }

    [Fact]
    public void LeftPlateformGoesTwoSecondsLaterAndOneIsAddedAtTheFarEnd()
    {
        PlateformTrigger[] before = Plateforms;
        Run("pass");
        // The new platform is expected 4 units past the old last one, the template's x scale.
        Assert.Equal(before.Last().transform.position.x + 4.0f, Plateforms.Last().transform.position.x);
        // The pass's own frame plus 18 frames puts the clock 1.9 s after the exit, so the 2 s
        // destroy is not due; 0.2 s more passes it, and the 1e-4 tolerance absorbs float drift in
        // the sums.
        Run("wait 1.8");
        Assert.True(before[0] != null);
        Run("wait 0.2");
        Assert.True(before[0] == null);
        Assert.Equal(before.Length, Plateforms.Length);
    }

    [Fact]
    public void NeverTwoObstacalsInARow()
    {
        for (int i = 0; i < 200; i++)
        {
            PlateformSpawner.instance.generatePlateform();
        }
        // A platform with an obstacle counts as 'O' even if it also holds a diamond.
        string track = string.Concat(Plateforms.Select(p => p.gameObject.GetComponentsInChildren<ObstacalTrigger>().Any() ? 'O' : p.gameObject.GetComponentsInChildren<DiamondTrigger>().Any() ? 'D' : '-'));
        Assert.DoesNotContain("OO", track);
        Assert.All(new[] { "O", "D", "-" }, kind => Assert.Contains(kind, track));
    }

    [Fact]
    public void DiamondGivesTwentyPointsAndGoesTwoSecondsLater()
    {
        DiamondTrigger diamond = Example.plane.GetComponentsInChildren<DiamondTrigger>()[0];
        Run("diamond");
        Assert.Equal(20, ScoreManager.instance.GetScore);
        Assert.Equal("DiamondAnimDestroy", Example.State(diamond.gameObject));
        Assert.Equal(new[] { "aquired" }, Sounds(diamond));
        // With the diamond command's own frame, 2.1 s pass, past the diamond's delayed destroy.
        Run("wait 2");
        Assert.True(diamond == null);
    }

    [Fact]
    public void ColliderWithoutTheBallTagChangesNothing()
    {
        Collider rock = new GameObject("rock").AddComponent<Collider>();
        int plateforms = Plateforms.Length;
        // Every trigger under the plane, platforms included, gets both messages from a collider
        // without the "ball" tag.
        foreach (MonoBehaviour trigger in Example.plane.GetComponentsInChildren<MonoBehaviour>())
        {
            Host.Trigger(trigger.gameObject, "OnTriggerEnter", rock);
            Host.Trigger(trigger.gameObject, "OnTriggerExit", rock);
        }
        Run("wait 3");
        Assert.Equal(plateforms, Plateforms.Length);
        Assert.Equal(0, ScoreManager.instance.GetScore);
        Assert.False(Ball.isGameOver);
    }

    [Fact]
    public void ScoreCountsEachSecondOfPlayOnly()
    {
        Run("wait 5");
        Assert.Equal("Score 0", Example.curruntScore.text);
        // The click's frame plus 24 frames is 2.5 s of play, expected as Score 3.
        Run("click OnGameStart", "wait 2.4");
        Assert.Equal("Score 3", Example.curruntScore.text);
    }

    [Fact]
    public void ObstacalEndsTheGameOnce()
    {
        Run("click OnGameStart", "wait 1", "hit", "wait 1");
        Assert.Equal(new[] { "gameOver" }, Sounds(Ball));
        Assert.Equal("GameOverEnter", Example.State(Example.endPenal));
        Assert.Equal("Score: 2", Example.gameOverScore.text);
        Assert.Equal(0.0f, Track);
        // After game over, a flip back to DOWN_SIDE is expected to start no sound, leave the score
        // and keep the camera up.
        Ball.cameraPos = CameraPosition.DOWN_SIDE;
        Run("wait 1");
        Assert.Empty(Sounds(Ball));
        Assert.Equal("Score 2", Example.curruntScore.text);
        Assert.Equal("camUp", Example.State(Example.cam));
    }

    [Fact]
    public void HighScoreOnlyRisesAndIsShownOnTheNextLaunch()
    {
        // The first game, with a diamond, should store 21; the second, without it, scores less and
        // must not replace it.
        Run("click OnGameStart", "diamond", "hit");
        Example.Load();
        Run("click OnGameStart", "hit");
        Example.Load();
        Assert.Equal("High Score: 21", Example.highScore.text);
    }

    [Fact]
    public void RestartHandsEverySingletonToTheNewScene()
    {
        // A local function, so the statics are read again after the restart.
        object[] Singletons() => new object[] { Ball, UIManager.instance, ScoreManager.instance, PlateformSpawner.instance };
        object[] before = Singletons();
        Run("click OnGameStart", "wait 2", "pass", "hit", "click OnGameRestart");
        Assert.All(Singletons().Zip(before), pair => Assert.NotSame(pair.First, pair.Second));
        Assert.Same(Example.ball.GetComponent<BallBehaviorController>(), Ball);
        Assert.Equal("Score 0", Example.curruntScore.text);
        Assert.Equal(26, Plateforms.Length);
    }

    [Fact]
    public void LinkButtonsOpenTheirUrls()
    {
        string output = Run("click OnLike", "click OnShowMoreApps", "click OnShowVideoHint");
        // Splitting on the prefix gives one more piece than there are occurrences.
        Assert.Equal(3, output.Split("OpenURL https://").Length - 1);
        Assert.Equal(new[] { "click", "click", "click" }, Sounds(UIManager.instance));
    }

    [Fact]
    public void ShareSendsATextIntentThroughAChooser()
    {
        string output = Run("click OnShare");
        // The pattern reads the text AndroidJavaObject.ToString builds from recorded calls: a
        // chooser wrapping a SEND intent with a text extra and a plain-text type.
        Assert.Matches(@"startActivity \S+\{createChooser\(\S+\{setAction\(android.intent.action.SEND\); putExtra\(android.intent.extra.TEXT, https://\S+\); setType\(text/plain\)\}, Share\)\}", output);
        Assert.Equal(new[] { "click" }, Sounds(UIManager.instance));
    }
}
