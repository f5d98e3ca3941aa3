// A plain stand-in for the Unity engine, written from what these scripts call; it is not Unity's code.
// Engine is the host's side: it plays frames, and sets and shows serialized fields, as the Unity player and inspector would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class SerializeField : Attribute { }

public enum Space { World, Self }

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 one => new Vector2(1, 1);
    public static Vector2 up => new Vector2(0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static float SignedAngle(Vector2 from, Vector2 to) =>
        MathF.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180 / MathF.PI;
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 numerics => new N.Vector3(x, y, z);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => numerics.Length();
    public Vector3 normalized => magnitude > 0 ? this / magnitude : this;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.numerics + b.numerics);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.numerics - b.numerics);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.numerics * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.numerics / d);
    public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal) => new Vector3(N.Vector3.Reflect(inDirection.numerics, inNormal.numerics));
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    internal N.Quaternion numerics;
    Quaternion(N.Quaternion q) { numerics = q; }
    public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
    public static Quaternion Inverse(Quaternion rotation) => new Quaternion(N.Quaternion.Inverse(rotation.numerics));
    public static Quaternion AngleAxis(float angle, Vector3 axis) =>
        new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.normalized.numerics, angle * MathF.PI / 180));
    public static Quaternion Euler(float x, float y, float z) =>
        new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.numerics * b.numerics);
    public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(N.Vector3.Transform(v.numerics, q.numerics));
}

public struct Color { }

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Time
{
    /// <summary>
    /// Fixed at .02 for every frame, unlike Unity, where it is the measured time of the last frame.
    /// </summary>
    public static float deltaTime => .02f;
}

public static class Input
{
    public static Vector3 mousePosition;
    /// <summary>
    /// Returns the value given to Engine.SetAxis, unsmoothed, and 0 for any other name, unlike
    /// Unity, which throws for an axis not set up in its Input Manager.
    /// </summary>
    public static float GetAxis(string axisName) => Engine.axes.GetValueOrDefault(axisName);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.Error.WriteLine(message);
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
}

public static class Application
{
    public static void Quit() => Engine.QuitAsked = true;
}

public class Object
{
    /// <summary>
    /// Tests only for null, unlike Unity, where a destroyed object also counts as false.
    /// </summary>
    public static implicit operator bool(Object exists) => exists != null;
    public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject()
    {
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component
    {
        // Awake is not called here, unlike Unity, which calls it at once for a component added to
        // an active object; this stub runs Awake and Start at the next Engine.Play.
        var component = Activator.CreateInstance<T>();
        component.gameObject = this;
        foreach (var field in Engine.Fields(typeof(T)).Where(f => f.FieldType == typeof(Events.UnityEvent)))
            field.SetValue(component, field.GetValue(component) ?? new Events.UnityEvent());
        components.Add(component);
        return component;
    }

    /// <summary>
    /// A name that no component has is ignored, unlike Unity, which by default logs an error when a
    /// message finds no receiver.
    /// </summary>
    public void SendMessage(string methodName, object value) => components.ToList().ForEach(c => Engine.Call(c, methodName, value));
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
}

public class Transform : Component
{
    public Vector3 position, localScale = Vector3.one;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 right => rotation * Vector3.right;

    public void Rotate(Vector3 axis, float angle, Space relativeTo)
    {
        var turn = Quaternion.AngleAxis(angle, axis);
        rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
    }
}

public class MonoBehaviour : Component
{
    /// <summary>
    /// Later steps run once per Engine.Play frame whatever the routine yields, unlike Unity, which
    /// waits as the yielded instruction asks.
    /// </summary>
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
            Engine.routines.Add(routine);
    }
}

public class WaitForEndOfFrame { }

// A box of its object's localScale, centred on its position and turned by its rotation.
public class Collider : Component
{
    public bool isTrigger;

    internal bool Cast(Vector3 origin, Vector3 direction, out float near, out Vector3 normal)
    {
        var back = Quaternion.Inverse(transform.rotation);
        N.Vector3 o = (back * (origin - transform.position)).numerics, d = (back * direction).numerics, face = default;
        float far = float.PositiveInfinity;
        near = float.NegativeInfinity;
        for (var i = 0; i < 3; i++)
        {
            var half = Math.Abs(transform.localScale.numerics[i]) / 2;
            var sign = Math.Sign(d[i]);
            if (sign == 0)
            {
                far = Math.Abs(o[i]) > half ? -1 : far;
                continue;
            }
            if ((-sign * half - o[i]) / d[i] > near)
            {
                near = (-sign * half - o[i]) / d[i];
                face = default;
                face[i] = -sign;
            }
            far = Math.Min(far, (sign * half - o[i]) / d[i]);
        }
        normal = transform.rotation * new Vector3(face);
        return near > 0 && near <= far;
    }
}

