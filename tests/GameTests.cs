/*
 * Drives the game the way a player would, through Program.Command and the scenes that
 * Program.Register builds. It then checks what the frames leave behind: object names, positions,
 * scales, texts and the lines the engine prints. Time passes only through "wait" lines or
 * Engine.Frame, so every check sits at a known frame count. Shot and Zone add prefab copies
 * directly, to test contact rules without a ship's aim. Since Engine holds static state, each test
 * loads a scene first, which clears the objects, coroutines and contacts of the one before.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game through the scenes that the start builds and the touches that it reads,
/// then the rules that the jobs rest on.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new GameTests for each test, so each starts with an empty output. Printed
    /// counts its lines, which is where Engine.Print, and so every sound, vibration and scene load,
    /// goes.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        // The scene table is static, so registering again only overwrites the same two builders.
        Program.Register();
    }

    static void Load(string scene) => Engine.Load(scene);

    static void Type(params string[] lines)
    {
        foreach (string line in lines)
            Program.Command(line);
    }

    /// <summary>
    /// Space is down only in the frame after "key space", and the 0.1 s wait, six frames, lets the
    /// match start before the test goes on.
    /// </summary>
    static void StartMatch()
    {
        Load("MainGame");
        Type("key space", "wait 0.1");
    }

    static GameObject Find(string name) => Engine.Objects.Find(o => o.name == name);

    /// <summary>
    /// FindEnding and Count see only active objects, so a destroyed object drops out of them at
    /// once, before Engine removes it at the end of the frame.
    /// </summary>
    static GameObject FindEnding(string end) => Engine.Objects.Find(o => o.name.EndsWith(end) && o.activeInHierarchy);

    static int Count(string name) => Engine.Objects.Count(o => o.name == name && o.activeInHierarchy);

    int Printed(string text) => output.ToString().Split('\n').Count(line => line.Contains(text));

    // A shot from the scene's bullet prefab, fired the way Player fires it.
    static Transform Shot(float x, float y, int owner, float dx, float dy)
    {
        // The prefab itself is inactive; the copy is active and awake at once, so Shoot can be
        // called before any frame.
        GameObject shot = GameObject.Instantiate(Find("Bullet"), new Vector3(x, y, 0), Quaternion.identity);
        shot.GetComponent<IBullet>().Shoot(owner, new Vector2(dx, dy));
        return shot.transform;
    }

    // A zone from the scene's prefab, started the way PowerUpBox starts it.
    static void Zone(PowerUpType type) =>
        GameObject.Instantiate(Find(type + "Zone"), new Vector3(0, 0, 0), Quaternion.identity).GetComponent<IPowerUpEffect>().SetType(type);

    [Fact]
    public void HoldingBothReadyButtonsLoadsTheMatch()
    {
        Load("Menu");
        Type("down ready 0", "down ready 1", "wait 0.5");
        Assert.True(Find("Radial0").GetComponent<Image>().fillAmount > 0);
        Assert.True(Find("Indicator1").transform.localEulerAngles.z < 0);
        float title = Find("Title").transform.localScale.x;
        // By 1.65 s of holding, both texts should read Ready and the title has begun to fade. Two
        // seconds on, the ready sound has played once per player and the match scene has loaded
        // once.
        Type("wait 1.15");
        Assert.NotEqual(title, Find("Title").transform.localScale.x);
        Assert.Equal("Ready", Find("ReadyText0").GetComponent<Text>().text);
        Assert.True(Find("TitleAstro").GetComponent<Text>().color.a < 1);
        Type("wait 2");
        Assert.Equal(2, Printed("sound Ready"));
        Assert.Equal(1, Printed("vibrate"));
        Assert.Equal(1, Printed("scene MainGame"));
    }

    [Fact]
    public void TapsPlaceBlocksUntilTheGridIsFull()
    {
        Load("MainGame");
        Type("wait 0.1", "tap 0 0", "wait 0.1");
        Assert.True(Find("Wall(Clone)").transform.localScale.x > 1);
        // The repeated "tap 0 0" finds its cell hidden, and cells 2 and 4 make three blocks, so
        // "tap 0 1" is refused. Calling OnTap on Cell0_3 directly gets past Touch's shown check
        // but is still refused by the full grid.
        Type("tap 0 0", "tap 0 2", "tap 0 4", "tap 0 1", "wait 0.5");
        Find("Cell0_3").GetComponent<WallGridElement>().OnTap();
        Type("wait 0.1");
        Assert.Equal(3, Count("Wall(Clone)"));
        Assert.Equal(3, Printed("sound Place"));
        Assert.False(Find("Cell0_1").activeInHierarchy);
        Assert.True(Find("Cell1_1").activeInHierarchy);
        Assert.True(Find("WallGrid0").GetComponent<WallGrid>().Ready);
    }

    [Fact]
    public void ReadyGridsOrSpaceStartTheMatchAndABoxComes()
    {
        Load("MainGame");
        Type("wait 0.1", "tap 0 0", "tap 0 1", "tap 0 2", "wait 0.1");
        Assert.False(Find("Controls").activeInHierarchy);
        Type("tap 1 0", "tap 1 1", "tap 1 2", "wait 0.1");
        Assert.True(Find("Controls").activeInHierarchy);
        // About 2.8 s after both grids are ready there is still no box; within 0.5 s more, one has
        // come at full scale and turning.
        Type("wait 2.8");
        Assert.Null(FindEnding("Box(Clone)"));
        Type("wait 0.5");
        GameObject box = FindEnding("Box(Clone)");
        Assert.Equal(1, box.transform.localScale.x);
        Assert.True(box.transform.localEulerAngles.z > 0);
        StartMatch();
        Assert.True(Find("Controls").activeInHierarchy);
    }

    [Fact]
    public void HeldArrowsMoveTheShipUntilLetGoOrAnEdge()
    {
        StartMatch();
        Transform ship = Find("Player0").transform;
        Type("down right 0", "wait 0.05");
        Assert.InRange(ship.position.x, 0.01f, 0.1f);
        Type("wait 0.5", "up right 0", "wait 0.5");
        float stopped = ship.position.x;
        Type("wait 0.5");
        Assert.Equal(stopped, ship.position.x, 3);
        Type("down left 0", "wait 3");
        Assert.Equal(-3, ship.position.x);
    }

    [Fact]
    public void ShootFiresOnceUntilAHeldReloadLoadsAgain()
    {
        StartMatch();
        Type("down right 0", "wait 0.5", "down shoot 0");
        Assert.True(Find("Player0").transform.localScale.x > 1);
        Transform shot = Find("Bullet(Clone)").transform;
        Vector3 from = shot.position;
        Type("wait 0.1", "up shoot 0", "down shoot 0", "wait 0.2");
        Assert.True(shot.position.y > from.y && shot.position.x > from.x);
        Assert.Equal(1, Count("Bullet(Clone)"));
        Assert.Equal(1, Printed("sound Shoot"));
        Assert.Equal(0, Find("Shoot0").GetComponent<Image>().fillAmount);
        Type("wait 0.85");
        Assert.Equal(1, Printed("sound Reload"));
        Assert.Equal(1, Find("Shoot0").GetComponent<Image>().fillAmount);
        Type("up shoot 0", "down shoot 0");
        Assert.Equal(2, Printed("sound Shoot"));
    }

    [Fact]
    public void AShotBreaksABlockAndAHitEndsTheMatch()
    {
        Load("MainGame");
        // Player 1's blocks stand at x -2.4, 0 and 2.4, and player 0's at -2.4, -1.2 and 1.2. Ship
        // 0's shot straight up from x 0 passes its own row at the empty middle cell and breaks
        // player 1's block at x 0, leaving five of six.
        Type("wait 0.1", "tap 1 0", "tap 1 2", "tap 1 4", "tap 0 0", "tap 0 1", "tap 0 3", "wait 0.1", "down shoot 0", "wait 1.2");
        Assert.Equal(5, Count("Wall(Clone)"));
        Assert.Null(FindEnding("Bullet(Clone)"));
        Assert.NotNull(FindEnding("Particles(Clone)"));
        Assert.Equal(1, Printed("sound Destruction"));
        Assert.Equal(1, Printed("vibrate"));
        // Player 1's shot down now goes through that gap and past player 0's empty middle cell to
        // ship 0.
        Type("down shoot 1", "wait 1.8");
        Assert.Equal(0, Find("Player0").transform.localScale.x);
        Assert.False(Find("Controls").activeInHierarchy);
        Assert.True(Find("Panel0").activeInHierarchy);
        Assert.False(Find("Panel1").activeInHierarchy);
        Type("wait 1");
        Assert.Equal(1, Find("GameOverPopUp").transform.localScale.x);
    }

    [Fact]
    public void AShotBoxLeavesAZoneThatEndsBeforeTheNextBox()
    {
        StartMatch();
        Type("wait 3.2");
        GameObject box = FindEnding("Box(Clone)");
        Type("down shoot 0", "wait 1");
        Assert.DoesNotContain(box, Engine.Objects);
        GameObject zone = FindEnding(box.name.Replace("Box", "Zone"));
        Assert.Equal(1, Printed("sound PowerUp"));
        Type("wait 30");
        Assert.DoesNotContain(zone, Engine.Objects);
        Assert.NotNull(FindEnding("Box(Clone)"));
    }

    [Fact]
    public void RestartAfterAHitLoadsAFreshMatch()
    {
        StartMatch();
        Type("restart", "wait 0.1");
        Assert.Equal(1, Printed("scene MainGame"));
        Type("down shoot 0", "wait 2", "restart", "wait 0.1");
        Assert.Equal(2, Printed("scene MainGame"));
        Assert.Equal(1, Find("Player1").transform.localScale.x);
        Assert.False(Find("Controls").activeInHierarchy);
    }

    [Fact]
    public void TheBackdropHasItsGradientAndTheDecorationTurns()
    {
        Load("Menu");
        Type("wait 1", "show");
        Assert.Equal(1, Printed("Background at (0.00, 0.00) scale (1.00, 1.00) angle 0.0 colours #524fa1ff #262262ff #524fa1ff #262262ff"));
        Assert.Equal(1, Printed("Decoration at (2.00, 3.00) scale (1.00, 1.00) angle 10.0"));
    }

    [Fact]
    public void ZonesChangeAShotOnlyWhileItIsInside()
    {
        Load("MainGame");
        Type("wait 0.1");
        Zone(PowerUpType.Slow);
        Zone(PowerUpType.Fast);
        Type("wait 1.1");
        Transform shot = Shot(0, -0.5f, 0, 0, 1);
        Type("wait 0.1");
        float y = shot.position.y;
        Type("wait 0.05");
        // "wait 0.05" is three frames, so a shot of speed 5 moves 5 × 3/60 = 0.25 in the open, and
        // 0.25 × 0.4375 ≈ 0.109 while both zones hold it.
        Assert.Equal(5 * 0.4375f * 3 / 60, shot.position.y - y, 4);
        Type("wait 1");
        y = shot.position.y;
        Type("wait 0.05");
        Assert.Equal(5f * 3 / 60, shot.position.y - y, 4);

        Load("MainGame");
        Type("wait 0.1");
        Zone(PowerUpType.Random);
        Type("wait 1.1");
        shot = Shot(0, -1, 0, 0, 1);
        Type("wait 0.5");
        // In a Random zone the shot's owner becomes -1 and it leaves the straight line up.
        Assert.Equal(-1, shot.GetComponent<IBullet>().GetOwner());
        Assert.NotEqual(0, shot.position.x);
        Type("wait 19.5");
        Assert.NotNull(FindEnding("Box(Clone)"));
    }

    [Fact]
    public void AShotPassesItsOwnShipUntilItBounces()
    {
        Load("MainGame");
        Type("wait 0.1");
        Transform shot = Shot(-1, -4, 0, 1, 0);
        Type("wait 0.4");
        // Fired from x -1 at ship 0's height, the shot with owner 0 gets past its own ship at x 0;
        // the hit that follows shows Panel0.
        Assert.True(shot.position.x > 0.5f);
        Assert.Equal(0, shot.GetComponent<IBullet>().GetOwner());
        Type("wait 1");
        Assert.True(Find("Panel0").activeInHierarchy);
        // A long frame carries a shot well past the edge, and shorter frames still bring it back.
        Transform far = Shot(2.9f, 0, -1, 1, 0);
        Engine.Frame(0.1f);
        Type("wait 0.5");
        Assert.True(far.position.x < 3);
    }

    [Fact]
    public void AReloadNeedsTheFullHoldAfterARelease()
    {
        StartMatch();
        // Two holds of 0.6 s, each cut by a release, give no reload; the last hold reaches 1.1 s
        // and does.
        Type("down shoot 0", "up shoot 0", "down shoot 0", "wait 0.6", "up shoot 0", "down shoot 0", "wait 0.6");
        Assert.Equal(0, Printed("sound Reload"));
        Type("wait 0.5");
        Assert.Equal(1, Printed("sound Reload"));
    }

    [Fact]
    public void OnlyTheFirstHitDecidesTheMatch()
    {
        Load("MainGame");
        Type("wait 0.1");
        // Player 0's shot starts 1 unit from ship 1 and 0.3 s before player 1's, so it lands
        // first, and the later hit leaves Panel1 the only panel shown.
        Shot(0, 3, 0, 0, 1);
        Type("wait 0.3");
        Shot(0, -3, 1, 0, -1);
        Type("wait 0.3");
        Assert.True(Find("Panel1").activeInHierarchy);
        Assert.False(Find("Panel0").activeInHierarchy);
    }

    [Fact]
    public void ARadialLetGoEarlyDrainsAndAReadyOneStays()
    {
        Load("Menu");
        Type("down ready 0", "down ready 1", "wait 0.5", "up ready 0", "wait 0.5");
        // Radial0, held 0.5 s and then let go for 0.5 s, should have drained to between 10 and 25.
        // Radial1, held 1.2 s, stays above 100 after its release.
        Assert.InRange(Find("Radial0").GetComponent<CircleHealth>()._healthValue, 10, 25);
        Type("wait 0.7", "up ready 1", "wait 1");
        Assert.True(Find("Radial1").GetComponent<CircleHealth>()._healthValue > 100);
        Assert.Equal("Ready", Find("ReadyText1").GetComponent<Text>().text);
        Assert.Equal("Hold", Find("ReadyText0").GetComponent<Text>().text);
        Assert.Equal(0, Printed("vibrate"));
    }

    [Fact]
    public void AShrinkingBoxTakesNoSecondShot()
    {
        StartMatch();
        Type("wait 3.5");
        // The second shot reaches the box 0.05 s behind the first, while the box is shrinking. The
        // test expects still one power-up sound and one zone, with that second shot flying on as
        // the only bullet.
        Shot(0, -0.55f, 0, 0, 1);
        Type("wait 0.05");
        Shot(0, -0.3f, 0, 0, 1);
        Type("wait 0.05");
        Assert.Equal(1, Printed("sound PowerUp"));
        Assert.Equal(1, Engine.Objects.Count(o => o.name.EndsWith("Zone(Clone)")));
        Assert.Equal(1, Count("Bullet(Clone)"));
    }
}
