// Stand-in for the Unity engine (UnityEngine), a whole engine that cannot be had here. It holds
// only what src/ calls, plus what makes those calls work: the frame loop, 2D triggers and scene
// loading (Engine, the host's side). Rotations are turns about z only, kept as one angle. What a
// player would see or hear is printed as a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Only sets a flag that Engine.Load reads through the object's root. Unity instead moves the
    /// object into a separate scene that survives loads.
    /// </summary>
    public static void DontDestroyOnLoad(GameObject target) { target.kept = true; }
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Quaternion
{
    internal float angle;

    /// <summary>
    /// Keeps only z and drops x and y, unlike Unity's Euler, which builds a full 3D rotation.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
    /// <summary>
    /// A fixed 1/60 s, so every frame is the same length. In Unity, deltaTime is the measured
    /// length of the last frame.
    /// </summary>
    public static float deltaTime => 1f / 60f;
}

public static class Debug
{
    public static void Log(object message) { Console.WriteLine(message); }
}

public static class Screen
{
    /// <summary>
    /// A fixed 1080 by 1920 portrait screen, whereas Unity reports the real display or window size.
    /// </summary>
    public static int width => 1080;
    public static int height => 1920;
}

public enum KeyCode { Escape }

public static class Input
{
    // The keys that the host holds during this frame.
    public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) => held.Contains(key);
}

public static class Application
{
    public static int targetFrameRate;
    public static int loadedLevel;
    public static string loadedLevelName;

    public static void LoadLevel(string name) { Engine.Load(name); }

    public static void LoadLevel(int index) { Engine.Load(index < Engine.scenes.Count ? Engine.scenes[index].name : "" + index); }
}

// Kept in playerprefs.txt in the working folder, one KEY=VALUE a line, so that values last to
// the next start.
public static class PlayerPrefs
{
    public const string path = "playerprefs.txt";
    static Dictionary<string, int> values;

    static Dictionary<string, int> Values => values ??= File.Exists(path)
        ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;

    public static void SetInt(string key, int value) { Values[key] = value; Save(); }

    public static void DeleteAll() { Values.Clear(); Save(); }

    /// <summary>
    /// Rewrites the whole file on every SetInt and DeleteAll. Unity keeps changes in memory until
    /// PlayerPrefs.Save or quit.
    /// </summary>
    static void Save() { File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value)); }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public readonly Transform transform;
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true, kept;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) { active = value; }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        // Awake is sent at once, even when the object is inactive. Unity holds Awake back until
        // the object is first active.
        Engine.Send(component, "Awake");
        return component;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>() where T : Component
    {
        T found = GetComponent<T>();
        foreach (Transform child in transform.children)
            if (found == null && child.gameObject.active) found = child.gameObject.GetComponentInChildren<T>();
        return found;
    }

    public void SendMessage(string methodName)
    {
        // Does nothing when no component has the method. Unity's SendMessage, with its default
        // options, logs an error when no receiver is found.
        foreach (Component component in components.ToArray()) Engine.Send(component, methodName);
    }

    static IEnumerable<GameObject> Active => Engine.objects.Where(o => o.activeInHierarchy);

    public static GameObject Find(string name) => Active.FirstOrDefault(o => o.name == name);

    public static GameObject FindGameObjectWithTag(string tag) => Active.FirstOrDefault(o => o.tag == tag);

    public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(o => o.tag == tag).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    /// <summary>
    /// Unity declares enabled only on some subclasses, such as Behaviour and Renderer, not on
    /// Component itself.
    /// </summary>
    public bool enabled = true;
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();

    public T GetComponentInParent<T>() where T : Component
        => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
}

public class Transform : Component
{
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    float localAngle;
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;

    // Unlike Unity's, setting the parent keeps the local position, turn and scale.
    public Transform parent
    {
        get => parentTransform;
        set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
    }

    float angle => localAngle + (parent == null ? 0f : parent.angle);
    public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
    public Vector3 up => Turn(new Vector3(0f, 1f), angle);

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.TransformPoint(localPosition);
        set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => Quaternion.Euler(0f, 0f, angle);
        set => localAngle = value.angle - (parent == null ? 0f : parent.angle);
    }

    public void Rotate(float xAngle, float yAngle, float zAngle) { localAngle += zAngle; }

    public Vector3 TransformPoint(Vector3 point)
    {
        Vector3 local = localPosition + Turn(Vector3.Scale(localScale, point), localAngle);
        return parent == null ? local : parent.TransformPoint(local);
    }

    public Vector3 InverseTransformPoint(Vector3 point)
    {
        Vector3 local = Turn((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition, -localAngle);
        return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z);
    }

    static Vector3 Turn(Vector3 v, float degrees)
    {
        double radians = degrees * Math.PI / 180.0;
        float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Engine.time + time)); }
}

// Orthographic, centred where its object stands.
public class Camera : Component
{
    public Color backgroundColor;
    public float orthographicSize = 5f;

    /// <summary>
    /// Returns the first active, enabled camera in creation order. Unity's Camera.main looks for a
    /// camera tagged MainCamera.
    /// </summary>
    public static Camera main => Engine.objects.Where(o => o.activeInHierarchy)
        .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

