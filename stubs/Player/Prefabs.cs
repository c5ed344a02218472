// Stand-in for the Unity player: the prefab registry and the discovery of the parts that build scenes and prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Marks a static class whose <c>public static void Register()</c> the player calls at every start
/// (there it registers its scenes with SceneManager.Register, its prefabs with Prefabs.Register, its commands in Player.Commands).
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class PlayerPartAttribute : Attribute { }

public static class Prefabs
{
    // Last path segment → full Resources path, so a prefab can be asked for by its name.
    static readonly Dictionary<string, string> paths = new Dictionary<string, string>();

    /// <summary>Registers a prefab builder under a Resources path ("Common/Modal/X") or a bare name ("X").</summary>
    public static void Register(string path, Func<GameObject> build)
    {
        Resources.RegisterPrefab(path, build);
        paths[path.Substring(path.LastIndexOf('/') + 1)] = path;
    }

    /// <summary>The prefab asset (built once) by its path or its name; null if none is registered.</summary>
    public static GameObject Get(string pathOrName) =>
        Resources.Load<GameObject>(paths.TryGetValue(pathOrName, out var path) ? path : pathOrName);

    internal static void RegisterParts()
    {
        var parts = typeof(Prefabs).Assembly.GetTypes()
            .Where(t => t.IsDefined(typeof(PlayerPartAttribute), false)).OrderBy(t => t.FullName);
        foreach (var t in parts)
            t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes).Invoke(null, null);
    }
}
