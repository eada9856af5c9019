/*
 * Gives each test a freshly loaded scene and helpers to inspect it. Clear resets the engine,
 * BootMgr's private static flag and the log, and Load then builds the scene through Runner; the
 * other helpers read private fields by reflection, find players and blocks, and search the log.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Com.BriroRex.Pyramids;
using nGame;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Scenes as example/ builds them, each on the static state that a new run of the game starts with.</summary>
static class Fresh
{
    public static Runner Load(string scene)
    {
        Clear();
        return Runner.Load(scene);
    }

    public static void Clear()
    {
        // keptToo: true also removes objects kept across loads, which Runner.Load's own Unload
        // call leaves in place.
        Engine.Unload(keptToo: true);
        SetStatic(typeof(BootMgr), "m_isInstantiated", false);
        Engine.Logs.Clear();
    }

    private static void SetStatic(Type type, string field, object value) =>
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);

    /// <summary>
    /// Reads a private instance field by name, cast to T.
    /// </summary>
    public static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    public static Player2D Player(int n) => Engine.Find("Player" + n).GetComponent<Player2D>();

    /// <summary>
    /// Matches names by prefix and sorts bottom row first, then left to right within a row.
    /// </summary>
    public static GameObject[] Blocks(string name) =>
        Engine.Roots.Where(go => go.name.StartsWith(name)).OrderBy(go => go.transform.position.y).ThenBy(go => go.transform.position.x).ToArray();

    /// <summary>The lines of an example input file before that frame, then the end there.</summary>
    public static string[] Lines(string file, int end) =>
        File.ReadAllLines(file).Where(line => line.Split('#')[0].Trim() is string input && input != "" && !input.EndsWith("end") && int.Parse(input.Split(' ')[0]) < end)
            .Append(end + " end").ToArray();

    public static bool Logged(string text) => Engine.Logs.Any(line => line.Contains(text));

    /// <summary>
    /// The name of the method that DoFixedAction currently points to.
    /// </summary>
    public static string Mode(Player2D player) => player.DoFixedAction.Method.Name;
}
