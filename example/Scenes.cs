/*
 * Builds the game's scenes in code and turns a console or test line into input plus a timed engine
 * run. Register makes the poop, stone and kebab templates outside any scene load, so they never
 * join Engine.objects and serve only as originals to copy. It then maps each scene name to a
 * builder. Engine.Load calls the builder while it is building, so every object the builder makes
 * joins the loaded scene; the engine sends Awake after that.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        var groundPoop = new GameObject("GroundPoop");
        var poop = new GameObject("Poop");
        poop.AddComponent<Rigidbody>();
        Box(poop, 0.3f, false);
        poop.AddComponent<PoopController>().PoopInGroundPrefab = groundPoop;
        var stone = Box(new GameObject("Stone") { tag = "Stone" }, 0.5f, true).gameObject;
        var kebab = Box(new GameObject("Kebab") { tag = "Food" }, 0.5f, true).gameObject;
        Engine.scenes["StartScreen"] = StartScreen;
        // The lambda captures the templates, so every load of SampleScene gets the same objects,
        // which Register made once.
        Engine.scenes["SampleScene"] = () => SampleScene(poop, stone, kebab);
        Engine.scenes["DeadScene"] = () => { };
        Engine.scenes["FreeLookScene"] = FreeLookScene;
    }

    /// <summary>
    /// The first word is the run length in seconds; the other words are input held for the whole
    /// run. For example, "1 Mouse_X=0.3 Jump" sets axis "Mouse X" to 0.3, holds button "Jump" and
    /// runs one second.
    /// </summary>
    public static void Play(string line, Action afterFrame = null)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Axes and buttons last for one line only. keysDown is not cleared here because the engine
        // clears it after every frame, so a key counts as pressed in the run's first frame only.
        Input.axes.Clear();
        Input.buttons.Clear();
        // Enum.TryParse is case-sensitive, so E is the key and e is a button. An integer word also
        // parses as a key.
        foreach (var word in words.Skip(1))
        {
            var axis = word.Split('=');
            // Underscores stand for spaces, since the line is split on spaces. A word with = whose
            // value is not a number falls through to the key and button checks.
            if (axis.Length == 2 && float.TryParse(axis[1], CultureInfo.InvariantCulture, out var value)) Input.axes[axis[0].Replace('_', ' ')] = value;
            else if (Enum.TryParse(word, out KeyCode key)) Input.keysDown.Add(key);
            else Input.buttons.Add(word);
        }
        // If the first word is not a number, input is set but no frame runs. InvariantCulture
        // makes "0.5" parse the same in every locale.
        if (float.TryParse(words[0], CultureInfo.InvariantCulture, out var seconds)) Engine.Run(seconds, afterFrame);
    }

    static void StartScreen()
    {
        var images = Enumerable.Range(0, 3).Select(i => Make("Image" + i)).ToArray();
        foreach (var image in images.Skip(1)) image.SetActive(false);
        Make("StartScreen").AddComponent<StartScreen>().Images = images;
    }

    static void SampleScene(GameObject poop, GameObject stone, GameObject kebab)
    {
        Make("Main Camera").AddComponent<Camera>();
        var (laughingCamera, kissCamera) = (Make("Laughing Camera").AddComponent<Camera>(), Make("Kiss Camera").AddComponent<Camera>());
        (laughingCamera.enabled, kissCamera.enabled) = (false, false);
        // The ground box is 200 by 1 by 200 and centred at y -0.5, so its top face lies at y 0.
        // The size of 0 given to Box is overwritten through the returned collider.
        Box(Make("Ground", new Vector3(0, -0.5f, 0)), 0, false).size = new Vector3(200, 1, 200);
        var marti = Make("Marti", new Vector3(0, 3, 0));
        // Marti has no gravity and drag 2. Each frame the engine scales velocity by 1 - 2 ×
        // deltaTime, for example by 0.96 in a 20 ms frame.
        var body = marti.AddComponent<Rigidbody>();
        (body.useGravity, body.drag) = (false, 2);
        Box(marti, 1, false);
        marti.AddComponent<Animator>();
        marti.AddComponent<AudioSource>();
        marti.AddComponent<MartiController>().poopPrefab = poop;
        var bar = marti.AddComponent<BarController>();
        (bar.HealthSlider, bar.AlcoholSlider, bar.FoodSlider) = (Slider("MoralSlider"), Slider("AlcoholSlider"), Slider("FoodSlider"));
        bar.laughingCamera = laughingCamera;
        // Food is a trigger box, so touching it raises OnTriggerEnter and does not block Marti.
        Box(Make("Food", new Vector3(0, 2.5f, 8), tag: "Food"), 1, true);

        var hobo = Make("Hobo", new Vector3(0, 0, 32));
        hobo.AddComponent<Animator>();
        // The path parent sits at the origin, so each point's local position equals its world
        // position. The hobo starts on the first point, at z 32.
        hobo.AddComponent<hobocontroller>().pathParent = Path("HoboPath", new Vector3(0, 0, 32), new Vector3(0, 0, 46)).gameObject;
        Box(Make("Bottle", new Vector3(0, 2, 0), hobo.transform, "Alchol"), 2, true);

        Thrower<stoneThrower>("StoneThrower", stone, marti, new Vector3(10, 0, 45), new Vector3(10, 0, 55), new Vector3(20, 0, 55));
        Thrower<kebabthrow>("KebabSeller", kebab, marti, new Vector3(-30, 0, 0), new Vector3(-30, 0, 10), new Vector3(-40, 0, 10));

        var couple = Make("Couple");
        var kiss = couple.AddComponent<KissingEventController>();
        (kiss.Qualerel, kiss.Woman, kiss._camera) = (Make("Qualerel", new Vector3(0, 0, -2), couple.transform), Make("Woman", new Vector3(0, 0, 2), couple.transform), kissCamera);
        kiss.Qualerel.AddComponent<Animation>();
        kiss.Woman.AddComponent<Animation>();
        // KissTarget is a trigger 1.5 above Couple's origin, directly below Marti's start at (0,
        // 3, 0).
        Box(Make("KissTarget", new Vector3(0, 1.5f, 0), couple.transform, "kiss_target"), 1, true);
    }

    static void FreeLookScene()
    {
        var player = Make("Player");
        player.AddComponent<Rigidbody>().useGravity = false;
        Make("Player Camera", default, player.transform).AddComponent<Camera>();
        // virtualCamera is a non-public field, so it can only be written through Set.
        Set(player.AddComponent<PlayerMovementController>(), "virtualCamera", Make("FreeLook").AddComponent<CinemachineFreeLook>());
    }

    /// <summary>
    /// Writes a non-public instance field declared on the script's own type. A public or missing
    /// name makes GetField return null, and SetValue then throws NullReferenceException.
    /// </summary>
    public static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>
    /// The parent is set before localPosition because the parent setter keeps the world position;
    /// setting it afterwards would shift the object. For example, Make("Bottle", (0, 2, 0),
    /// hobo.transform) puts the bottle 2 above the hobo.
    /// </summary>
    static GameObject Make(string name, Vector3 position = default, Transform parent = null, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        made.transform.localPosition = position;
        return made;
    }

    /// <summary>
    /// Adds a cube of side size and returns it, so callers can reshape it as Ground does.
    /// </summary>
    static Collider Box(GameObject owner, float size, bool isTrigger)
    {
        var box = owner.AddComponent<Collider>();
        (box.size, box.isTrigger) = (new Vector3(size, size, size), isTrigger);
        return box;
    }

    static Slider Slider(string name) => Make(name).AddComponent<Slider>();

    /// <summary>
    /// The children are named after the path plus an index, for example HoboPath0 and HoboPath1.
    /// </summary>
    static Transform Path(string name, params Vector3[] points)
    {
        var path = Make(name).transform;
        for (var i = 0; i < points.Length; i++) Make(name + i, points[i], path);
        return path;
    }

    /// <summary>
    /// The fields are set through dynamic, so T must have members named stonePrefab, Marti,
    /// initialStonePosition and pathParent. A missing one fails only at run time, with a
    /// RuntimeBinderException.
    /// </summary>
    static void Thrower<T>(string name, GameObject prefab, GameObject marti, params Vector3[] loop) where T : MonoBehaviour, new()
    {
        var thrower = Make(name, loop[0]);
        thrower.AddComponent<Animator>();
        thrower.AddComponent<AudioSource>();
        dynamic script = thrower.AddComponent<T>();
        (script.stonePrefab, script.Marti) = (prefab, marti);
        // The hand is a child half a unit to the right and 1.5 up, so it follows the thrower.
        script.initialStonePosition = Make(name + "Hand", new Vector3(0.5f, 1.5f, 0), thrower.transform).transform;
        script.pathParent = Path(name + "Path", loop);
    }
}
