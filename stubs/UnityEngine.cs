// Stand-in for the Unity engine: the called members only, running scripts as Unity does (messages,
// coroutines, 2D contacts, Instantiate). Nothing is drawn, played or vibrated; state is kept to show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }
/// <summary>
/// Has no effect here, whereas Unity's AddComponent also adds the required component.
/// </summary>
public class RequireComponent(Type type) : Attribute { }
public class ContextMenu(string name) : Attribute { }
public class RangeAttribute(float min, float max) : Attribute { }
public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
}

public struct Vector3(float x, float y, float z = 0)
{
    public float x = x, y = y, z = z;
    public static Vector3 zero => new Vector3(0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static float Angle(Vector3 a, Vector3 b) =>
        MathF.Acos(Math.Clamp((a.x * b.x + a.y * b.y + a.z * b.z) / (a.magnitude * b.magnitude), -1, 1)) * 180 / MathF.PI;
}

public struct Color(float r, float g, float b, float a)
{
    public float r = r, g = g, b = b, a = a;
}

public static class Mathf
{
    public static int RoundToInt(float f) => (int)Math.Round(f);
}

// Seeded, so that runs repeat.
public static class Random
{
    private static readonly System.Random random = new System.Random(1);
    public static int Range(int min, int max) => random.Next(min, max);
    /// <summary>
    /// max is never returned here, while Unity's float Range can return it.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time
{
    public static float deltaTime, time;
}

public static class Handheld
{
    public static int vibrations;
    public static void Vibrate() => vibrations++;
}

// Mouse button 0 and its screen position, set by the host.
public static class Input
{
    public static Vector3 mousePosition;
    public static bool mouseHeld;
    internal static bool wasHeld;
    /// <summary>
    /// The button number is ignored, so every button reads as button 0; Unity tells buttons apart.
    /// </summary>
    public static bool GetMouseButton(int button) => mouseHeld;
    public static bool GetMouseButtonDown(int button) => mouseHeld && !wasHeld;
    public static bool GetMouseButtonUp(int button) => !mouseHeld && wasHeld;
}

public sealed class WaitForSeconds(float seconds)
{
    internal readonly float seconds = seconds;
}

public sealed class Coroutine { }

public class Object
{
    public string name;
    internal bool destroyed;

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o != null;

    public static T FindObjectOfType<T>() where T : Object => Engine.Live().OfType<T>().FirstOrDefault();

    // Destroys a GameObject with its children, at once.
    public static void Destroy(Object obj)
    {
        // Only GameObjects are accepted: a component throws InvalidCastException here, whereas
        // Unity destroys just that component and waits until the end of the frame.
        var root = (GameObject)obj;
        root.transform.SetParent(null);
        foreach (GameObject g in root.Hierarchy())
        {
            foreach (Component c in g.components)
            {
                if (c is MonoBehaviour b)
                {
                    Engine.Disable(b);
                    if (b.awoken) Engine.Send(b, "OnDestroy");
                }
                c.destroyed = true;
            }
            g.destroyed = true;
            Engine.objects.Remove(g);
        }
    }

    // Clones the object's GameObject with its children; serialized fields that point inside it point at the clone.
    public static T Instantiate<T>(T original) where T : Object
    {
        var map = new Dictionary<Object, Object>();
        GameObject clone = Clone(original as GameObject ?? ((Component)(Object)original).gameObject, null, map);
        foreach (var (from, to) in map.Where(p => p.Key is Component && !(p.Key is Transform)))
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Engine.All))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(to, Map(f.GetValue(from), map));
                    }
                }
            }
        }
        Engine.Awaken(clone);
        return (T)map[original];
    }

    private static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
    {
        // The clone keeps the source's name, whereas Unity's Instantiate appends "(Clone)" to the
        // root's name.
        var go = new GameObject(source.name) { activeSelf = source.activeSelf };
        map[source] = go;
        map[source.transform] = go.transform;
        go.transform.SetParent(parent);
        go.transform.localPosition = source.transform.localPosition;
        go.transform.localAngle = source.transform.localAngle;
        foreach (Component c in source.components.Where(c => !(c is Transform)))
        {
            map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
        }
        foreach (Transform child in source.transform.children)
        {
            Clone(child.gameObject, go.transform, map);
        }
        return go;
    }

    private static object Map(object value, Dictionary<Object, Object> map)
    {
        if (value is Object o) return map.GetValueOrDefault(o, o);
        // Values that are neither Unity objects nor lists, such as instances of serializable
        // classes, are shared with the original, whereas Unity gives the clone its own copy.
        if (!(value is IList list)) return value;
        var copy = (IList)Activator.CreateInstance(value.GetType());
        foreach (object item in list) copy.Add(Map(item, map));
        return copy;
    }
}

