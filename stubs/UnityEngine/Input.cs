// Plain stand-in for the engine: input, time, settings, curves, randomness, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Input
{
    public static bool GetKeyDown(KeyCode key) => Engine.Keys.Contains(key);
    public static bool GetButtonDown(string buttonName) => Engine.Buttons.Contains(buttonName);
    public static float GetAxis(string axisName) => Engine.Axes.GetValueOrDefault(axisName);
}

public enum KeyCode { R, V }

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float timeScale = 1;
    public static float fixedDeltaTime = 0.02f;
}

public static class Application
{
    /// <summary>
    /// Starts at 0 here; Unity's default is -1.
    /// </summary>
    public static int targetFrameRate;
}

public static class Cursor
{
    public static CursorLockMode lockState;
}

public enum CursorLockMode { None, Locked }

public struct Keyframe
{
    public float time, value;

    public Keyframe(float time, float value) => (this.time, this.value) = (time, value);
}

public class AnimationCurve
{
    Keyframe[] keys;

    public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

    // Cubic Hermite between the keys around t, whose tangents are flat; clamped at the ends.
    public float Evaluate(float t)
    {
        if(t <= keys[0].time)
        {
            return keys[0].value;
        }
        for(int i = 1; i < keys.Length; i++)
        {
            if(t <= keys[i].time)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                float s = (t - a.time) / (b.time - a.time);
                return a.value + (b.value - a.value) * s * s * (3 - 2 * s);
            }
        }
        return keys[keys.Length - 1].value;
    }
}

public static class Random
{
    public static Vector3 insideUnitSphere
    {
        get
        {
            Vector3 p = new(Next(), Next(), Next());
            return p.magnitude <= 1 ? p : insideUnitSphere;
        }
    }

    static float Next() => System.Random.Shared.NextSingle() * 2 - 1;
}

public class SerializeField : Attribute
{
}

public class Header : Attribute
{
    public Header(string header) { }
}

public class ParticleSystem : Component
{
}
