// Plain stand-in for the engine: the host's side, for the example and the tests alone.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public static readonly HashSet<KeyCode> Keys = new();
    public static readonly HashSet<string> Buttons = new();
    public static readonly Dictionary<string, float> Axes = new();
    internal static List<IEnumerator> routines = new();
    internal static List<(GameObject, float)> destroys = new();
    static HashSet<MonoBehaviour> awoken = new();
    static HashSet<MonoBehaviour> started = new();
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime * Time.timeScale;
        Time.time += Time.deltaTime;
        List<IEnumerator> waiting = routines.ToList();
        foreach(MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if(started.Add(b))
            {
                Call(b, "Start");
            }
            Call(b, "Update");
        }
        foreach(IEnumerator routine in waiting)
        {
            if(!routine.MoveNext())
            {
                routines.Remove(routine);
            }
        }
        foreach((GameObject, float) due in destroys.Where(d => Time.time >= d.Item2).ToList())
        {
            destroys.Remove(due);
            Kill(due.Item1);
        }
        Keys.Clear();
        Buttons.Clear();
        Axes.Clear();
    }

    public static void Collide(GameObject a, GameObject b, Vector3 normal, Vector3 impulse)
    {
        if(!Physics.GetIgnoreCollision(a.GetComponent<Collider>(), b.GetComponent<Collider>()))
        {
            // Only a's behaviours get the message here; Unity sends OnCollisionEnter to the
            // scripts on both objects.
            Send(a, "OnCollisionEnter", new Collision(b, normal, impulse));
        }
    }

    public static void Separate(GameObject a, GameObject b)
    {
        Send(a, "OnCollisionExit", new Collision(b, default, default));
    }

    public static void Set(Component target, string field, object value)
    {
        target.GetType().GetField(field, Members).SetValue(target, value);
    }

    public static void Reset()
    {
        GameObject.all.Clear();
        routines.Clear();
        destroys.Clear();
        awoken.Clear();
        started.Clear();
        Physics.ignored.Clear();
        Time.time = 0;
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        Cursor.lockState = CursorLockMode.None;
    }

    internal static void Wake(GameObject g)
    {
        if(g.activeInHierarchy)
        {
            foreach(MonoBehaviour b in g.components.OfType<MonoBehaviour>())
            {
                if(awoken.Add(b))
                {
                    Call(b, "Awake");
                }
            }
            foreach(Transform child in g.transform.children)
            {
                Wake(child.gameObject);
            }
        }
    }

    static void Kill(GameObject g)
    {
        g.destroyed = true;
        // No OnDisable or OnDestroy is called here, unlike Unity, before the object goes.
        g.components.ForEach(c => c.destroyed = true);
        GameObject.all.Remove(g);
        g.transform.parent?.children.Remove(g.transform);
        g.transform.children.ToList().ForEach(c => Kill(c.gameObject));
    }

    static void Send(GameObject g, string message, Collision collision)
    {
        foreach(MonoBehaviour b in g.components.OfType<MonoBehaviour>())
        {
            Call(b, message, collision);
        }
    }

    static void Call(MonoBehaviour b, string method, object argument = null)
    {
        MethodInfo m = b.GetType().GetMethod(method, Members);
        if(m != null)
        {
            object[] arguments = m.GetParameters().Length == 0 ? null : new[] { argument };
            m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }
}
