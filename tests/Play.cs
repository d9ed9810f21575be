using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Starts the game as a player would, with device commands, in a fresh PlayerPrefs file.
/// </summary>
public abstract class Play
{
    protected static readonly string[] ToWorld1 = { "wait 3.5", "press Play", "wait 1", "press World1", "wait 3" };
    protected static readonly string[] ToLevel1 = ToWorld1.Concat(new[] { "press Level1", "wait 2", "press Tutorial1Close", "wait 0.5" }).ToArray();

    protected string Output;

    [SetUp]
    public void FreshStart()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-prefs.json"));
        PlayerPrefs.Reload();
        PlayerPrefs.DeleteAll();
        Advertisement.Result = ShowResult.Finished;
    }

    /// <summary>
    /// Runs the start with these arguments and commands; the scene stays loaded for a look.
    /// </summary>
    protected string Run(string args, params object[] commands)
    {
        var lines = commands.SelectMany(c => c as string[] ?? new[] { (string)c });
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Program.Run(args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), new StringReader(string.Join("\n", lines)));
        }
        finally
        {
            Console.SetOut(console);
        }
        Output = output.ToString();
        return Output;
    }

    /// <summary>
    /// What each `show` of the last run printed, in order.
    /// </summary>
    protected string[] Shows
    {
        get { return Output.Split(new[] { "\nscene " }, StringSplitOptions.None).Skip(1).ToArray(); }
    }

    /// <summary>
    /// The screen as `show` prints it now.
    /// </summary>
    protected static string Screen()
    {
        return Device.Show();
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static GameManager Game { get { return GameManager.instance; } }

    protected static List<Brick> Bricks { get { return Game.GetComponent<Board>().lBrick; } }

    /// <summary>
    /// The screen point of a brick, as `show` gives it.
    /// </summary>
    protected static string At(Brick b)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(b.transform.TransformPoint(b.GetComponent<BoxCollider>().center));
        return string.Format("{0:0} {1:0}", p.x, p.y);
    }

    /// <summary>
    /// Two free bricks on top of one type, or null when there are none.
    /// </summary>
    protected static Brick[] FreePair()
    {
        Board board = Game.GetComponent<Board>();
        return Bricks.Where(b => board.isFree(b) && board.isOnTop(b)).GroupBy(b => b.Type)
            .Where(g => g.Count() >= 2).Select(g => g.Take(2).ToArray()).FirstOrDefault();
    }

    /// <summary>
    /// Clicks a free pair of the board now.
    /// </summary>
    protected static void ClickPair()
    {
        Brick[] pair = FreePair();
        Device.Run("click " + At(pair[0]));
        Device.Run("click " + At(pair[1]));
    }
}
