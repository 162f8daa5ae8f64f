// Plain stand-in for the engine: colliders, rigidbodies, contacts and layers. Nothing moves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Physics
{
    internal static HashSet<(Collider, Collider)> ignored = new();

    public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
    {
        ignored.Remove((a, b));
        ignored.Remove((b, a));
        if(ignore)
        {
            ignored.Add((a, b));
        }
    }

    public static bool GetIgnoreCollision(Collider a, Collider b) => ignored.Contains((a, b)) || ignored.Contains((b, a));
}

public class Collider : Component
{
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    /// <summary>
    /// Velocity changes at once, as if the mass were 1; Unity applies the force at the next physics
    /// step and divides it by the mass.
    /// </summary>
    public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;
}

public class Collision
{
    public GameObject gameObject;
    public Collider collider;
    public ContactPoint[] contacts;
    public Vector3 impulse;

    internal Collision(GameObject other, Vector3 normal, Vector3 impulse)
    {
        gameObject = other;
        collider = other.GetComponent<Collider>();
        contacts = new[] { new ContactPoint { normal = normal } };
        this.impulse = impulse;
    }
}

public struct ContactPoint
{
    public Vector3 normal;
}

public static class LayerMask
{
    static readonly List<string> layers = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"))
        .SkipWhile(line => line.Trim() != "layers:").Skip(1).Select(line => line.Trim().TrimStart('-').Trim()).ToList();

    public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
}
