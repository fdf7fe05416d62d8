// Stand-in for Unity's player loop: scenes, frames, scripts, coroutines, awaits, tweens and box physics.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using DG.Tweening;

namespace UnityEngine;

public static class Engine
{
    public static readonly Dictionary<string, Action> scenes = new();
    public static readonly List<GameObject> objects = new();
    public static string scene;
    internal static string next;
    internal static bool building;
    internal static readonly List<(GameObject obj, float at)> destroying = new();
    internal static readonly List<Coroutine> coroutines = new();
    static readonly HashSet<(Collider, Collider)> touching = new();
    static readonly HashSet<Collider> known = new();
    static FrameContext context;
    static Stopwatch clock;
    static double last;

    public static void Start(string sceneName)
    {
        (context, clock, last) = (new FrameContext(), Stopwatch.StartNew(), 0);
        (Time.time, Time.timeScale, Cursor.lockState, Cursor.visible) = (0, 1, CursorLockMode.None, true);
        Debug.lines.Clear();
        Load(sceneName);
    }

    public static void Run(float seconds, Action afterFrame = null)
    {
        var end = clock.Elapsed.TotalSeconds + seconds;
        while (clock.Elapsed.TotalSeconds < end)
        {
            Frame();
            afterFrame?.Invoke();
            Thread.Sleep(15);
        }
    }

    static void Frame()
    {
        SynchronizationContext.SetSynchronizationContext(context);
        var now = clock.Elapsed.TotalSeconds;
        Time.unscaledDeltaTime = (float)Math.Min(now - last, 1 / 3.0);
        Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
        Time.time += Time.deltaTime;
        last = now;
        context.Run();
        var live = objects.Where(o => o.activeInHierarchy).ToList();
        Physics(live);
        foreach (var script in Scripts(live))
        {
            if (!script.started) Call(script, "Start");
            script.started = true;
            Call(script, "Update");
        }
        foreach (var coroutine in coroutines.ToList())
        {
            if (coroutine.owner.gameObject.destroyed || coroutine.wake <= Time.time && !coroutine.Step()) coroutines.Remove(coroutine);
        }
        Tween.UpdateAll();
        foreach (var item in destroying.Where(d => d.at <= Time.time).ToList())
        {
            destroying.Remove(item);
            foreach (var o in Tree(item.obj))
            {
                o.destroyed = true;
                objects.Remove(o);
            }
            item.obj.transform.parent = null;
        }
        Input.keysDown.Clear();
        if (next != null) Load(next);
    }

    static void Load(string sceneName)
    {
        objects.ForEach(o => o.destroyed = true);
        objects.Clear();
        (scene, next, building) = (sceneName, null, true);
        scenes[sceneName]();
        building = false;
        Scripts(objects).ForEach(script => Call(script, "Awake"));
    }

    internal static void Awake(GameObject root)
    {
        foreach (var script in Scripts(Tree(root))) Call(script, "Awake");
    }

    internal static GameObject Copy(GameObject original, Transform parent)
    {
        var copy = new GameObject(original.name + (parent == null ? "(Clone)" : "")) { tag = original.tag, activeSelf = original.activeSelf };
        if (!building) objects.Add(copy);
        copy.transform.parent = parent;
        (copy.transform.localPosition, copy.transform.localRotation) = (original.transform.localPosition, original.transform.localRotation);
        foreach (var component in original.components.Skip(1)) component.CopyTo(copy);
        foreach (var child in original.transform.children.ToList()) Copy(child.gameObject, copy.transform);
        return copy;
    }

    static List<MonoBehaviour> Scripts(IEnumerable<GameObject> owners) => owners.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    static IEnumerable<GameObject> Tree(GameObject root) => root.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(root);

    static void Call(MonoBehaviour script, string message, params object[] args) =>
        script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);

    /// <summary>
    /// This stub runs physics once per rendered frame with that frame's deltaTime. Unity instead
    /// steps physics at its fixed timestep, 0.02 s by default, separately from Update.
    /// </summary>
    static void Physics(List<GameObject> live)
    {
        var colliders = live.SelectMany(o => o.components.OfType<Collider>()).ToList();
        var pairs = colliders.SelectMany((a, i) => colliders.Skip(i + 1).Select(b => (a, b))).ToList();
        var overlapping = pairs.Where(Overlap).ToHashSet();
        touching.UnionWith(overlapping.Where(p => !known.Contains(p.a) || !known.Contains(p.b)));
        known.UnionWith(colliders);
        var bodies = live.SelectMany(o => o.components.OfType<Rigidbody>()).ToDictionary(r => r, r => r.transform.position);
        foreach (var body in bodies.Keys)
        {
            if (body.useGravity) body.velocity.y -= 9.81f * Time.deltaTime;
            body.velocity = body.velocity * Math.Max(0, 1 - body.drag * Time.deltaTime);
            body.transform.position += body.velocity * Time.deltaTime;
        }
        foreach (var pair in pairs)
        {
            var (a, b) = (pair.a.gameObject.GetComponentInParent<Rigidbody>(), pair.b.gameObject.GetComponentInParent<Rigidbody>());
            if (a == b) continue;
            if (!Overlap(pair))
            {
                touching.Remove(pair);
                continue;
            }
            var trigger = pair.a.isTrigger || pair.b.isTrigger;
            // This stub puts a body that runs into a solid box back where it began the frame and
            // stops it dead. Unity instead pushes overlapping bodies apart and keeps their sliding
            // velocity.
            foreach (var body in new[] { a, b }.Where(r => r != null && !trigger && !overlapping.Contains(pair)))
            {
                (body.transform.position, body.velocity) = (bodies[body], Vector3.zero);
            }
            if (!touching.Add(pair)) continue;
            Notify(pair.a, a, pair.b, trigger);
            Notify(pair.b, b, pair.a, trigger);
        }
    }

    static bool Overlap((Collider a, Collider b) pair)
    {
        var (d, s) = (pair.a.transform.position - pair.b.transform.position, (pair.a.size + pair.b.size) * 0.5f);
        // Boxes are compared axis-aligned here, ignoring rotation. Unity's BoxCollider turns with
        // its transform.
        return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
    }

    static void Notify(Collider self, Rigidbody body, Collider other, bool trigger)
    {
        foreach (var script in Scripts(new[] { self.gameObject, body?.gameObject }.Where(o => o != null).Distinct()))
        {
            // OnCollisionEnter gets an empty Collision in this stub, with no contacts and no other
            // collider. Unity fills those in.
            Call(script, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? other : new Collision());
        }
    }

    class FrameContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new();

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

        public void Run()
        {
            while (queue.TryDequeue(out var item)) item.callback(item.state);
        }
    }
}
