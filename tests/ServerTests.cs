/*
 * Runs the game against a local level server process built alongside the tests. A port is chosen
 * once for the class. SetUp points http_proxy at that port and refills a temporary folder from
 * levels/0, and Serve starts the server on that folder and port. Each test that starts a server
 * kills it in a finally block, so a failed assertion never leaves the process running. The
 * editor-cheat test needs no server and checks console output and the screen dump instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// Levels from the server stand-in, the export tool and the editor cheats.
/// </summary>
public class ServerTests : Play
{
    /// <summary>
    /// Computed once when the class is first used, so SetUp, Serve and every test share the same
    /// port number.
    /// </summary>
    static readonly int port = FreePort();
    string folder;

    static int FreePort()
    {
        // Binding to port 0 lets the operating system assign an unused port, which is read back
        // from LocalEndpoint before Stop releases it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int free = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return free;
    }

    [SetUp]
    public void ThroughTheServerStandIn()
    {
        // The game's level requests are expected on this port, which is why the first run in
        // AServerLevelIsPlayedWithItsFirstSeed reports Connection refused before Serve is called.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        // The folder name carries the port, and any leftover copy is deleted first, so each test
        // starts with exactly the files from levels/0; the export test relies on this when it
        // reads 020.json.
        folder = Path.Combine(Path.GetTempPath(), "level-server-" + port);
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
        foreach (string level in Directory.GetFiles(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../levels/0")))
            File.Copy(level, Path.Combine(folder, Path.GetFileName(level)));
    }

    /// <summary>
    /// Starts the server stand-in on the folder and waits until it listens.
    /// </summary>
    Process Serve()
    {
        string server = Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../stubs/LevelServer/bin/Debug/net48/LevelServer.exe");
        // The folder path is quoted in the argument string but the port is not, and standard
        // output is redirected so the startup line can be read.
        Process process = Process.Start(new ProcessStartInfo("mono", "\"" + server + "\" \"" + folder + "\" " + port)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        });
        // ReadLine blocks until the server prints its first line, so no game run starts before the
        // server reports that it is serving; any other first line fails the test here.
        Assert.AreEqual("Serving " + folder + " on port " + port, process.StandardOutput.ReadLine());
        return process;
    }

    [Test]
    public void AServerLevelIsPlayedWithItsFirstSeed()
    {
        // Without a server, the request fails and level 1 keeps its 8 bricks.
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "press ServerLevel", "wait 1");
        StringAssert.Contains("text InfoText: Error: ConnectFailure (Connection refused)", Screen());
        Assert.AreEqual(8, Bricks.Count);

        Process server = Serve();
        try
        {
            Run("--scene 1", ToLevel1.Skip(3).ToArray(), "press ServerLevel", "wait 1");
        }
        finally
        {
            server.Kill();
        }
        // With the server running, the loaded level has 12 bricks, starts from its seed1, has
        // index 1, and the Moves label matches the Simulator.
        Assert.AreEqual(12, Bricks.Count);
        Board board = Game.GetComponent<Board>();
        Assert.AreEqual(board.CurrentLevel.seed1, board.CurrentSeed);
        Assert.AreEqual(1, board.CurrentLevel.LevelIndex);
        Assert.AreEqual(Game.GetComponent<Simulator>().Moves.ToString(), Find<UnityEngine.UI.Text>("Moves").text);
    }

    [Test]
    public void TheExportToolUploadsTheLevelAsANewOne()
    {
        Process server = Serve();
        try
        {
            // In editor mode, key S opens the export dialog, show records the screen into Shows,
            // and Save uploads the level.
            Run("--scene 4 --editor", ToLevel1.Skip(3).ToArray(), "key S", "wait 0.2", "show", "press Save", "wait 1");
            StringAssert.Contains("open: GamePlay, ExportDialog", Shows[0]);
            StringAssert.Contains("raw image ExportImage: 256x256", Shows[0]);
            string json = Find<UnityEngine.UI.InputField>("ExportJson").text;
            Levels.Info level = JsonUtility.FromJson<Levels.Info>(json);
            Assert.AreEqual(0, level.LevelIndex);
            Assert.AreEqual(8, level.Bricks);
            Assert.AreEqual(0xFF, Convert.FromBase64String(level.LevelImage)[0]);
            // The server stores the upload as 020.json, identical to the text shown in the dialog.
            Assert.AreEqual(json, File.ReadAllText(Path.Combine(folder, "020.json")));

            Device.Run("press ExportClose");
            StringAssert.DoesNotContain("ExportDialog", Screen());
            // Fetching level 20 over the network rebuilds the exported board with 8 bricks,
            // started from its seed1.
            Game.GetComponent<Levels>().GetLevelNet(20);
            Device.Run("wait 1");
        }
        finally
        {
            server.Kill();
        }
        Assert.AreEqual(8, Bricks.Count);
        Assert.AreEqual(Game.GetComponent<Board>().CurrentLevel.seed1, Game.GetComponent<Board>().CurrentSeed);
    }

    [Test]
    public void EditorCheatsWorkInTheEditorOnly()
    {
        // Without --editor, keys T and N change nothing, and level 1 keeps its 8 bricks.
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "key T", "key N");
        Assert.AreEqual(8, Bricks.Count);

        Run("--scene 1 --editor", ToLevel1.Skip(3).ToArray(), "key T");
        Assert.AreEqual(28, Bricks.Count);
        // For i from 0 to 15 this yields the triples (0,8,0), (2,8,0) … (30,8,0), which is 48
        // values passed to Build.
        Build(Enumerable.Range(0, 16).SelectMany(i => new[] { 2 * i, 8, 0 }).ToArray());
        Device.Run("key R");
        Assert.IsFalse(Bricks.Any(b => b == null));
        Assert.IsTrue(Output.Contains("Returned after"));
        // Every attempt logged after key R must use a seed of at least 1000000000 and report
        // between 1 and 16 bricks.
        foreach (Match tried in Regex.Matches(Output, @"Returned after \d+ms with seed (\d+) and bricksCount: (\d+)"))
        {
            Assert.GreaterOrEqual(long.Parse(tried.Groups[1].Value), 1000000000);
            Assert.That(int.Parse(tried.Groups[2].Value), Is.InRange(1, 16));
        }
        StringAssert.IsMatch("GOOD SEED: \\d+|END-NO-SEED", Output);

        // Key N moves GameManager.Level to 1, and the screen dump lists one "brick" line per live
        // brick.
        Device.Run("key N");
        Assert.AreEqual(1, GameManager.Level);
        Assert.AreEqual(Bricks.Count, Regex.Matches(Screen(), "^brick ", RegexOptions.Multiline).Count);
        Device.Run("key S");
        // The path is taken from the Screenshot log line and must exist on disk.
        Assert.IsTrue(File.Exists(Regex.Match(Output, "Screenshot: (.*png)").Groups[1].Value));
        // Key P toggles cameraFix, so two presses return it to false.
        Device.Run("key P");
        Assert.IsTrue(CameraController.instance.cameraFix);
        Device.Run("key P");
        Assert.IsFalse(CameraController.instance.cameraFix);
        // Key W must bring up GameOverDialog within 1.2 seconds.
        Device.Run("key W");
        Device.Run("wait 1.2");
        StringAssert.Contains("GameOverDialog", Screen());
    }
}