public class Collision
{
    public Collider collider;
}

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point, normal;
    public float distance;
}

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
        Cast(origin, direction, out hitInfo, maxDistance, true);

    internal static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, bool triggers)
    {
        hitInfo = new RaycastHit { distance = maxDistance };
        direction = direction.normalized;
        foreach (var collider in Engine.Live<Collider>().Where(c => triggers || !c.isTrigger))
            if (collider.Cast(origin, direction, out var distance, out var normal) && distance <= hitInfo.distance)
                hitInfo = new RaycastHit { collider = collider, point = origin + direction * distance, normal = normal, distance = distance };
        return hitInfo.collider != null;
    }
}

// Moves by the motion, but stops just short of the first solid collider along it.
public class CharacterController : Collider
{
    /// <summary>
    /// Returns nothing and does not slide along what it meets, unlike Unity's, which slides and
    /// returns collision flags.
    /// </summary>
    public void Move(Vector3 motion)
    {
        var length = motion.magnitude;
        if (Physics.Cast(transform.position, motion, out var hit, length + .01f, false))
            length = Math.Max(0, hit.distance - .01f);
        transform.position += motion.normalized * length;
    }
}

public class LineRenderer : Component
{
    Vector3[] points = new Vector3[2];
    public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
    public void SetPosition(int index, Vector3 position) => points[index] = position;
    public Vector3 GetPosition(int index) => points[index];
    public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
}

public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
}

public class Animator : Component
{
    readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
    public void SetFloat(string name, float value) => parameters[name] = value;
    public void SetBool(string name, bool value) => parameters[name] = value;
    public float GetFloat(string name) => (float)parameters[name];
    public bool GetBool(string name) => (bool)parameters[name];
}

// An orthographic camera that looks along z.
public class Camera : Component
{
    public float orthographicSize = 5;
    public int pixelWidth = 1920, pixelHeight = 1080;
    public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        var unit = 2 * orthographicSize / pixelHeight;
        return transform.position + new Vector3((position.x - pixelWidth / 2f) * unit, (position.y - pixelHeight / 2f) * unit, position.z);
    }
}

public static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<IEnumerator> routines = new List<IEnumerator>();
    internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    static readonly HashSet<Component> started = new HashSet<Component>();
    public static int LoadedScene;
    public static bool QuitAsked;

    public static void SetAxis(string axisName, float value) => axes[axisName] = value;

    public static void Set(Component component, string name, object value) => Field(component, name).SetValue(component, value);
    public static object Get(Component component, string name) => Field(component, name).GetValue(component);
    static FieldInfo Field(Component component, string name) => Fields(component.GetType()).First(f => f.Name == name);

    /// <summary>
    /// No collision or trigger messages are ever raised here, unlike Unity's physics; scripts
    /// receive them only through SendMessage.
    /// </summary>
    public static void Play(int frames)
    {
        for (var frame = 0; frame < frames; frame++)
        {
            var live = Live<MonoBehaviour>().ToList();
            var fresh = live.Where(started.Add).ToList();
            foreach (var message in new[] { "Awake", "Start" })
                fresh.ForEach(b => Call(b, message));
            foreach (var message in new[] { "FixedUpdate", "Update", "LateUpdate" })
                live.ForEach(b => Call(b, message));
            routines.RemoveAll(r => !r.MoveNext());
        }
    }

    /// <summary>
    /// Drops every object at once, unlike Unity, which completes the load in the next frame.
    /// </summary>
    internal static void Load(int index)
    {
        objects.Clear();
        routines.Clear();
        started.Clear();
        LoadedScene = index;
    }

    internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>();

    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    internal static IEnumerable<FieldInfo> Fields(Type type) =>
        type == null ? Enumerable.Empty<FieldInfo>() : type.GetFields(Declared).Concat(Fields(type.BaseType));

    // Finds a message by name whatever its access, in base classes too, as Unity does.
    internal static void Call(Component component, string name, object value = null)
    {
        for (var type = component.GetType(); type != null; type = type.BaseType)
            if (type.GetMethod(name, Declared) is MethodInfo method)
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
                return;
            }
    }
}
