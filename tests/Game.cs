using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the example does, with saved data in a fresh temporary folder.</summary>
public static class Game
{
    public static void Start(string scene, int seed = 1)
    {
        Engine.echo = false;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "minigames-tests-" + Guid.NewGuid().ToString("N"));
        Host.Start(scene, seed);
    }

    public static GameObject Find(string name)
    {
        GameObject go = Host.Find(name);
        Assert.True(go != null, "no object " + name);
        return go;
    }

    public static T Get<T>(string name) { return Find(name).GetComponent<T>(); }

    /// <summary>A private field of a script, read as the inspector's debug view would.</summary>
    public static T Field<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public static void Wait(float seconds) { Engine.Run(seconds); }
}
