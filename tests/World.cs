using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One world a test: the engine emptied, the game's statics put back as they were at the start, PlayerPrefs in a
/// file of the test's own, then a scene of the player's table.
/// </summary>
public static class World
{
    static readonly List<KeyValuePair<FieldInfo, object>> statics = new List<KeyValuePair<FieldInfo, object>>();
    public static readonly List<string> Log = new List<string>();

    static World()
    {
        Type[] types = typeof(GameSetting).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToArray();
        // Closed generic bases (the ad agents' events) hold statics of their own.
        foreach (Type t in types.Concat(types.Select(t => t.BaseType).Where(b => b != null && b.IsConstructedGenericType)).Distinct())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
    }

    /// <summary>A new world (and, unless kept, new PlayerPrefs), started at the scene.</summary>
    public static void Start(string scene, bool keepPrefs = false, bool editor = false)
    {
        foreach (KeyValuePair<FieldInfo, object> s in statics)
            s.Key.SetValue(null, s.Value is IList ? Activator.CreateInstance(s.Value.GetType()) : s.Value);
        if (!keepPrefs)
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "dicegame-tests", Guid.NewGuid() + ".prefs"));
        Host.Setup(editor);
        Log.Clear();
        Engine.Log = Log.Add;
        Host.Start(scene);
    }

    public static void Run(params string[] commands)
    {
        foreach (string c in commands) Host.Run(c);
    }

    public static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
}
