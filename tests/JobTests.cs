/*
 * Drives the scene that Program.Build makes, either through Program.Command strings or through
 * direct Engine and script calls, then asserts on component fields and static state. The
 * constructor rebuilds the scene before every test. The scene field is the very dictionary that
 * Build refills, so lookups by name reach the current test's objects.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in keeps the scene in static state, as Unity does: the tests stay in one class, so they
// run one at a time, and each builds the start's scene afresh.
public class JobTests
{
    readonly Dictionary<string, GameObject> scene = Program.scene;

    /// <summary>
    /// xUnit creates a new instance for each test, so Build runs once per test.
    /// </summary>
    public JobTests() => Program.Build();

    T Get<T>(string name) => scene[name].GetComponent<T>();
    string Sprite() => Get<SpriteRenderer>("Player").sprite.name;
    float TimeLeft() => Get<count_down>("Timer").timeLeft;

    [Fact]
    public void DropdownShowsBothValuesOrAsksForAChoice()
    {
        // Before any select, the placeholder dropdown still holds -1, which is expected to produce
        // the error text.
        Program.Command("click");
        Assert.Equal("Error: Please make a selection", Get<TextMeshProUGUI>("Canvas").text);
        Program.Command("select 1 2");
        Program.Command("click");
        Assert.Equal("Selected values:\n1 - 2", Get<TextMeshProUGUI>("Canvas").text);
    }

    [Fact]
    public void SceneSwitchLoadsABuildSceneAndLogsAnyOther()
    {
        Program.Command("scene SampleScene");
        Assert.Equal("SampleScene", SceneManager.loadedScene);
        // Debug.LogError writes to Console.Error, so the logged load failure is captured here. The
        // real stream is restored before asserting, so a failing assert cannot leave it redirected
        // for later tests.
        TextWriter console = Console.Error, errors = new StringWriter();
        Console.SetError(errors);
        Get<SceneSwitcher>("Canvas").targetSceneName = "Nowhere";
        Get<SceneSwitcher>("Canvas").SwitchToScene();
        Console.SetError(console);
        Assert.Contains("Scene 'Nowhere'", errors.ToString());
        Assert.Equal("SampleScene", SceneManager.loadedScene);
    }

    [Fact]
    public void ScrewEnablesTheWheelForThePlayerOnly()
    {
        // A contact between two non-player objects must leave the wheel collider off.
        Engine.Contact(scene["Leaf"], scene["Screw"], true);
        Assert.False(Get<BoxCollider>("Wheel").enabled);
        Program.Command("touch Screw");
        Assert.True(Get<mask_centre>("Player").isScrew);
        Assert.True(Get<BoxCollider>("Wheel").enabled);
    }

    [Fact]
    public void CameraFollowsThePlayerAndTurnsInQuarterTurns()
    {
        Transform camera = scene["Main Camera"].transform;
        Get<Transform>("Player").position = new Vector3(1f, 2f, 0f);
        Program.Command("key R");
        Program.Command("wait 2");
        Assert.Equal(90f, Get<SimpleCameraFollow>("Main Camera").GetCurrentRotationAngle());
        // With the player at (1, 2, 0), the camera is expected at an offset of (-5, 0, -5).
        // Looking from (-4, 2, -5) toward the player gives direction (5, 0, 5)/√50, which is the
        // expected forward of (√0.5, 0, √0.5).
        Assert.Equal(-4f, camera.position.x, 3);
        Assert.Equal(2f, camera.position.y, 3);
        Assert.Equal(-5f, camera.position.z, 3);
        Assert.Equal(MathF.Sqrt(0.5f), camera.forward.x, 4);
        Assert.Equal(MathF.Sqrt(0.5f), camera.forward.z, 4);
        // Three more quarter turns make four in all, which is expected to bring the angle back to
        // 0.
        for (int turn = 0; turn < 3; turn++)
        {
            Get<SimpleCameraFollow>("Main Camera").Rotate90Degrees();
            Program.Command("wait 2");
        }
        Assert.Equal(0f, Get<SimpleCameraFollow>("Main Camera").GetCurrentRotationAngle());
    }

    [Fact]
    public void TouchTakesTheSpriteOnceAndAddsTheBonus()
    {
        Assert.Same(Get<mask_centre>("Player"), mask_centre.instance);
        // Build adds no MeshFilter to Player, so this checks that one was added while the scene
        // started.
        Assert.NotNull(Get<MeshFilter>("Player"));
        float before = TimeLeft();
        Program.Command("touch Leaf");
        Assert.Equal("leaf", Sprite());
        Assert.False(Get<Animator>("Player").enabled);
        Assert.Equal(before + 5f, TimeLeft());
        // A second touch is expected to change neither the sprite nor the time.
        Program.Command("touch Box");
        Assert.Equal("leaf", Sprite());
        Assert.Equal(before + 5f, TimeLeft());
    }

    [Fact]
    public void OnlyAMeshedUntaggedObjectChangesTheShapeByCollision()
    {
        // Box has no mesh and Ground carries the GuDing tag; neither a hit nor a touch on these is
        // expected to change the sprite.
        Program.Command("hit Box");
        Program.Command("hit Ground");
        Program.Command("touch Ground");
        Assert.Equal("player", Sprite());
        Get<mask_centre>("Player").enableShapeChange = false;
        Program.Command("hit Leaf");
        Assert.Equal("player", Sprite());
        Get<mask_centre>("Player").enableShapeChange = true;
        Program.Command("hit Leaf");
        Assert.Equal("leaf", Sprite());
    }

    [Fact]
    public void RecoverRestoresOnceTheChangeLastsInARow()
    {
        SpriteRenderer look = Get<SpriteRenderer>("Player");
        Sprite start = look.sprite;
        Program.Command("touch Screw");
        // After 3 s as the screw, the sprite spends one frame back on the start sprite. The 4.9 s
        // that follow are expected not to be enough, while 0.2 s more, 5.1 s in a row, is expected
        // to restore the player.
        Program.Command("wait 3");
        look.sprite = start;
        Program.Command("wait 0.02");
        look.sprite = Get<SpriteRenderer>("Screw").sprite;
        Program.Command("wait 4.9");
        Assert.Equal("screw", Sprite());
        Program.Command("wait 0.2");
        Assert.Equal("player", Sprite());
        Assert.False(Get<mask_centre>("Player").isScrew);
        Program.Command("touch Leaf");
        Assert.Equal("leaf", Sprite());
        // A piece with a MeshCollider keeps its collider mesh through the recovery.
        GameObject piece = new GameObject("Piece");
        piece.AddComponent<SpriteRenderer>().sprite = start;
        Mesh mesh = piece.AddComponent<MeshCollider>().sharedMesh = new Mesh { name = "piece" };
        piece.AddComponent<recover>().mask_Centre = Get<mask_centre>("Player");
        Program.Command("wait 0.02");
        piece.GetComponent<SpriteRenderer>().sprite = look.sprite;
        Program.Command("wait 5.1");
        Assert.Same(start, piece.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(mesh, piece.GetComponent<MeshCollider>().sharedMesh);
    }

    [Fact]
    public void CameraAspectIsThreeToTwo() => Assert.Equal(1.5f, Camera.main.aspect);

    [Fact]
    public void CountdownGoesDownToZero()
    {
        Program.Command("wait 1");
        // Build's first frame took 0.02 s and "wait 1" runs 50 more frames, hence 60 - 1.02.
        Assert.Equal(60f - 1.02f, TimeLeft(), 3);
        Program.Command("wait 60");
        // 61.02 s have now passed in all; the timer is expected to stop at 0 rather than go
        // negative.
        Assert.Equal(0f, TimeLeft());
    }
}
