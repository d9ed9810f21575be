/*
 * Plays levels of world 1 through scripted runs and checks the board, score panel, bank and
 * analytics log as each move lands. A test reaches a level either by running a command list such
 * as ToLevel6, or by dropping the first three commands of ToLevel1 when the run already starts in
 * scene 1. Brick moves go through Take, FreePair, Plan and PlanOrRestart, which pick pairs from
 * the live Bricks list. At gives the position that click and tap commands aim at. Prepare edits
 * saved progress before a run, or reads it back afterwards.
 */
using System.Linq;
using System.Text.RegularExpressions;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Playing a level: buying it, picking bricks, hints, undo, the dead end, the win and after.
/// </summary>
public class PlayTests : Play
{
    /// <summary>
    /// Waits for the level select, presses level 6 and waits for its bricks. It is used after
    /// OpenLevel6 has marked that level opened in saved progress.
    /// </summary>
    static readonly string[] ToLevel6 = { "wait 1", "press Level6", "wait 2" };

    static void OpenLevel6()
    {
        // Level is zero-based, so Level[5] is level 6.
        Prepare(worlds => worlds[0].Level[5].Open());
    }

    static string Text(string name)
    {
        return Find<Text>(name).text;
    }

    [Test]
    public void BuyingAnUnlockedLevelPaysAndPlaysIt()
    {
        // Level 1 is won with 3 stars and level 2 is unlocked but not open. With no coins,
        // pressing level 2 shows MoreCoinsDialog and spends nothing.
        Prepare(worlds =>
        {
            worlds[0].Level[0].Update(100, 30, 3);
            worlds[0].Level[1].Unlock();
        });
        Run("--scene 1", "wait 1", "show", "press Level2", "wait 1");
        StringAssert.Contains("image Level2: sprite Unlocked1", Shows[0]);
        StringAssert.Contains("open: LevelSelect, MoreCoinsDialog", Screen());
        Assert.AreEqual(0, Bank.instance.Cash);

        // With 2 coins the same press costs 1, leaving 1. It logs the purchase, starts level 2
        // (index 1) with its tutorial, and records the level as open.
        Bank.instance.Put(2, true);
        Run("--scene 1", "wait 1", "press Level2", "wait 1");
        Assert.AreEqual(1, Bank.instance.Cash);
        StringAssert.Contains("Analytics: levelBuy world=0, level=1, cash=1", Output);
        Assert.AreEqual(1, GameManager.Level);
        StringAssert.Contains("open: GamePlay, Tutorial2", Screen());
        Prepare(worlds => Assert.IsTrue(worlds[0].Level[1].isOpen));
    }

    [Test]
    public void PickingBricksByMouseAndTouchTakesFreePairs()
    {
        // Clicking a brick highlights it; clicking the same brick again deselects it and restores
        // white.
        Run("--scene 1", ToLevel1.Skip(3).ToArray());
        Brick[] pair = FreePair();
        Brick other = Bricks.First(b => b.Type != pair[0].Type);
        Device.Run("click " + At(pair[0]));
        StringAssert.Contains("brick " + pair[0].ID + " type " + pair[0].Type + " at " + At(pair[0]) + " colour #FFDC50FF", Screen());
        Device.Run("click " + At(pair[0]));
        StringAssert.Contains(At(pair[0]) + " colour #FFFFFFFF", Screen());

        // Selecting one brick of a free pair by click and the other by tap removes both. The count
        // falls to 6, the pair scores +10, and the moves text matches the simulator's Moves.
        Device.Run("click " + At(pair[0]));
        Device.Run("tap " + At(pair[1]));
        StringAssert.Contains("text3d PointText(Clone): +10", Screen());
        Assert.AreEqual(6, Bricks.Count);
        Assert.AreEqual("6", Text("Counter"));
        Assert.AreEqual(Game.GetComponent<Simulator>().Moves.ToString(), Text("Moves"));
        Device.Run("wait 0.6");
        // A second pair taken 0.6 s later scores +20 at combo x2.
        Take(new[] { FreePair() });
        StringAssert.Contains("text3d PointText(Clone): +20", Screen());
        Assert.AreEqual("x2", Text("Combo"));

        // Two bricks of different types do not match. Nothing is removed, both are deselected, and
        // the combo drops back to x1.
        other = Bricks.First(b => b.Type != Bricks[0].Type);
        Device.Run("tap " + At(Bricks[0]));
        Device.Run("tap " + At(other));
        Assert.AreEqual("x1", Text("Combo"));
        Assert.AreEqual(4, Bricks.Count);
        Assert.IsFalse(Bricks.Any(b => b.isSelected));

        Take(new[] { FreePair() });
        // After a pair and 21 idle seconds, the combo has run out back to x1.
        Device.Run("wait 21");
        Assert.AreEqual("x1", Text("Combo"));
    }