public class ScriptableObject : Object
{
    /// <summary>
    /// No Awake or OnEnable is sent here; Unity's CreateInstance sends both.
    /// </summary>
    public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
}

public class Texture : Object { }

public class AudioClip : Object { }

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool isAsset;
    public bool activeSelf { get; internal set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = (Transform)Attach(new Transform());
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    internal bool InPlay => !destroyed && !transform.root.gameObject.isAsset;

    internal Component Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    internal IEnumerable<GameObject> Hierarchy() => transform.children.SelectMany(c => c.gameObject.Hierarchy()).Prepend(this).ToList();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = (T)Attach(new T());
        if (c is MonoBehaviour b && InPlay && activeInHierarchy && !Engine.loading) Engine.Enable(b);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        if (!value) foreach (MonoBehaviour b in Hierarchy().SelectMany(g => g.components).OfType<MonoBehaviour>()) Engine.Disable(b);
        activeSelf = value;
        if (value) Engine.Awaken(this);
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.InPlay && g.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() =>
        gameObject.Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    public T GetComponentInParent<T>() => transform.parent == null || GetComponent<T>() != null ? GetComponent<T>() : transform.parent.GetComponentInParent<T>();
}

// Position and a turn about z; children move and turn with their parent.
public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public float localAngle;
    public Transform parent { get; private set; }
    public Transform root => parent == null ? this : parent.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
    }

    private float angle => (parent == null ? 0 : parent.angle) + localAngle;

    private static Vector3 Turn(Vector3 v, float degrees)
    {
        float r = degrees * MathF.PI / 180, cos = MathF.Cos(r), sin = MathF.Sin(r);
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + Turn(localPosition, parent.angle);
        set => localPosition = parent == null ? value : Turn(value - parent.position, -parent.angle);
    }

    public Vector3 up
    {
        get => Turn(new Vector3(0, 1), angle);
        set => localAngle += MathF.Atan2(-value.x, value.y) * 180 / MathF.PI - angle;
    }

    /// <summary>
    /// Only the axis's z part counts, scaling the turn, whereas Unity turns about any axis.
    /// </summary>
    public void Rotate(Vector3 axis, float degrees) => localAngle += axis.z * degrees;
}

public class MonoBehaviour : Component
{
    internal bool awoken, enabledNow, started;
    internal readonly List<Routine> routines = new List<Routine>();

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var r = new Routine { body = routine };
        routines.Add(r);
        Engine.Step(this, r);
        return new Coroutine();
    }

    public void StopAllCoroutines() => routines.Clear();
}

internal class Routine
{
    public IEnumerator body;
    public float wait;
}

// Orthographic, looking down z at its position.
public class Camera : MonoBehaviour
{
    public float orthographicSize = 5;
    /// <summary>
    /// Fixed at 600 by 1000 pixels, whereas Unity reports the size of the screen or render target.
    /// </summary>
    public int pixelWidth = 600, pixelHeight = 1000;
    /// <summary>
    /// Returns the first camera in play, whereas Unity returns the first enabled camera tagged
    /// MainCamera.
    /// </summary>
    public static Camera main => FindObjectOfType<Camera>();
    private float Scale => pixelHeight / (2 * orthographicSize);
    private Vector3 Center => new Vector3(pixelWidth / 2f, pixelHeight / 2f);

