// The start: does the engine's part for one run. It loads a scene, feeds input from a file and runs frames.
//   dotnet run --project example -- game FILE      (or builder FILE)
// FILE has a line per input, "FRAME NAME [VALUE]", # starting a comment. With a VALUE the axis NAME keeps that
// value from that frame on; without one the button or key NAME is pressed on that frame only. "FRAME end" ends
// the run; without it the run ends 250 frames after the last line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Com.BriroRex.Pyramids;
using UnityEngine;

public class Runner
{
    public const int Seed = 7;

    /// <summary>Frames run since the scene was loaded.</summary>
    public int Frame { get; private set; }

    public static int Main(string[] args)
    {
        if (args.Length != 2 || (args[0] != "game" && args[0] != "builder"))
        {
            Console.WriteLine("usage: dotnet run --project example -- game|builder FILE");
            return 2;
        }
        Runner runner = Load(args[0]);
        runner.PrintScene();
        runner.Play(File.ReadAllLines(args[1]));
        runner.PrintScene();
        return 0;
    }

    /// <summary>Unloads the scene that runs, then loads this one, as the engine does.</summary>
    public static Runner Load(string scene)
    {
        Engine.Unload();
        UnityEngine.Random.InitState(Seed);
        if (scene == "game") Scenes.Game();
        else Scenes.Builder();
        return new Runner();
    }

    /// <summary>Runs the frames of these input lines, counted from the scene's load.</summary>
    public void Play(params string[] lines)
    {
        List<(int frame, string name, string value)> inputs = new List<(int, string, string)>();
        int end = -1;
        foreach (string line in lines)
        {
            string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            int frame = int.Parse(words[0]);
            if (words[1] == "end") end = frame;
            else inputs.Add((frame, words[1], words.Length > 2 ? words[2] : null));
        }
        if (end < 0) end = inputs.Select(input => input.frame).DefaultIfEmpty(Frame).Max() + 250;

        for (; Frame < end; Frame++)
        {
            foreach ((int frame, string name, string value) in inputs.Where(input => input.frame == Frame))
            {
                if (value != null) Engine.SetAxis(name, float.Parse(value, CultureInfo.InvariantCulture));
                else if (Enum.TryParse(name, out KeyCode key)) Engine.Press(key);
                else Engine.Press(name);
            }
            Engine.Step();
        }
    }

    public void PrintScene()
    {
        Console.WriteLine($"-- frame {Frame} --");
        foreach (GameObject root in Engine.Roots) Console.WriteLine($"{root.name} {root.transform.position}");
        foreach (Player2D player in Player2D.playerList)
        {
            Console.WriteLine($"{player.name}: score {player.Score}, master {player.IsMaster}");
        }
        Console.WriteLine($"camera {Camera.main.transform.position}, size {Camera.main.orthographicSize:F2}");
        if (GameMgr.Instance) Console.WriteLine($"GameMgr scene {GameMgr.Instance.SceneManager.Scene}");
    }
}
