/*
 * Drives the menu scene through scripted command runs, then checks screen snapshots, the output
 * log and the saved singletons. Each test starts the game with Run and continues the same session
 * with Device.Run. It reads back Shows, which holds one entry per "show" command in order,
 * Screen() for the current state, and Output for logged service calls. Prepare seeds saved world
 * progress before a run, so a scene can load with worlds already won. The last test starts the
 * program again as a child process to show that progress outlives the process.
 */
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// The menu scene: start, choosing a world, coming back, the extras and the editor keys.
/// </summary>
public class MenuTests : Play
{
    [Test]
    public void StartShowsTheLogoThenTheMainMenuWithTheWorlds()
    {
        // The snapshots are taken at three points: during the logo at one second, after the logo
        // has handed over to the main menu, and after Play opens the world list. Each assertion
        // below reads the screen of its own step.
        Run("", "wait 1", "show", "wait 2.5", "show", "press Play", "wait 1", "show");
        string[] screens = Shows;
        StringAssert.Contains("open: LogoMenu", screens[0]);
        StringAssert.Contains("open: MainMenu", screens[1]);
        // A fresh profile has only the first of 20 levels in world 1 opened and no stars out of
        // 60, and the later worlds read LOCKED.
        StringAssert.Contains("text World1Stars: 0/60", screens[2]);
        StringAssert.Contains("text World1Opened: 1/20", screens[2]);
        StringAssert.Contains("text World1Points: 0", screens[2]);
        StringAssert.Contains("text World2Opened: LOCKED", screens[2]);
        StringAssert.Contains("text World3Opened: LOCKED", screens[2]);
        StringAssert.Contains("text Version: ", screens[1]);
        StringAssert.Contains("PlayGames: signed in", Output);
    }

    [Test]
    public void ChoosingAWorldLoadsItsLevelSelectAndClosedWorldsDoNotClick()
    {
        // World2 is pressed first while it is still locked, so its refused click is logged. World1
        // then starts a load; 1.1 seconds in, the progress slider has moved while the scene index
        // is still the menu's 0.
        Run("", "wait 3.5", "press Play", "wait 1", "press World2", "press World1", "wait 1.1");
        StringAssert.Contains("World2 does not take the click", Output);
        Assert.Greater(Find<Slider>("LoadProgress").value, 0);
        Assert.AreEqual(0, Host.SceneIndex);

        // One more second lets the load finish. SelectedWorld is zero-based, so World1 is stored
        // as 0.
        Device.Run("wait 1");
        Assert.AreEqual("World1", Host.SceneName);
        Assert.AreEqual(0, Settings.instance.SelectedWorld);
        StringAssert.Contains("open: LevelSelect", Screen());
    }

    [Test]
    public void BackFromAWonWorldOpensTheNextOnceAndAllWonIsAGreatGame()
    {
        // WonButLast leaves only level 20 of world 1 to win, so a single Win completes the world
        // and raises WorldUnlocked to 1, meaning world 2.
        Prepare(worlds => WonButLast(worlds[0]));
        Run("--scene 1", "wait 1", "press Level20", "wait 2");
        Win();
        Assert.AreEqual(1, Settings.instance.WorldUnlocked);
        Device.Run("press GameOverExit");
        Device.Run("wait 0.5");
        Assert.AreEqual(0, Host.SceneIndex);
        string screen = Screen();
        // Back in scene 0 after the unlock, the world menu opens with the info dialog announcing
        // world 2, and world 2 already shows its first level opened.
        StringAssert.Contains("open: WorldMenu, InfoDialog", screen);
        StringAssert.Contains("text InfoText: Congratulations! / World 2 (Lotus Pond) is now open!", screen);
        StringAssert.Contains("text World2Opened: 1/20", screen);
        // Closing the dialog plays the unlock trigger and particles on the World2 button, and
        // after that the button takes clicks.
        Device.Run("press InfoButton");
        StringAssert.Contains("triggers World2: Unlock", Screen());
        Assert.IsTrue(Find<ParticleSystem>("World2Particles").isPlaying);
        Assert.IsTrue(Find<UnityStandardAssets.Utility.ParticleSystemDestroyer>("World2Particles").enabled);
        Assert.IsTrue(Find<Button>("World2").TakesClicks);

        Device.Run("press World2");
        Device.Run("wait 3");
        Assert.AreEqual(2, Host.SceneIndex);
        // Escape after world 2 has been entered does not bring the unlock dialog back, so the
        // message appears only once.
        Device.Run("key Escape");
        Device.Run("wait 0.5");
        StringAssert.DoesNotContain("InfoDialog", Screen());

        // Worlds 1 and 2 are fully won and world 3 is one level short. Winning world 3's last
        // level therefore finishes the game, and leaving shows the Great Game message instead of
        // an unlock.
        Prepare(worlds =>
        {
            WonButLast(worlds[0]);
            WonButLast(worlds[1]);
            WonButLast(worlds[2]);
            worlds[0].Level[19].Update(100, 60, 1);
            worlds[1].Level[19].Update(100, 60, 1);
        });
        Run("--scene 3", "wait 1", "press Level20", "wait 2");
        Win();
        Device.Run("press GameOverExit");
        Device.Run("wait 0.5");
        StringAssert.Contains("text InfoText: Great Game!  / We Hope You Enjoyed!", Screen());
    }

