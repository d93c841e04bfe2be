// A stand-in for the Unity engine, which no registry serves: only what the game's scripts and the
// example host call, run the way Unity runs them in its plainest form. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>The host's side: the levels, the loaded level's objects, and the frame loop.</summary>
public static class Engine
{
    public static readonly List<(string name, Action build)> Levels = new();
    public static readonly List<GameObject> Objects = new();
    static readonly List<(IEnumerator routine, int frame, float wake)> routines = new();
    static HashSet<(Collider, Collider)> touching = new();
    static int frame;

    /// <summary>
    /// The old level is cleared and the new one built inside this call, whereas Unity loads a level
    /// at the end of the current frame.
    /// </summary>
    internal static void Load(int index)
    {
        Objects.Clear();
        routines.Clear();
        touching.Clear();
        Application.loadedLevel = index;
        Levels[index].build();
        foreach (var o in Objects.ToArray()) o.SendMessage("Awake");
    }

    /// <summary>Advances Time.time, then runs Start, FixedUpdate, triggers, Update and coroutines.</summary>
    public static void Frame()
    {
        frame++;
        Time.time += Time.deltaTime;
        Each(c => { if (c is MonoBehaviour b && !b.started) { b.started = true; Call(b, "Start"); } });
        // Each frame calls FixedUpdate exactly once, and Time.deltaTime stays at 0.02; in Unity
        // FixedUpdate follows its own fixed timestep, so it can run zero or several times in one
        // frame, and deltaTime varies.
        Each(c => Call(c, "FixedUpdate"));
        Triggers();
        Each(c => Call(c, "Update"));
        for (int i = 0; i < routines.Count; i++)
        {
            var (routine, queued, wake) = routines[i];
            if (queued == frame || Time.time < wake) continue;
            routines.RemoveAt(i--);
            Resume(routine);
        }
    }

    internal static void Resume(IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((routine, frame, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
    }

    internal static void Call(Component c, string method, object value = null)
    {
        var m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
    }

    // Objects and components added on the way are reached too, so a car spawned in Start starts at once.
    static void Each(Action<Component> message)
    {
        for (int i = 0; i < Objects.Count; i++)
            for (int j = 0; Objects[i].activeInHierarchy && j < Objects[i].components.Count; j++)
                message(Objects[i].components[j]);
    }

    /// <summary>
    /// Only OnTriggerEnter is sent, once when a pair that includes a trigger starts to overlap, and
    /// no Rigidbody is needed; Unity also sends OnTriggerStay and OnTriggerExit.
    /// </summary>
    static void Triggers()
    {
        var colliders = Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider>()).Where(c => c != null).ToList();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                var (a, b) = (colliders[i], colliders[j]);
                if (!(a.isTrigger || b.isTrigger) || Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
                now.Add((a, b));
                if (touching.Contains((a, b))) continue;
                a.gameObject.SendMessage("OnTriggerEnter", b);
                b.gameObject.SendMessage("OnTriggerEnter", a);
            }
        touching = now;
    }
}

public class Object
{
    public string name;

    /// <summary>
    /// The clone keeps the prefab's name and gets shallow copies of its components, with no
    /// children, whereas Unity adds "(Clone)" to the name and copies the whole hierarchy.
    /// </summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var prefab = (GameObject)original;
        var clone = new GameObject(prefab.name) { tag = prefab.tag };
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        foreach (var c in prefab.components)
        {
            var copy = (Component)c.MemberwiseClone();
            copy.gameObject = clone;
            clone.components.Add(copy);
        }
        clone.SendMessage("Awake");
        return clone;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public readonly Transform transform;
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.Objects.Add(this);
    }

    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

    // Reaches each component that has the method, public or private, unless the object is inactive.
    public void SendMessage(string methodName, object value = null)
    {
        if (!activeInHierarchy) return;
        foreach (var c in components.ToArray()) Engine.Call(c, methodName, value);
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
    public Transform parent;

    // Only the turn about the vertical axis counts, as on a flat track.
    public Vector3 forward => new(MathF.Sin(rotation.eulerAngles.y * MathF.PI / 180), 0, MathF.Cos(rotation.eulerAngles.y * MathF.PI / 180));

    public void Rotate(float xAngle, float yAngle, float zAngle) => rotation.eulerAngles += new Vector3(xAngle, yAngle, zAngle);
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
}

/// <summary>A sphere of that radius around its object's position.</summary>
public class Collider : Component
{
    public float radius = 1;
    public bool isTrigger;
}

public class Camera : Component
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);

    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

    public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
}

public struct Quaternion
{
    public Vector3 eulerAngles;

    public static Quaternion Euler(Vector3 euler) => new() { eulerAngles = euler };
}

public static class Time
{
    public static float time;
    public static float deltaTime = 0.02f;
}

public static class Mathf
{
    public static int Max(int a, int b) => Math.Max(a, b);
}

public static class Application
{
    public static int loadedLevel { get; internal set; }
    public static string loadedLevelName => Engine.Levels[loadedLevel].name;

    public static void LoadLevel(int index) => Engine.Load(index);
    public static void LoadLevel(string name) => Engine.Load(Engine.Levels.FindIndex(l => l.name == name));
}

public enum KeyCode { Escape }

public static class Input
{
    // Set by the host: the keys that went down this frame, and the axes held.
    public static readonly HashSet<KeyCode> keysDown = new();
    public static readonly Dictionary<string, float> axes = new();

    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    /// <summary>
    /// An axis that was never set gives 0 here, while Unity throws for an axis that is not set up
    /// in its input settings.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

/// <summary>Keeps its ints in memory for the run.</summary>
public static class PlayerPrefs
{
    static readonly Dictionary<string, int> ints = new();

    public static int GetInt(string key) => ints.GetValueOrDefault(key);
    public static void SetInt(string key, int value) => ints[key] = value;
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}