    [Test]
    public void HintCostsACoinAndMarksAFreePair()
    {
        // With no coins, Hint only opens MoreCoinsDialog. With one coin, the coin is spent,
        // exactly two bricks of one type turn green, and the coin panel counts from 1 to 0. The
        // deposit trigger is seen in the first snapshot but no longer 1.5 s later.
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "press Hint", "wait 0.2");
        StringAssert.Contains("MoreCoinsDialog", Screen());
        Bank.instance.Put(1, false);
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "press Hint", "wait 0.2", "show", "wait 1.5", "show");
        Assert.AreEqual(0, Bank.instance.Cash);
        Brick[] marked = Bricks.Where(b => b.GetComponent<MeshRenderer>().materials[0].color.ToString() == "#78FF78FF").ToArray();
        Assert.AreEqual(2, marked.Length);
        Assert.AreEqual(marked[0].Type, marked[1].Type);
        StringAssert.Contains("triggers CoinRight: Open", Shows[0]);
        StringAssert.Contains("text CoinRightText: 1", Shows[0]);
        StringAssert.Contains("text CoinRightNewText: 0", Shows[0]);
        StringAssert.Contains("triggers Coins: Deposit", Shows[0]);
        StringAssert.DoesNotContain("Deposit", Shows[1]);
    }

    [Test]
    public void UndoCostsACoinAndBringsTheLastPairBack()
    {
        // Undo with no coins opens MoreCoinsDialog. With coins but before any move, it charges
        // nothing, so the cash stays 2.
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "press Undo", "wait 0.2");
        StringAssert.Contains("MoreCoinsDialog", Screen());
        Bank.instance.Put(2, false);
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "press Undo");
        Assert.AreEqual(2, Bank.instance.Cash);
        Take(new[] { FreePair() });
        Take(new[] { FreePair() });
        Assert.AreEqual("x2", Text("Combo"));
        // Undo after two pairs brings back only the last pair, so 4 bricks become 6, and it
        // charges one coin. A second Undo straight after is refused without charge, because only
        // one step is kept.
        Device.Run("press Undo");
        Assert.AreEqual(1, Bank.instance.Cash);
        Assert.AreEqual(6, Bricks.Count);
        Assert.AreEqual("6 · 8", Text("Counter"));
        StringAssert.Contains("triggers CoinLeft: Open", Screen());
        Device.Run("press Undo");
        Assert.AreEqual(1, Bank.instance.Cash);
        Assert.AreEqual(6, Bricks.Count);
        Take(new[] { FreePair() });
        Assert.AreEqual("50", Text("Points"));
    }

    [Test]
    public void ADeadEndSaysSoAndItsButtonStartsAgain()
    {
        OpenLevel6();
        Run("--scene 1", ToLevel6);
        // PlanOrRestart supplies moves that end with bricks left and no matching pair among them,
        // so Moves reads 0. A hint there finds nothing, and the coin is kept.
        Take(PlanOrRestart(left => left.Count > 0 && !Pairs(left).Any()));
        Assert.AreEqual("0", Text("Moves"));
        Bank.instance.Put(1, false);
        Device.Run("press Hint");
        Assert.AreEqual(1, Bank.instance.Cash);
        int bricksLeft = Bricks.Count;
        // After 1.2 s the dead-end dialog appears and analytics logs the bricks left. Its button
        // reloads the full 20-brick level and play resumes.
        Device.Run("wait 1.2");
        StringAssert.Contains("text InfoText: Sorry, bad moves... /  Try again...", Screen());
        StringAssert.Contains("Analytics: deadEnd world=0, level=5, bricksLeft=" + bricksLeft, Output);
        Device.Run("press InfoButton");
        Assert.AreEqual(20, Bricks.Count);
        Assert.AreEqual(GameManager.GameState.Playing, Game.CurrentGameState);

        // On a second dead end, the button reloads the level once more, seen as exactly one more
        // "Loaded Bricks" line in the output.
        Take(PlanOrRestart(left => left.Count > 0 && !Pairs(left).Any()));
        Device.Run("wait 1.2");
        int loads = Regex.Matches(Output, "Loaded Bricks").Count;
        Device.Run("press InfoButton");
        Assert.AreEqual(loads + 1, Regex.Matches(Output, "Loaded Bricks").Count);
    }

    [Test]
    public void WinningCountsStarsAndPaysOnlyForNewOnes()
    {
        // A perfect first win of level 1 pays 3 coins, logs analytics, posts score 100 to the
        // leaderboard and reports the perfect achievement. Saved progress then holds 3 stars, and
        // level 2 is unlocked.
        Run("", ToLevel1);
        Win();
        Device.Run("wait 2");
        string screen = Screen();
        StringAssert.Contains("open: GamePlay, GameOverDialog", screen);
        StringAssert.Contains("Perfect!", screen);
        Assert.AreEqual(3, Bank.instance.Cash);
        StringAssert.Contains("text Coins: 3", screen);
        StringAssert.Contains("triggers Coins: Deposit", screen);
        Assert.IsTrue(Find<Image>("Star3").color.ToString() == "#FFFFFFFF");
        StringAssert.Contains("Analytics: gameOver world=0, level=0, score=100, stars=3", Output);
        StringAssert.Contains("Social: score 100 to leaderboard_world1", Output);
        StringAssert.Contains("PlayGames: achievement achievement_world1_perfect steps ", Output);
        Prepare(worlds =>
        {
            Assert.AreEqual(3, worlds[0].Level[0].Stars);
            Assert.IsTrue(worlds[0].Level[1].isUnlocked);
        });

        // The replay starts with one coin put in. After two pairs, types 0 and 1 are tapped as a
        // mismatch, which breaks the combo, and the rest is cleared. The result is 60 points and 2
        // stars, fewer than the 3 already held. The final cash of 4 is the earlier 3 plus the coin
        // put in, so neither the weaker result nor the Hint pressed after clearing changes it.
        Bank.instance.Put(1, false);
        Run("", ToLevel1.Take(5).ToArray(), "press Level1", "wait 1");
        Take(new[] { FreePair() });
        Take(new[] { FreePair() });
        Device.Run("tap " + At(Bricks.First(b => b.Type == 0)));
        Device.Run("tap " + At(Bricks.First(b => b.Type == 1)));
        Take(Plan(left => left.Count == 0));
        Device.Run("press Hint");
        Device.Run("wait 5");
        StringAssert.Contains("text GameOverPoints: 60", Screen());
        StringAssert.DoesNotContain("Perfect!", Screen());
        StringAssert.Contains("stars=2", Output);
        Assert.AreEqual(4, Bank.instance.Cash);
    }

    [Test]
    public void AfterAGameTheButtonsAndEscapeLeadOn()
    {
        Run("--scene 1", ToLevel1.Skip(3).ToArray());
        Win();
        // Leaving the game-over dialog returns to level select with the next level (index 1)
        // chosen. Winning level 1 again and pressing Next starts level 2, which has 12 bricks.
        Device.Run("press GameOverExit");
        StringAssert.Contains("open: LevelSelect", Screen());
        Assert.AreEqual(1, GameManager.Level);
        Device.Run("press Level1");
        Device.Run("wait 1");
        Win();
        Device.Run("press Next");
        Assert.AreEqual(1, GameManager.Level);
        Assert.AreEqual(12, Bricks.Count);

        // Escape asks whether to start over: No keeps playing, and Yes rebuilds the board.
        // Rebuilding destroys the old bricks, so Unity's overloaded null check on the kept
        // reference becomes true; Restart does the same.
        Device.Run("key Escape");
        StringAssert.Contains("open: GamePlay, NewGameDialog", Screen());
        Device.Run("press No");
        Assert.AreEqual(GameManager.GameState.Playing, Game.CurrentGameState);
        Brick before = Bricks[0];
        Device.Run("key Escape");
        Device.Run("press Yes");
        Assert.IsTrue(before == null);
        before = Bricks[0];
        Device.Run("press Restart");
        Assert.IsTrue(before == null);
        Device.Run("press ReturnToLevelSelect");
        Assert.AreEqual(GameManager.GameState.LevelSelect, Game.CurrentGameState);
        Device.Run("press Level1");
        Device.Run("wait 1");
        Device.Run("press Exit");
        Assert.AreEqual(0, Host.SceneIndex);

        // Winning world 1's last level and pressing Next moves straight into world 2's first
        // level, which has 8 bricks.
        Prepare(worlds => WonButLast(worlds[0]));
        Run("", ToWorld1, "press Level20", "wait 2");
        Win();
        StringAssert.Contains("to leaderboard_world1", Output);
        StringAssert.Contains("Analytics: gameOver world=0, level=19", Output);
        Device.Run("press Next");
        Assert.AreEqual(1, GameManager.World);
        Assert.AreEqual(0, GameManager.Level);
        Assert.AreEqual(8, Bricks.Count);
        StringAssert.DoesNotContain("Exception", Output);
        Bank.instance.Put(2, false);
        // ResetGame empties the bank and requests quit.
        Device.Run("press ResetGame");
        Assert.AreEqual(0, Bank.instance.Cash);
        Assert.IsTrue(Host.QuitRequested);
    }

    [Test]
    public void FifthSenseFillsTheBarsAfterEachMove()
    {
        // Estimates arrive from another thread, so a ConcurrentQueue collects them. The handler is
        // kept in a local so the same instance can be removed from the static event in finally.
        var estimates = new System.Collections.Concurrent.ConcurrentQueue<FifthSense.ReturnData>();
        FifthSense.FifthSenseReady keep = estimates.Enqueue;
        FifthSense.OnFifthReady += keep;
        try
        {
            Run("--scene 1", ToLevel1.Skip(3).ToArray());
            Take(Plan(left => left.Count == 2));
        }
        finally
        {
            FifthSense.OnFifthReady -= keep;
        }
        // Four estimates are expected for this play. In none of them do wins plus fails exceed the
        // calculations run.
        Assert.AreEqual(4, estimates.Count);
        Assert.IsTrue(estimates.All(e => e.Wins + e.Fails <= e.Calculations));
        Image win = Find<Image>("WinBar"), fail = Find<Image>("FailBar");
        Assert.AreEqual(Game.WinColor.ToString(), win.color.ToString());
        Assert.AreEqual(Game.FailColor.ToString(), fail.color.ToString());
        Assert.That(fail.fillAmount, Is.InRange(0, 1));
        // The bars show estimates as ratios: for example, 30 wins out of 40 calculations fill
        // WinBar to 0.75. At least one collected estimate must match both bars within 1e-4.
        Assert.IsTrue(estimates.Any(e => Mathf.Abs((float)e.Wins / e.Calculations - win.fillAmount) < 1e-4
            && Mathf.Abs((float)e.Fails / e.Calculations - fail.fillAmount) < 1e-4));
    }

    [Test]
    public void PlayAloneSaysHowTheSimulatorFared()
    {
        // On a fresh level 1, PlayAlone lets the simulator clear the whole board and report a win.
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "press PlayAlone");
        StringAssert.Contains("text InfoText: Great, I made it, WIN!", Screen());
        Assert.AreEqual(0, Bricks.Count);

        Device.Run("press InfoButton");
        Device.Run("press Tutorial1Close");
        Take(Plan(left => left.Count == 2));
        // With 2 bricks left after Plan, PlayAlone reports there is nothing to play with and
        // leaves both bricks.
        Device.Run("press PlayAlone");
        StringAssert.Contains("text InfoText: Nothing to play with!", Screen());
        Device.Run("press InfoButton");
        Assert.AreEqual(2, Bricks.Count);

        OpenLevel6();
        Run("--scene 1", ToLevel6);
        // On level 6, play continues until pairs still exist but FindSolution with seed 0 leaves
        // bricks behind. PlayAlone then reports exactly that remaining count.
        Take(PlanOrRestart(left => left.Count > 2 && Pairs(left).Any() && new FindSeed().FindSolution(left, 0).RestBricks > 0));
        int rest = new FindSeed().FindSolution(Bricks, 0).RestBricks;
        Device.Run("press PlayAlone");
        StringAssert.Contains("text InfoText: not good, some bricks left: " + rest, Screen());
    }
}
