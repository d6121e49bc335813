// The start: does the host's part that Unity does. It builds in code the scene the scripts of src/
// expect, runs a first frame, then runs one command a line from standard input and prints the
// state after each.
using System.Globalization;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Printed when the first word is unknown or an argument fails to parse; the state line still
    /// follows it.
    /// </summary>
    const string Usage = "commands: wait S | key R | touch NAME | hit NAME | select A B | click | scene NAME";
    public static readonly Dictionary<string, GameObject> scene = new();

    public static void Main()
    {
        Build();
        Console.WriteLine(State());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
            Console.WriteLine(State());
        }
    }

    // A fresh scene, set up as the scene loader would, and its first frame.
    public static void Build()
    {
        // Emptying the live list and the map lets Build run again, as each test does, so objects
        // of an earlier scene no longer get frames or contacts.
        Engine.Clear();
        scene.Clear();
        // Only SampleScene counts as built, so "scene SampleScene" loads, and any other name makes
        // the stub's LoadScene throw. A null loadedScene shows as "-" in the state line.
        SceneManager.scenesInBuild = new[] { "SampleScene" };
        SceneManager.loadedScene = null;

        GameObject player = Add("Player", "player", "Player");
        player.AddComponent<Animator>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        // Components get Awake the moment they are added, so these calls set the order of Awake.
        // The mask_Centre field of recover is assigned only after its Awake has already run.
        mask_centre mask = player.AddComponent<mask_centre>();
        player.AddComponent<recover>().mask_Centre = mask;

        GameObject camera = Add("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<SimpleCameraFollow>();
        camera.AddComponent<xiangjigaokuanbi>();

        Add("Timer", null).AddComponent<count_down>();

        GameObject wheel = Add("Wheel", null);
        // The wheel starts with its collider off; the tests expect the player touching the screw
        // to switch it on.
        wheel.AddComponent<BoxCollider>().enabled = false;
        GameObject screw = Add("Screw", "screw");
        screw.AddComponent<BoxCollider>();
        screw.AddComponent<Screw>().Wheel = wheel;

        GameObject leaf = Add("Leaf", "leaf");
        leaf.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "leaf" };
        leaf.AddComponent<BoxCollider>();
        Add("Box", "box").AddComponent<BoxCollider>();
        GameObject ground = Add("Ground", "ground", "GuDing");
        ground.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "ground" };
        ground.AddComponent<BoxCollider>();

        GameObject canvas = Add("Canvas", null);
        DropdownSample sample = canvas.AddComponent<DropdownSample>();
        // These fields are private, so they are set by reflection. The name must match a private
        // instance field, or GetField gives null and SetValue throws.
        Set(sample, "text", canvas.AddComponent<TextMeshProUGUI>());
        Set(sample, "dropdownWithoutPlaceholder", canvas.AddComponent<TMP_Dropdown>());
        // GetComponents returns components in the order they were added, so "select A B" sets this
        // dropdown second. Its -1 is the unselected state, which a click is expected to report as
        // an error.
        TMP_Dropdown withPlaceholder = canvas.AddComponent<TMP_Dropdown>();
        withPlaceholder.value = -1;
        Set(sample, "dropdownWithPlaceholder", withPlaceholder);
        canvas.AddComponent<SceneSwitcher>();

        // One 0.02 s frame runs every Start, then Update and LateUpdate, so the timer already
        // reads 59.98 before the first command.
        Engine.Frame(0.02f);
    }

    // An object with an optional sprite; sprites and meshes are blank placeholders with a name.
    static GameObject Add(string name, string sprite, string tag = "Untagged")
    {
        GameObject gameObject = scene[name] = new GameObject(name) { tag = tag };
        if (sprite != null) gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
        return gameObject;
    }

    // A private [SerializeField] field, set as Unity's scene loader sets it.
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    public static void Command(string line)
    {
        // RemoveEmptyEntries tolerates extra spaces. An empty line gives no words, so word[0]
        // throws IndexOutOfRangeException and Usage is printed.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject canvas = scene["Canvas"];
        try
        {
            switch (word[0])
            {
                case "wait":
                    // Seconds become whole 0.02 s frames: "wait 2" runs 100 frames and "wait 4.9"
                    // runs 245. A half frame rounds to even, so "wait 0.01" runs none, and a
                    // negative time also runs none.
                    int frames = (int)Math.Round(double.Parse(word[1], CultureInfo.InvariantCulture) / 0.02);
                    for (int i = 0; i < frames; i++) Engine.Frame(0.02f);
                    break;
                case "key":
                    // Enum.Parse is case-sensitive, and KeyCode here has only R, so any other name
                    // throws ArgumentException.
                    Engine.Frame(0.02f, Enum.Parse<KeyCode>(word[1]));
                    break;
                case "touch":
                case "hit":
                    // The player is always one side of the contact. "touch" sends trigger messages
                    // and "hit" sends collision messages; an unknown name throws
                    // KeyNotFoundException.
                    Engine.Contact(scene["Player"], scene[word[1]], word[0] == "touch");
                    break;
                case "select":
                    TMP_Dropdown[] dropdowns = canvas.GetComponents<TMP_Dropdown>();
                    dropdowns[0].value = int.Parse(word[1]);
                    dropdowns[1].value = int.Parse(word[2]);
                    break;
                case "click":
                    canvas.GetComponent<DropdownSample>().OnButtonClick();
                    break;
                case "scene":
                    SceneSwitcher switcher = canvas.GetComponent<SceneSwitcher>();
                    switcher.targetSceneName = word[1];
                    switcher.SwitchToScene();
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException or KeyNotFoundException or FormatException or ArgumentException)
        {
            Console.WriteLine(Usage);
        }
    }

    /// <summary>
    /// Builds one line per call. InvariantCulture fixes the decimal point, and newlines in the text
    /// are written as a backslash and n so the output stays on one line. A null text prints as
    /// empty.
    /// </summary>
    static string State()
    {
        GameObject player = scene["Player"];
        Transform camera = scene["Main Camera"].transform;
        Vector3 p = camera.position;
        return string.Format(CultureInfo.InvariantCulture,
            "time {0:F2} | sprite {1} | isScrew {2} | wheel collider {3} | camera ({4:F2}, {5:F2}, {6:F2}) angle {7:F1} aspect {8} | scene {9} | text {10}",
            scene["Timer"].GetComponent<count_down>().timeLeft, player.GetComponent<SpriteRenderer>().sprite.name,
            player.GetComponent<mask_centre>().isScrew, scene["Wheel"].GetComponent<BoxCollider>().enabled,
            p.x, p.y, p.z, camera.GetComponent<SimpleCameraFollow>().GetCurrentRotationAngle(), Camera.main.aspect,
            SceneManager.loadedScene ?? "-", scene["Canvas"].GetComponent<TextMeshProUGUI>().text?.Replace("\n", "\\n"));
    }
}
