using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

    protected StringWriter log = new StringWriter();
    TextWriter console;

    /// <summary>
    /// What the game printed since the last start.
    /// </summary>
    protected string Output { get { return log.ToString(); } }

    [TearDown]
    public void PutBackTheConsole()
    {
        if (console != null)
            Console.SetOut(console);
    }

    [SetUp]
    public void FreshStart()
    {
        console = console ?? Console.Out;
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-prefs.json"));
        PlayerPrefs.Reload();
        PlayerPrefs.DeleteAll();
        Advertisement.Result = ShowResult.Finished;
    }

    /// <summary>
    /// Prepares the saved progress before the game starts.
    /// </summary>
    protected static void Prepare(Action<List<WorldStat>> change)
    {
        Host.Reset();
        LevelsStats stats = new GameObject("Stats", typeof(LevelsStats)).GetComponent<LevelsStats>();
        stats.Load();
        change(stats.Worlds);
        stats.Save();
    }

    /// <summary>
    /// Every level of a world won with one star, but the last, which is open.
    /// </summary>
    protected static void WonButLast(WorldStat world)
    {
        world.OpenWorld();
        foreach (Stat level in world.Level)
            level.Update(100, 60, level.Index < 19 ? 1 : 0);
    }

    /// <summary>
    /// Builds the editor's temp level (key T) from bricks given as x, y, layer.
    /// </summary>
    protected static void Build(params int[] bricks)
    {
        char[] data = new string('0', 2 * 576).ToCharArray();
        for (int i = 0; i < bricks.Length; i += 3)
        {
            int at = bricks[i + 2] * 576 + bricks[i + 1] * 32 + bricks[i];
            data[at] = '1';
            data[at + 1] = '2';
            data[at + 32] = '3';
            data[at + 33] = '4';
        }
        Build(new string(data));
    }

    protected static void Build(string levelData)
    {
        LevelInfo level = ScriptableObject.CreateInstance<LevelInfo>();
        level.LevelData = levelData;
        Game.GetComponent<Levels>().TempLevelAsset = level;
        Device.Run("key T");
    }

    /// <summary>
    /// Plans toward goal, starting the level anew while this layout cannot get there.
    /// </summary>
    protected static List<Brick[]> PlanOrRestart(Func<List<Brick>, bool> goal)
    {
        List<Brick[]> plan;
        for (int tries = 0; (plan = Plan(goal)) == null && tries < 20; tries++)
            Device.Run("press Restart");
        return plan;
    }

    /// <summary>
    /// Plays the open level's board to the end, in an order that clears it.
    /// </summary>
    protected static void Win()
    {
        Take(Plan(left => left.Count == 0));
        Device.Run("wait 5");
    }

    /// <summary>
    /// Runs the start with these arguments and commands; the scene stays loaded for a look and
    /// more commands.
    /// </summary>
    protected string Run(string args, params object[] commands)
    {
        var lines = commands.SelectMany(c => c as string[] ?? new[] { (string)c });
        log = new StringWriter();
        Console.SetOut(log);
        Program.Run(args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), new StringReader(string.Join("\n", lines)));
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
    /// The screen point that `show` gives for a brick.
    /// </summary>
    protected static string At(Brick b)
    {
        string shown = Screen().Split('\n').First(l => l.StartsWith("brick " + b.ID + " "));
        return string.Join(" ", shown.Split(' ').Skip(5).Take(2));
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

    /// <summary>
    /// Searches the bricks left, by the game's rules, for pairs to take one after another until
    /// goal holds; null when no order gets there.
    /// </summary>
    protected static List<Brick[]> Plan(Func<List<Brick>, bool> goal)
    {
        return Search(Bricks.ToList(), goal, new HashSet<string>());
    }

    static List<Brick[]> Search(List<Brick> left, Func<List<Brick>, bool> goal, HashSet<string> seen)
    {
        if (goal(left))
            return new List<Brick[]>();
        if (!seen.Add(string.Join(",", left.Select(b => b.ID).OrderBy(id => id))))
            return null;
        foreach (Brick[] pair in Pairs(left))
        {
            List<Brick[]> plan = Search(left.Except(pair).ToList(), goal, seen);
            if (plan != null)
            {
                plan.Insert(0, pair);
                return plan;
            }
        }
        return null;
    }

    protected static IEnumerable<Brick[]> Pairs(List<Brick> left)
    {
        List<Brick> free = left.Where(b => Free(b, left)).ToList();
        for (int i = 0; i < free.Count; i++)
            for (int j = i + 1; j < free.Count; j++)
                if (free[i].Type == free[j].Type)
                    yield return new[] { free[i], free[j] };
    }

    static bool Free(Brick b, List<Brick> left)
    {
        if (left.Any(o => o.Z > b.Z && Math.Abs(o.X - b.X) <= 1 && Math.Abs(o.Y - b.Y) <= 1))
            return false;
        Func<int, bool> blocked = dx => left.Any(o => o.Z == b.Z && o.X == b.X + dx && Math.Abs(o.Y - b.Y) <= 1);
        return !blocked(2) || !blocked(-2);
    }

    /// <summary>
    /// Clicks the pairs of a plan as a player would, letting each move's estimate finish and the
    /// taken bricks go first.
    /// </summary>
    protected static void Take(IEnumerable<Brick[]> plan)
    {
        foreach (Brick[] pair in plan)
        {
            Device.Run("click " + At(pair[0]));
            Device.Run("click " + At(pair[1]));
            var estimate = (System.Threading.Thread)typeof(GameManager).GetField("thFF", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game);
            if (estimate != null)
                estimate.Join(10000);
            Device.Run("wait 0.6");
        }
    }
}