    public Vector3 ScreenToWorldPoint(Vector3 point)
    {
        float height = 2f * orthographicSize, width = height * Screen.width / Screen.height;
        return new Vector3(transform.position.x + (point.x / Screen.width - 0.5f) * width,
            transform.position.y + (point.y / Screen.height - 0.5f) * height, point.z);
    }
}

public class Sprite : Object { }

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class Material : Object
{
    public Color color;
}

// Mass 1, no gravity.
public class Rigidbody2D : Component
{
    public Vector2 velocity;

    public void AddForce(Vector2 force) { velocity = new Vector2(velocity.x + force.x * 0.02f, velocity.y + force.y * 0.02f); }
}

public class Collider2D : Component { }

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1f, 1f);
}

public class AudioSource : Component
{
    public float volume = 1f;

    public void Play() { Console.WriteLine("sound: " + gameObject.name + " plays"); }
}

public class ParticleSystem : Component
{
    public void Play() { Console.WriteLine("particles: " + gameObject.name + " play"); }
}

public class Animation : Component
{
    public void Play() { Console.WriteLine("animation: " + gameObject.name + " plays"); }
}

// The host's side of the engine: the loaded objects, the scenes in build order and the frame
// loop. A frame lasts Time.deltaTime.
public static class Engine
{
    public static readonly List<GameObject> objects = new List<GameObject>();
    public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
    internal static readonly List<(MonoBehaviour behaviour, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
    static readonly HashSet<(Rigidbody2D, BoxCollider2D)> touching = new HashSet<(Rigidbody2D, BoxCollider2D)>();
    public static double time;
    static bool inFrame;
    static string pending;

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Frame();
    }

    public static void Frame()
    {
        inFrame = true;
        List<MonoBehaviour> live = objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        foreach (MonoBehaviour behaviour in live.Where(b => !b.started).ToList())
        {
            behaviour.started = true;
            Send(behaviour, "Start");
        }
        foreach (MonoBehaviour behaviour in live)
            if (behaviour.gameObject.activeInHierarchy) Send(behaviour, "Update");
        time += Time.deltaTime;
        foreach (var call in invokes.Where(i => i.due <= time + 1e-6).ToList())
        {
            invokes.Remove(call);
            Send(call.behaviour, call.method);
        }
        Physics();
        inFrame = false;
        if (pending != null)
        {
            string name = pending;
            pending = null;
            Load(name);
        }
    }

    // Each body moves by its velocity; entering an enabled box calls OnTriggerEnter2D on the
    // body's own object, once.
    static void Physics()
    {
        List<GameObject> active = objects.Where(o => o.activeInHierarchy).ToList();
        foreach (GameObject body in active.Where(o => o.GetComponent<Rigidbody2D>() != null))
        {
            Rigidbody2D rigidbody = body.GetComponent<Rigidbody2D>();
            body.transform.position = body.transform.position + (Vector3)rigidbody.velocity * Time.deltaTime;
            foreach (BoxCollider2D box in active.Where(o => o != body).Select(o => o.GetComponent<BoxCollider2D>()).Where(b => b != null && b.enabled))
            {
                Vector3 offset = body.transform.position - box.transform.position, scale = box.transform.lossyScale;
                bool inside = Math.Abs(offset.x) < box.size.x * Math.Abs(scale.x) / 2f && Math.Abs(offset.y) < box.size.y * Math.Abs(scale.y) / 2f;
                // Leaving only forgets the pair, so the next entry fires again. Unity would also
                // send OnTriggerEnter2D to the box's object, and OnTriggerExit2D on leaving.
                if (!inside) touching.Remove((rigidbody, box));
                else if (touching.Add((rigidbody, box)))
                    foreach (Component component in body.components.ToArray()) Send(component, "OnTriggerEnter2D", box);
            }
        }
    }

    // Inside a frame the load waits for the frame's end, as in Unity.
    public static void Load(string name)
    {
        int index = scenes.FindIndex(s => s.name == name);
        if (index < 0) Console.WriteLine("scene " + name + " is not in the build");
        else if (inFrame) pending = name;
        else
        {
            objects.RemoveAll(o => !Root(o).kept);
            invokes.RemoveAll(i => !objects.Contains(i.behaviour.gameObject));
            touching.Clear();
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            Console.WriteLine("scene " + name);
            scenes[index].build();
        }
    }

    // Forgets every object, kept ones too, and every scene.
    public static void Reset()
    {
        objects.Clear();
        scenes.Clear();
        invokes.Clear();
        touching.Clear();
        Input.held.Clear();
    }

    static GameObject Root(GameObject o) => o.transform.parent == null ? o : Root(o.transform.parent.gameObject);

    // Calls a behaviour's method by name, as Unity does; an exception is printed and the
    // frame goes on.
    internal static void Send(Component component, string method, params object[] args)
    {
        if (!(component is MonoBehaviour) || !component.enabled) return;
        MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try { info?.Invoke(component, args); }
        catch (TargetInvocationException e) { Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
    }
}
