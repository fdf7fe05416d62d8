/*
 * Drives the game through the engine with xUnit. Each test calls Start to register the scenes,
 * load one and run 0.1 s, then feeds Play lines of seconds and input words. It then checks
 * objects, meters, cameras and Debug lines. Engine, Input, Time and Debug are static and shared,
 * so parallel test runs are turned off and every test, or loop pass, starts a fresh scene. Runs
 * follow wall-clock time, so most checks use ranges or thresholds rather than exact values.
 */
using System;
using System.Linq;
using System.Threading;
using Cinemachine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Returns null once the object has been destroyed, or if it never joined the scene.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
    static bool On(string camera) => Find(camera).GetComponent<Camera>().enabled;
    /// <summary>
    /// False both when the parameter was never set and when it was set to false.
    /// </summary>
    static bool Has(string name, string parameter) => Find(name).GetComponent<Animator>().parameters.TryGetValue(parameter, out var set) && set;

    static void Play(string line) => Scenes.Play(line);

    /// <summary>
    /// Returns null in scenes without Marti. Engine.Start also resets Time, the cursor and
    /// Debug.lines.
    /// </summary>
    static BarController Start(string scene = "SampleScene")
    {
        ThreadPool.SetMinThreads(8, 8);
        Scenes.Register();
        Engine.Start(scene);
        Play("0.1");
        return Find("Marti")?.GetComponent<BarController>();
    }

    [Fact]
    public void StartScreenShowsEachImageThenLoadsSampleScene()
    {
        Start("StartScreen");
        var images = Find("StartScreen").GetComponent<StartScreen>().Images;
        // In total run time so far: at 1.5 s the second image shows, at 2.5 s the third, and by
        // 3.5 s SampleScene has loaded.
        Play("1.4");
        Assert.True(images[1].activeSelf && !images[2].activeSelf);
        Play("1");
        Assert.True(!images[1].activeSelf && images[2].activeSelf);
        Play("1");
        Assert.Equal("SampleScene", Engine.scene);
    }

    [Fact]
    public void FlightClimbsTurnsBanksAndSinks()
    {
        var marti = Start().transform;
        Play("1 Vertical=1 Jump");
        Assert.True(marti.position.z > 0.5f && marti.position.y > 3.5f && Has("Marti", "isMoving") && Cursor.lockState == CursorLockMode.Locked && !Cursor.visible);
        Play("1 Mouse_X=0.3 Horizontal=1");
        // A roll of 337.5 is -22.5 in the 0 to 360 range that eulerAngles returns.
        Assert.True(marti.eulerAngles.y > 10 && Math.Abs(marti.eulerAngles.z - 337.5f) < 1);
        var top = marti.position.y;
        Play("1.5");
        Assert.True(marti.position.y < top);
    }

    [Fact]
    public void FlightIsClampedToMaxSpeedClimbAndGround()
    {
        var marti = Start().GetComponent<MartiController>();
        // With the ground inactive no collider stops Marti, so only the script's limits act on
        // moveDirection.
        Find("Ground").SetActive(false);
        marti.moveDirection = new Vector3(0, 9, 50);
        Play("0.01 Vertical=1");
        // A moveDirection of (0, 9, 50) must come back with length 20; precision 3 compares to
        // three decimals.
        Assert.Equal(20, marti.moveDirection.magnitude, 3);
        marti.moveDirection = new Vector3(0, 9, 0);
        Play("0.01 Jump");
        Assert.Equal(5, marti.moveDirection.y);
        (marti.transform.position, marti.moveDirection) = (new Vector3(0, 0.01f, 0), new Vector3(0, -5, 0));
        Play("0.01");
        Assert.Equal(0, marti.moveDirection.y);
    }

    [Fact]
    public void PoopFallsAndLandsAsGroundPoop()
    {
        var bar = Start();
        // Moved away from the KissTarget below Marti's start, so the poop lands on the ground.
        bar.transform.position = new Vector3(20, 3, 0);
        var food = bar.CurrentFood;
        Play("0.01 E");
        Assert.True(bar.CurrentFood == food - 10 && Find("Poop(Clone)") != null);
        Play("1.5");
        Assert.True(Find("Poop(Clone)") == null && Find("GroundPoop(Clone)").transform.position.y is > 0 and < 0.3f);
    }

    [Fact]
    public void PoopOnTheKissTargetMakesTheKiss()
    {
        var bar = Start();
        var couple = Find("Couple");
        // E at Marti's start drops the poop straight onto the KissTarget below.
        Play("0.5 E");
        Assert.True(Find("KissTarget") == null && On("Kiss Camera") && Time.timeScale == 0 && !Find("Woman").GetComponent<Animation>().isPlaying && bar.CurrentMoral > 69);
        Play("1.3");
        Assert.True(!On("Kiss Camera") && On("Laughing Camera") && Find("Woman").transform.localPosition.z == 1);
        Play("9.3");
        Assert.DoesNotContain(couple, Engine.objects);
    }

    [Fact]
    public void MetersFallAndSlidersShowThem()
    {
        var bar = Start();
        Play("0.4");
        Assert.InRange(bar.CurrentMoral, 59, 59.5f);
        // The three meters must be equal, and each slider must show its meter divided by 100; for
        // example, moral 59.2 shows as 0.592.
        Assert.Equal(new[] { bar.CurrentMoral, bar.CurrentMoral, bar.CurrentMoral / 100, bar.CurrentAlchol / 100, bar.CurrentFood / 100 },
            new[] { bar.CurrentAlchol, bar.CurrentFood, bar.HealthSlider.value, bar.AlcoholSlider.value, bar.FoodSlider.value });
    }

    [Fact]
    public void EachCauseOfDeathLogsItsMessageAndLoadsDeadScene()
    {
        // Each cause pushes one meter just past a bound, 0.1 below or 101 above. It must give
        // exactly one Debug line with its message and load DeadScene.
        var causes = new (Action<BarController>, string)[]
        {
            (bar => bar.CurrentAlchol = 0.1f, "Alkolün bitti, üzütüden öldün"),
            (bar => bar.CurrentMoral = 0.1f, "Moralin bitti, üzütüden öldün"),
            (bar => bar.CurrentFood = 0.1f, "Yemeğin bitti, açlıktan öldün"),
            (bar => bar.CurrentAlchol = 101, "Çok içtin, öldün"),
            (bar => bar.CurrentMoral = 101, "Çok güldün, patladın öldün"),
            (bar => bar.CurrentFood = 101, "Çok yedin, öldün"),
        };
        foreach (var (cause, message) in causes)
        {
            // A fresh Start for each cause clears Debug.lines, so Single sees only this cause's
            // message.
            cause(Start());
            Play("0.2");
            Assert.Equal((message, "DeadScene"), (Debug.lines.Single(), Engine.scene));
        }
    }

    [Fact]
    public void FlyingIntoFoodFeedsThenLaughs()
    {
        var bar = Start();
        var food = Find("Food").transform;
        food.position = bar.transform.position;
        Play("0.1");
        Assert.True(bar.CurrentFood > 79 && food.parent == bar.transform && food.localPosition == new Vector3(0, -10, 0));
        Play("3.3");
        Assert.True(On("Laughing Camera") && Time.timeScale == 0 && !bar.GetComponent<MartiController>().CanMove && bar.GetComponent<AudioSource>().played && Has("Marti", "Laugh"));
        Play("2");
        Assert.True(!Engine.objects.Contains(food.gameObject) && Time.timeScale == 1 && bar.GetComponent<MartiController>().CanMove);
    }

    [Fact]
    public void DrinkingTheHobosBottleStopsHim()
    {
        var bar = Start();
        var (hobo, bottle) = (Find("Hobo"), Find("Bottle"));
        // The bottle sits 2 above the hobo; putting Marti on it makes the boxes overlap on the
        // next frame.
        bar.transform.position = bottle.transform.position;
        Play("0.5");
        var stopped = hobo.transform.position;
        Assert.True(bar.CurrentAlchol > 79 && Has("Hobo", "isEnd") && bottle.transform.parent == bar.transform);
        Play("3");
        Assert.True(On("Laughing Camera") && stopped == hobo.transform.position);
        Play("5.8");
        Assert.False(Engine.objects.Contains(hobo) || Engine.objects.Contains(bottle));
    }

    [Fact]
    public void HittingTheGroundStopsTheFlight()
    {
        var marti = Start().GetComponent<MartiController>();
        (marti.transform.position, marti.moveDirection) = (new Vector3(20, 0.51f, 0), new Vector3(0, -10, 0));
        // Marti's box reaches 0.5 below its centre and the ground's top is at y 0, so y 0.51 is
        // 0.01 above contact. A blocked body is put back and its velocity zeroed.
        Play("0.1");
        Assert.True(marti.moveDirection.magnitude < 1 && marti.transform.position.y >= 0.5f);
    }

    [Fact]
    public void HoboWalksHisPathAndBack()
    {
        Start();
        var hobo = Find("Hobo").transform;
        // deltaTime is the unscaled frame time times timeScale, so each wall-clock second is about
        // ten game seconds.
        Time.timeScale = 10;
        Play("1");
        Assert.True(hobo.position.z > 34 && hobo.eulerAngles.y == 0);
        Play("1.2");
        Assert.True(hobo.position.z < 45 && Math.Abs(hobo.eulerAngles.y - 180) < 1);
    }

    [Fact]
    public void StoneThrowerStopsForMartiNearerThan15AndKillsIt()
    {
        var marti = Start().transform;
        var thrower = Find("StoneThrower").transform;
        // The thrower stands at (10, 0, 45). The two distances are about 15.51 and 10.02, on
        // either side of 15.
        marti.position = thrower.position + new Vector3(0, 0.6f, -15.5f);
        Play("0.3");
        Assert.False(Has("StoneThrower", "Throw"));
        marti.position = thrower.position + new Vector3(0, 0.6f, 10);
        Play("0.3");
        var stopped = thrower.position;
        Assert.True(Has("StoneThrower", "Throw") && thrower.GetComponent<AudioSource>().played);
        Assert.True((thrower.forward - (marti.position - stopped).normalized).magnitude < 0.1f);
        Play("3.2");
        Assert.Equal((stopped, "Vuruldun, öldün", "DeadScene"), (thrower.position, Debug.lines.Single(), Engine.scene));
    }

    [Fact]
    public void KebabSellerThrowsFoodAtMartiNearerThan15AndWalksOn()
    {
        var bar = Start();
        var seller = Find("KebabSeller").transform;
        // The seller stands at (-30, 0, 0). The distances are about 15.51 and 14.51, on either
        // side of 15.
        bar.transform.position = seller.position + new Vector3(0, 0.6f, -15.5f);
        Play("0.3");
        Assert.False(Has("KebabSeller", "Throw"));
        bar.transform.position = seller.position + new Vector3(0, 0.6f, 14.5f);
        Play("3.1");
        var stopped = seller.position;
        Assert.True(bar.transform.GetChild(0).gameObject.name == "Kebab(Clone)" && bar.CurrentFood > 70);
        Play("5.5");
        Assert.NotEqual(stopped, seller.position);
    }

    [Fact]
    public void PathManagerSendsATransformAlongItsPathAndBack()
    {
        Start("DeadScene");
        // These objects are made outside a scene load, so they are not in Engine.objects and the
        // engine never calls their scripts. The walker can only move through what StartPath
        // starts.
        var path = new GameObject("Path").transform;
        // The parent is set before the position, so the point sits at world z 10.
        new GameObject("Point") { transform = { parent = path, position = new Vector3(0, 0, 10) } };
        var manager = new GameObject("PathManager").AddComponent<PathManager>();
        Scenes.Set(manager, "pathParent1", path);
        var walker = new GameObject("Walker").transform;
        manager.StartPath(walker);
        // At timeScale 5, 0.6 s is about 3 game seconds and 1.6 s about 8, by which time the
        // walker is heading back.
        Time.timeScale = 5;
        Play("0.6");
        Assert.InRange(walker.position.z, 5, 7);
        Play("1");
        Assert.InRange(walker.position.z, 3, 5);
    }

    [Fact]
    public void FreeLookPlayerMovesTurnsAndClimbs()
    {
        Start("FreeLookScene");
        var player = Find("Player").transform;
        Play("1 Vertical=1");
        // Vector3.ToString prints two decimals, so this line means the script logged (0, 0, 5).
        Assert.True(player.position.z is > 4 and < 5.5f && Debug.lines.Contains("(0.00, 0.00, 5.00)"));
        Play("1 Horizontal=1 Jump");
        Assert.True(player.position.y > 0.5f && player.eulerAngles.y > 0.1f && player.eulerAngles.z is > 310 and < 320);
        Assert.Equal(0.5f, Find("FreeLook").GetComponent<CinemachineFreeLook>().m_XAxis.Value, 1);
    }
}
