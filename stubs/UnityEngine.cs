// Stand-in for Unity's engine (UnityEngine): objects, components, input and time; Engine.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = Engine.Copy(original, null);
        (copy.transform.position, copy.transform.rotation) = (position, rotation);
        Engine.Awake(copy);
        return copy;
    }

    public static void Destroy(GameObject obj, float t = 0) => Engine.destroying.Add((obj, Time.time + t));
}

public class GameObject : Object
{
    public readonly List<Component> components = new();
    public readonly Transform transform;
    public string tag = "Untagged";
    public bool activeSelf = true;
    internal bool destroyed;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        if (Engine.building) Engine.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public bool CompareTag(string tag) => this.tag == tag;
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

    public T AddComponent<T>() where T : Component, new()
    {
        // No Awake runs here in this stub; the engine calls it later. Unity runs Awake inside
        // AddComponent on an active object.
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

    internal void CopyTo(GameObject owner)
    {
        // MemberwiseClone copies fields shallowly, so lists and references to objects inside the
        // copied tree still point at the original's. Unity's Instantiate clones serialized fields
        // and remaps references within the copied hierarchy.
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        owner.components.Add(copy);
    }
}

public class Transform : Component
{
    internal readonly List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent
    {
        get;
        set
        {
            var (p, r) = (position, rotation);
            field?.children.Remove(this);
            field = value;
            value?.children.Add(this);
            (position, rotation) = (p, r);
        }
    }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public int childCount => children.Count;
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;

    public Transform GetChild(int index) => children[index];
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
}

public class MonoBehaviour : Component
{
    internal bool started;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine { owner = this, routine = routine };
        if (coroutine.Step()) Engine.coroutines.Add(coroutine);
        return coroutine;
    }
}

public sealed class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal float wake;

    internal bool Step()
    {
        if (!routine.MoveNext()) return false;
        wake = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        return true;
    }
}

public class WaitForSeconds(float seconds)
{
    internal readonly float seconds = seconds;
}

public enum ForceMode { Force, Acceleration, VelocityChange }

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool useGravity = true;
    public float drag;

    /// <summary>
    /// Force and Acceleration both add force × 0.02 at once and ignore mass. Unity divides Force by
    /// mass and applies both over the next physics step.
    /// </summary>
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += mode == ForceMode.VelocityChange ? force : force * 0.02f;
    public void Move(Vector3 position, Quaternion rotation) => (transform.position, transform.rotation) = (position, rotation);
}

public class Collider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);
    public bool isTrigger;
}

public class Collision { }

public class Animator : Component
{
    public readonly Dictionary<string, bool> parameters = new();

    public void SetBool(string name, bool value) => parameters[name] = value;
    /// <summary>
    /// The trigger stays true here until something sets it false. Unity clears a trigger once a
    /// transition consumes it.
    /// </summary>
    public void SetTrigger(string name) => parameters[name] = true;
}

public class Animation : Component
{
    public bool isPlaying = true;

    public void Stop() => isPlaying = false;
}

public class AudioSource : Component
{
    public bool played;

    public void Play() => played = true;
}

public class Camera : Component
{
    public bool enabled = true;
}

public static class Time
{
    public static float time, deltaTime, unscaledDeltaTime, timeScale = 1;
}

public enum KeyCode { E }

public static class Input
{
    public static readonly Dictionary<string, float> axes = new();
    public static readonly HashSet<string> buttons = new();
    public static readonly HashSet<KeyCode> keysDown = new();

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible = true;
}

public static class Debug
{
    public static readonly List<string> lines = new();

    public static void Log(object message) => lines.Add(message.ToString());
}

public class HeaderAttribute(string header) : Attribute { }

public class SerializeField : Attribute { }

public class RangeAttribute(float min, float max) : Attribute { }

public class ScriptableObject : Object { }

public class Texture2D : Object { }
