using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: registers the scenes, loads the first one and plays the
/// device commands read from standard input until it ends or the game quits.
///   mono example/bin/Debug/net48/Example.exe [--scene N] [--editor]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        return Run(args, Console.In);
    }

    public static int Run(string[] args, TextReader input)
    {
        int at = Array.IndexOf(args, "--scene");
        Host.Reset();
        Host.EditorMode = args.Contains("--editor");
        Scenes.Register();
        Host.LoadScene(at >= 0 ? int.Parse(args[at + 1]) : 0);
        string line;
        while (!Host.QuitRequested && (line = input.ReadLine()) != null)
            Device.Run(line);
        return 0;
    }
}
