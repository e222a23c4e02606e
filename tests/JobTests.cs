/*
 * Black-box tests of the example game, run through the same typed commands as the console host.
 * Each test rebuilds the engine and boots the splash scene, then drives frames with wait, aim and
 * shoot. Checks go three ways: reading scene objects through the level controller's wired fields,
 * searching the printed console lines for sounds, scenes, particles and ads, and reading the saved
 * PlayerPrefs values.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example from the splash with no saved progress, and drives it with the
// start command's own commands.
public class JobTests
{
    /// <summary>
    /// Every sound, scene load, animation and ad in the stub engine is a Console line, so the
    /// assertions search this captured text.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. Reset must come
    /// before Boot, because Boot registers the scene list again and loads Logo.
    /// </summary>
    public JobTests()
    {
        System.Console.SetOut(output);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Program.Boot();
    }

    private static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Command(command);
    }

    /// <summary>
    /// Looked up on every use, because each scene load builds a new Ball. Find also sees only
    /// active objects.
    /// </summary>
    private static test Level => GameObject.Find("Ball").GetComponent<test>();

    // Shoots from the dial the ball sits on to every other dial still in play.
    private static void Clear()
    {
        // The dial list is copied before shooting, since tags and activity can change as dials are
        // cleared. Each shot waits 0.6 s, which is 36 frames at 1/60 s.
        foreach (GameObject dial in GameObject.FindGameObjectsWithTag("Clocks").Where(d => d != Level.start).ToList())
            Run("aim " + dial.name, "shoot", "wait 0.6");
    }

    // Turns the white pin straight out to the nearer side of the screen and shoots.
    private static void Miss(GameObject start)
    {
        // Setting the world angle to 90 turns up (0,1) into (-1,0), which points left. So a dial
        // left of centre (x < 0) fires off the left edge, and -90 gives (1,0), which fires right.
        start.GetComponentInChildren<RotateAround>().transform.rotation = Quaternion.Euler(0f, 0f, start.transform.position.x < 0 ? 90f : -90f);
        Run("shoot", "wait 1");
    }

    [Fact]
    public void SplashPlaysTheNameThenLoadsStartInAColour()
    {
        // 1 s is 60 frames. The name animation has played by now, but the Start scene has not
        // loaded yet.
        Run("wait 1");
        Assert.Contains("animation: Logoname plays", output.ToString());
        Assert.DoesNotContain("scene Start", output.ToString());
        // Start is expected after 2.1 s in all, 126 frames.
        Run("wait 1", "wait 0.1");
        Assert.Contains("scene Start", output.ToString());
        Color background = Camera.main.backgroundColor;
        Assert.Contains(background, Program.colors);
        Assert.Equal(background, GameObject.Find("Title").GetComponent<UnityEngine.UI.Outline>().effectColor);
    }

    [Fact]
    public void ShotLandsOnTheAimedDialOnceWithSoundByPref()
    {
        // 0.1 s is 6 frames, enough for every behaviour's Start and a few Updates.
        Run("load 1", "wait 0.1");
        GameObject from = Level.start, to = GameObject.FindGameObjectsWithTag("Clocks").First(d => d != from);
        Assert.Equal("bg", from.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(from.GetComponentInChildren<RotateAround>().whitepin.GetComponent<SpriteRenderer>().enabled);
        Assert.False(from.GetComponentInChildren<BoxCollider2D>().enabled);
        Assert.Equal(from.transform.position, Level.transform.position);
        Assert.Equal("1", Level.LevelNum.GetComponent<UnityEngine.UI.Text>().text);
        // Program.Level wires starTime as 10, so a lower value shows the star timer already
        // counting.
        Assert.True(Level.starTime < 10f);
        // The second shoot comes while the ball is in flight. The next asserts expect one landing
        // on the aimed dial and a single sound line.
        Run("aim " + to.name, "shoot", "shoot", "wait 1");
        Assert.Equal(to.transform.position, Level.transform.position);
        Assert.True(to.GetComponentInChildren<RotateAround>().whitepin.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0f, from.transform.localScale.x);
        Assert.Single(output.ToString().Split('\n'), line => line.StartsWith("sound: Sound plays"));
        // With the Sound pref set to 1, a further shot is expected to print no new sound line.
        Run("pref Sound 1", "shoot");
        Assert.Single(output.ToString().Split('\n'), line => line.StartsWith("sound: Sound plays"));
    }

    [Fact]
    public void ClearedInTimeSavesTheStar()
    {
        // The 3 saved stars are expected to become 4 once the level is cleared in time.
        Run("pref NumOfStar 3", "load 1", "wait 0.1");
        Clear();
        Run("wait 1");
        Assert.Equal(Vector3.one, Level.WinPage.transform.localScale);
        Assert.Contains("particles: particles play", output.ToString());
        Assert.Equal("Level 1 Completed With Star", Level.CompleteText.GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(Level.Next.activeSelf);
        Assert.Equal(new[] { 1, 1, 1, 4 }, new[] { "1startaken", "1passed", "1star", "NumOfStar" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void ClearedLateSavesOnlyThePass()
    {
        // 10.1 s is 606 frames, past the 10 s star time, so the star and its timer are expected to
        // be hidden.
        Run("load 1", "wait 10.1");
        Assert.False(Level.Star.activeSelf);
        Assert.False(Level.StarTimeText.activeSelf);
        Clear();
        Run("wait 1");
        Assert.Equal(Vector3.one, Level.CompletedWithoutStar.transform.localScale);
        Assert.Equal("Level 1 Completed Without Star", Level.CompletedWithoutStartext.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(new[] { 0, 1, 0 }, new[] { "1startaken", "1passed", "1star" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void StarAlreadySavedHidesTheTimerAndRetry()
    {
        Run("pref 1startaken 1", "load 1", "wait 0.1");
        Assert.False(Level.StarTimeText.activeSelf);
        Clear();
        Assert.Equal("Level 1 Completed", Level.CompletedWithoutStartext.GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(Level.RetryForStar.activeSelf);
    }

    [Fact]
    public void MissShowsRestartAndAFailMessage()
    {
        Run("load 1", "wait 0.1");
        Miss(Level.start);
        Assert.False(Level.all.activeSelf);
        Assert.True(Level.Restart.activeSelf);
        Assert.Contains(Level.failmassage.GetComponent<UnityEngine.UI.Text>().text, Level.failMassages);
        Assert.False(Level.Star.activeSelf);
    }

    [Fact]
    public void AutoStartHoldsTheTimerForTwoSeconds()
    {
        // 1.9 s is 114 frames. AutoStart is still present and the timer has not moved; after 0.2 s
        // more (126 frames in all) it is gone and the timer runs.
        Run("pref AutoStart 1", "load 1", "wait 1.9");
        Assert.NotNull(GameObject.Find("AutoStart"));
        Assert.Equal(10f, Level.starTime);
        Run("wait 0.2");
        Assert.Null(GameObject.Find("AutoStart"));
        Assert.True(Level.starTime < 10f);
    }

    [Fact]
    public void ButtonsLoadScenesAndEveryFourthShowsAnAd()
    {
        // Skip(2) drops "scene Logo" from Boot and the first "scene 1". Home and the following
        // load run outside a frame, so both load at once.
        Run("load 1", "wait 0.1", "next", "wait 0.1", "restart", "wait 0.1", "restart", "wait 0.1", "home", "load 1", "wait 0.1");
        Assert.Equal("scene 2\nscene 2\nscene 2\nscene Start\nscene 1", string.Join("\n", output.ToString().Split('\n').Where(l => l.StartsWith("scene ")).Skip(2)));
        Assert.DoesNotContain("ad: interstitial shown", output.ToString());
        Run("restart");
        Assert.Contains("ad: interstitial shown", output.ToString());
        Run("wait 0.1", "escape");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
        Assert.Equal(0.7f, GameObject.Find("Sound").GetComponent<AudioSource>().volume);
        Assert.NotNull(GameObject.Find("Google"));
    }

    [Fact]
    public void SurvivalCountsLandingsAndTheNextRoundShowsTheHighScore()
    {
        Run("load Survival", "wait 0.1");
        Survival round = GameObject.Find("Ball").GetComponent<Survival>();
        // Round builds twelve dials at scale 0. The dials counted here are those tagged Checked
        // whose scale has grown above 0.
        System.Func<GameObject[]> inPlay = () => GameObject.FindGameObjectsWithTag("Checked").Where(d => d.transform.localScale.x > 0f).ToArray();
        Assert.Equal(10, inPlay().Length);
        Assert.False(round.Highscore.activeSelf);
        // Picks the dial nearest the start by x plus y distance, so the aim can succeed within its
        // 5 s limit.
        GameObject from = round.start, to = inPlay().Where(d => d != from).OrderBy(d => System.Math.Abs(d.transform.position.x - from.transform.position.x) + System.Math.Abs(d.transform.position.y - from.transform.position.y)).First();
        Run("aim " + to.name, "shoot", "wait 1");
        Assert.Equal("1", round.ScoreNum.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Bgwhite", from.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(10, inPlay().Length);
        Miss(round.start);
        Assert.False(round.all.activeSelf);
        Assert.True(round.Restart.activeSelf);
        Assert.Contains(round.failmassage.GetComponent<UnityEngine.UI.Text>().text, round.failMassages);
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
        Run("restart", "wait 0.1");
        Assert.Equal("1", GameObject.Find("Highscore").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void NextFromLevel20NeedsFifteenSavedStars()
    {
        // Program.Scenes registers levels 1 to 21 only. So next from 21 asks for 22, and
        // Engine.Load prints that 22 is not in the build; with 14 stars, next from 20 is expected
        // to fall back to LevelSelection.
        Run("pref 20startaken 1", "pref NumOfStar 15", "load 20", "wait 0.1");
        Clear();
        Run("next");
        Assert.Equal("21", Application.loadedLevelName);
        Run("next");
        Assert.Contains("scene 22 is not in the build", output.ToString());
        Run("pref NumOfStar 14", "load 20", "wait 0.1", "next");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
    }
}