    public Vector3 WorldToScreenPoint(Vector3 p) => (p - transform.position) * Scale + Center;

    public Vector3 ScreenToWorldPoint(Vector3 p) => (p - Center) / Scale + transform.position;
}

public class AudioSource : Component
{
    public AudioClip clip;
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class Collider2D : Component
{
    public bool isTrigger;
}

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
}

public class Collision2D { }

// The host's side: loading a scene, prefabs and running frames.
public static class Engine
{
    internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static bool loading;
    private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

    internal static IEnumerable<Component> Live() =>
        objects.Where(g => g.InPlay && g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed).ToList();

    // Builds a scene as Unity's loader does: every object first, then Awake and OnEnable.
    public static void Load(Action build)
    {
        loading = true;
        build();
        loading = false;
        foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Awaken(g);
    }

    // Takes a root object out of play, as a prefab asset.
    public static GameObject Prefab(GameObject go)
    {
        go.isAsset = true;
        return go;
    }

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        Physics();
        var pending = Live().OfType<MonoBehaviour>().SelectMany(b => b.routines.Select(r => (b, r))).ToList();
        foreach (MonoBehaviour b in Live().OfType<MonoBehaviour>().Where(b => !b.started))
        {
            b.started = true;
            if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
        }
        foreach (MonoBehaviour b in Live().OfType<MonoBehaviour>()) if (b.started && b.enabledNow) Send(b, "Update");
        foreach (var (b, r) in pending)
        {
            if (b.routines.Contains(r) && (r.wait -= deltaTime) <= 1e-4f) Step(b, r);
        }
        Input.wasHeld = Input.mouseHeld;
    }

    // A pair of circles that starts to overlap: trigger messages when either is a trigger, else collision ones.
    private static void Physics()
    {
        List<Collider2D> colliders = Live().OfType<Collider2D>().ToList();
        var now = new HashSet<(Collider2D, Collider2D)>();
        foreach (Collider2D a in colliders)
        {
            foreach (Collider2D b in colliders.SkipWhile(c => c != a).Skip(1))
            {
                float reach = ((CircleCollider2D)a).radius + ((CircleCollider2D)b).radius;
                // Contacts need no Rigidbody2D here, whereas Unity sends these messages only when
                // at least one collider of the pair has one.
                if (a.gameObject == b.gameObject || Vector3.Distance((Vector2)a.transform.position, (Vector2)b.transform.position) > reach) continue;
                now.Add((a, b));
                if (contacts.Contains((a, b))) continue;
                bool trigger = a.isTrigger || b.isTrigger;
                SendAll(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D());
                SendAll(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D());
            }
        }
        contacts = now;
    }

    private static void SendAll(GameObject go, string message, object arg)
    {
        foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) if (b.enabledNow) Send(b, message, arg);
    }

    internal static object Send(MonoBehaviour b, string message, params object[] args)
    {
        for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(message, All);
            if (m != null) return m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
        }
        return null;
    }

    internal static void Awaken(GameObject root)
    {
        if (!root.InPlay || !root.activeInHierarchy) return;
        foreach (MonoBehaviour b in root.Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList()) Enable(b);
    }

    internal static void Enable(MonoBehaviour b)
    {
        if (!b.awoken)
        {
            b.awoken = true;
            Send(b, "Awake");
        }
        if (!b.destroyed && !b.enabledNow && b.gameObject.activeInHierarchy)
        {
            b.enabledNow = true;
            Send(b, "OnEnable");
        }
    }

    internal static void Disable(MonoBehaviour b)
    {
        b.routines.Clear();
        if (!b.enabledNow) return;
        b.enabledNow = false;
        Send(b, "OnDisable");
    }

    internal static void Step(MonoBehaviour b, Routine r)
    {
        if (!r.body.MoveNext()) b.routines.Remove(r);
        else r.wait = (r.body.Current as WaitForSeconds)?.seconds ?? 0;
    }
}