    [Test]
    public void MenuExtrasAnswerAndTheLotteryPaysIntoTheBank()
    {
        // One run presses the leaderboard, website and lottery buttons, snapshots the lottery
        // result, closes it and snapshots the main menu.
        Run("", "wait 3.5", "press Leaderboard", "press Website", "press Lottery", "wait 0.5", "show", "press LotteryClose", "wait 0.5", "show");
        StringAssert.Contains("PlayGames: leaderboard leaderboard_world1 shown", Output);
        StringAssert.Contains("OpenURL: http://www.studio.example", Output);
        // The lottery amount is random, so it is read back from the bank and the text and coin
        // triggers are checked against it. For example, a win of 2 must trigger LotteryCoin2 and
        // not LotteryCoin3.
        int coins = Bank.instance.Cash;
        Assert.That(coins, Is.InRange(1, 3));
        StringAssert.Contains("text LotteryText: You Won  " + coins + " Coins!", Shows[0]);
        StringAssert.Contains("triggers LotteryCoin" + coins + ": Show", Shows[0]);
        StringAssert.DoesNotContain("triggers LotteryCoin" + (coins + 1), Shows[0]);
        StringAssert.Contains("open: MainMenu\n", Shows[1].Replace("\r", ""));
        // A new Bank component loads from saved prefs. Getting the same cash back shows the win
        // was persisted and not only held in memory.
        Assert.AreEqual(coins, new GameObject("Vault", typeof(Bank)).GetComponent<Bank>().Cash);
        StringAssert.DoesNotContain("Exception", Output);

        // From the world menu, Escape returns to the main menu and a second Escape requests quit.
        // The second "show" yields no snapshot once quit has been requested, so only one entry
        // exists.
        Run("", "wait 3.5", "press Play", "wait 0.5", "key Escape", "wait 0.5", "show", "key Escape", "show");
        StringAssert.Contains("open: MainMenu", Shows[0]);
        Assert.AreEqual(1, Shows.Length);
        Assert.IsTrue(Host.QuitRequested);

        Run("", "wait 3.5", "press Quit", "show");
        Assert.IsTrue(Host.QuitRequested);
        Assert.AreEqual(0, Shows.Length);
    }

    [Test]
    public void EditorKeysOpenAllWorldsClearTheStatsAndPlayTheEffects()
    {
        // Without --editor, the keys A, Alpha2 and Backspace have no effect: stats are not
        // reinitialised and world 3 plays no unlock.
        Run("", "wait 3.5", "press Play", "wait 0.5", "key A", "key Alpha2", "key Backspace");
        StringAssert.DoesNotContain("Stats INIT", Output);
        StringAssert.DoesNotContain("World3: Unlock", Screen());

        // Coins are deposited first so the later Backspace can be seen clearing the saved vault as
        // well.
        Bank.instance.Put(5, false);
        // With --editor, A makes every world clickable and each digit key plays that world's
        // unlock trigger. The triggers accumulate, so the second snapshot lists World2 and then
        // World3.
        Run("--editor", "wait 3.5", "press Play", "wait 0.5", "key A", "show", "key Alpha2", "key Alpha3", "show");
        StringAssert.Contains("triggers World2: Unlock", Shows[0]);
        Assert.IsTrue(Find<Button>("World3").TakesClicks);
        StringAssert.Contains("triggers World2: Unlock\ntriggers World3: Unlock", Shows[1].Replace("\r", ""));

        Device.Run("key A");
        // Backspace resets progress and the bank: world 2 reads LOCKED again, the BankVault pref
        // is emptied, and a freshly loaded Bank holds nothing.
        Device.Run("key Backspace");
        StringAssert.Contains("text World2Opened: LOCKED", Screen());
        Assert.AreEqual(string.Empty, PlayerPrefs.GetString("BankVault"));
        Assert.AreEqual(0, new GameObject("Vault", typeof(Bank)).GetComponent<Bank>().Cash);
    }

    [Test]
    public void ProgressSurvivesARestart()
    {
        // Level 1's tutorial must be closed before bricks can be played. The first snapshot
        // records zero coins on the level select before the win.
        Run("--scene 1", "wait 1", "show", "press Level1", "wait 2", "press Tutorial1Close");
        StringAssert.Contains("text LevelCoins: 0", Shows[0]);
        Win();
        int coins = Bank.instance.Cash;
        Assert.Greater(coins, 0);

        // The program is started again as a separate mono process with the same scene argument.
        // Nothing in this process's memory can carry the progress over, so only saved data can.
        var start = new System.Diagnostics.ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" --scene 1")
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using (var game = System.Diagnostics.Process.Start(start))
        {
            game.StandardInput.WriteLine("wait 1");
            game.StandardInput.WriteLine("show");
            // Closing standard input ends the command script, letting the child exit so that
            // ReadToEnd returns.
            game.StandardInput.Close();
            // The child's output goes into a fresh log, which the following Shows assertions read
            // instead of this process's output.
            log = new System.IO.StringWriter();
            log.Write(game.StandardOutput.ReadToEnd());
            game.WaitForExit();
        }
        // After the restart, the coin count, level 2's unlocked sprite and level 1's three stars
        // all match the earlier win.
        StringAssert.Contains("text LevelCoins: " + coins, Shows[0]);
        StringAssert.Contains("image Level2: sprite Unlocked1", Shows[0]);
        StringAssert.Contains("text Level1Stars: 3", Shows[0]);
    }
}
