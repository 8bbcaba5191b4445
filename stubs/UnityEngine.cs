// Stand-in for the Unity engine (the part of UnityEngine that the game calls; UnityEngine.UI.cs has
// the rest) and for Android's Java runtime. Host does the engine's own part: frames, timers,
// Rigidbody moves, trigger messages and scene loading, for the example and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute
{
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

#pragma warning disable CS0660, CS0661
public class Object
{
    public string name;
    internal bool destroyed;

    // As in Unity, a destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj, float t = 0.0f) => Host.destroys.Add((obj, Host.time + t));

    // Copies the object and its components; their references to the original point at the copy.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name) { tag = original.tag };
        copy.transform.position = position;
        var copies = new Dictionary<Object, Object> { [original] = copy };
        original.components.ForEach(c => copies[c] = copy.Add((Component)Activator.CreateInstance(c.GetType())));
        foreach (Component c in original.components)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Host.All | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is ValueType || value is string || value is Object)
                    {
                        f.SetValue(copies[c], value is Object o && copies.TryGetValue(o, out Object same) ? same : value);
                    }
                }
            }
        }
        return copy;
    }
}
#pragma warning restore CS0660, CS0661

public class GameObject : Object
{
    public string tag = "Untagged";
    public readonly Transform transform;
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Host.objects.Add(this);
    }

    public bool activeSelf { get; private set; } = true;

    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    internal Component Add(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    Vector3 worldPosition;
    Transform parentTransform;
    internal readonly List<Transform> children = new();
    public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);

    // The children move with it.
    public Vector3 position
    {
        get => worldPosition;
        set
        {
            foreach (Transform child in children)
            {
                child.position += value - worldPosition;
            }
            worldPosition = value;
        }
    }

    // Setting it keeps the world position.
    public Transform parent
    {
        get => parentTransform;
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public int childCount => children.Count;
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0.0f);

    public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.timers.Add((this, methodName, Host.time + time, repeatRate));

    public void CancelInvoke(string methodName) => Host.timers.RemoveAll(t => ReferenceEquals(t.target, this) && t.method == methodName);
}

public class Collider : Component
{
}

public class Rigidbody : Component
{
    public Vector3 velocity;
}

public class AudioClip : Object
{
    public AudioClip(string name) => this.name = name;
}

public class Animator : Behaviour
{
    public float speed = 1.0f;
    // The state last played.
    public string state;

    public void Play(string stateName) => state = stateName;
}

public class AudioSource : Behaviour
{
    // Every clip started by any source, by name, for the host.
    public static readonly List<string> started = new();
    // The clips this source plays, kept until Stop.
    public readonly List<AudioClip> playing = new();

    public void PlayOneShot(AudioClip clip, float volumeScale = 1.0f)
    {
        playing.Add(clip);
        started.Add(clip.name);
    }

    public void Stop() => playing.Clear();
}

public static class Input
{
    public static bool GetMouseButtonDown(int button) => button == 0 && Host.tap;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

// Kept in the file at path, a "key=value" line each.
public static class PlayerPrefs
{
    public static string path;

    static Dictionary<string, int> Load() => File.Exists(path) ? File.ReadLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue) => Load().TryGetValue(key, out int value) ? value : defaultValue;

    public static void SetInt(string key, int value)
    {
        Dictionary<string, int> prefs = Load();
        prefs[key] = value;
        File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
    }
}

public static class Random
{
    static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);

    // The upper bound is excluded.
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public static class Application
{
    public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
}

// Android's Java runtime: each object records the calls made on it; startActivity prints what it is handed.
public class AndroidJavaObject
{
    // The Java classes' static fields that the game reads.
    static readonly Dictionary<string, object> statics = new()
    {
        ["android.content.Intent.ACTION_SEND"] = "android.intent.action.SEND",
        ["android.content.Intent.EXTRA_TEXT"] = "android.intent.extra.TEXT",
        ["com.unity3d.player.UnityPlayer.currentActivity"] = new AndroidJavaObject("android.app.Activity"),
    };
    readonly string className;
    public readonly List<string> calls = new();

    public AndroidJavaObject(string className) => this.className = className;

    // Returns the object itself, as the Intent's setters do.
    public T Call<T>(string methodName, params object[] args)
    {
        Call(methodName, args);
        return (T)(object)this;
    }

    public void Call(string methodName, params object[] args)
    {
        calls.Add(methodName + "(" + string.Join(", ", args) + ")");
        if (methodName == "startActivity")
        {
            Console.WriteLine("startActivity " + args[0]);
        }
    }

    public T GetStatic<T>(string fieldName) => (T)statics[className + "." + fieldName];

    // Returns a new object of the class that records the call.
    public T CallStatic<T>(string methodName, params object[] args)
    {
        var result = new AndroidJavaObject(className);
        result.Call(methodName, args);
        return (T)(object)result;
    }

    public override string ToString() => className + "{" + string.Join("; ", calls) + "}";
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className)
    {
    }
}

// The engine's own part, for the example and the tests.
public static class Host
{
    public static readonly List<GameObject> objects = new();
    // Scene builders by build index.
    public static readonly Dictionary<int, Action> scenes = new();
    // Game time in seconds.
    public static double time;
    // The mouse button is down during the next frame.
    public static bool tap;
    internal static readonly List<(MonoBehaviour target, string method, double due, float repeat)> timers = new();
    internal static readonly List<(Object target, double due)> destroys = new();
    static readonly HashSet<MonoBehaviour> awoken = new(), started = new();
    internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // One frame of dt seconds: Awake of every new behaviour, Start, Update, due timers, Rigidbody moves, due destroys.
    public static void Frame(float dt)
    {
        time += dt;
        List<MonoBehaviour> behaviours = objects.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        behaviours.Where(b => awoken.Add(b)).ToList().ForEach(b => Send(b, "Awake"));
        behaviours.Where(b => b != null && b.enabled && started.Add(b)).ToList().ForEach(b => Send(b, "Start"));
        foreach (MonoBehaviour b in behaviours.Where(b => b != null && b.enabled))
        {
            Send(b, "Update");
        }
        while (timers.Any(t => t.due <= time + 1e-4))
        {
            var timer = timers.MinBy(t => t.due);
            timers.Remove(timer);
            if (timer.target != null)
            {
                if (timer.repeat > 0.0f)
                {
                    timers.Add((timer.target, timer.method, timer.due + timer.repeat, timer.repeat));
                }
                Send(timer.target, timer.method);
            }
        }
        foreach (Rigidbody r in objects.SelectMany(g => g.components).OfType<Rigidbody>().ToList())
        {
            r.transform.position += r.velocity * dt;
        }
        foreach ((Object target, double due) d in destroys.Where(d => d.due <= time + 1e-4).ToList())
        {
            destroys.Remove(d);
            DestroyNow(d.target);
        }
        tap = false;
    }

    // Hands a trigger message (OnTriggerEnter or OnTriggerExit) to the object's behaviours, as Unity's physics does.
    public static void Trigger(GameObject target, string message, Collider other)
    {
        foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
        {
            Send(b, message, other);
        }
    }

    static void Send(MonoBehaviour b, string message, params object[] args) => b.GetType().GetMethod(message, All)?.Invoke(b, args);

    // Destroys the object at once, with its components and children.
    internal static void DestroyNow(Object obj)
    {
        obj.destroyed = true;
        if (obj is GameObject g)
        {
            g.transform.parent = null;
            g.transform.children.ToList().ForEach(child => DestroyNow(child.gameObject));
            g.components.ForEach(c => c.destroyed = true);
            objects.Remove(g);
        }
    }
}
