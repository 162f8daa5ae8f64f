// Plain stand-in for the engine: objects, components and the transform hierarchy.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        GameObject copy = Copy(original, parent);
        copy.name += "(Clone)";
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        Engine.Wake(copy);
        return copy;
    }

    static GameObject Copy(GameObject original, Transform parent)
    {
        GameObject copy = new GameObject(original.name) { layer = original.layer, tag = original.tag };
        copy.transform.SetParent(parent);
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.localRotation = original.transform.localRotation;
        copy.SetActive(original.activeSelf);
        foreach(Component c in original.components.Skip(1))
        {
            // MemberwiseClone leaves references into the original hierarchy pointing at the
            // original; Unity remaps them to the copies.
            copy.Attach((Component)c.MemberwiseClone());
        }
        foreach(Transform child in original.transform.children)
        {
            Copy(child.gameObject, copy.transform);
        }
        return copy;
    }

    // At the end of the frame in which Time.time reaches now plus t.
    public static void Destroy(GameObject obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));

    public static T[] FindObjectsOfType<T>() where T : Component => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine)
    {
        // Each routine is advanced once a frame, whatever it yields; Unity honours waits such as
        // WaitForSeconds.
        if(routine.MoveNext())
        {
            Engine.routines.Add(routine);
        }
    }
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    public int layer;
    public string tag = "Untagged";
    public Transform transform { get; } = new Transform();
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        Attach(transform);
        all.Add(this);
    }

    internal void Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T();
        Attach(c);
        Engine.Wake(this);
        return c;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        activeSelf = value;
        Engine.Wake(this);
    }

    /// <summary>
    /// A tag that is not defined gives null here, unlike Unity, which throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => all.Find(g => g.tag == tag && g.activeInHierarchy);
}

public class Transform : Component
{
    internal List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Transform parent { get; internal set; }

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

    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;

    // Keeps the world pose.
    public void SetParent(Transform p)
    {
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
        position = worldPosition;
        rotation = worldRotation;
    }

    public Transform Find(string childName) => children.Find(c => c.gameObject.name == childName);
}
