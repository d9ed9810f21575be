/*
 * Checks the rules beneath play by calling the game's components directly instead of going through
 * taps. Build replaces the level with a given brick layout, so free, on-top and match checks have
 * known neighbours. The simulator, score, estimator and level list are then called one method at a
 * time and compared with what the layout implies. Estimates run on a thread of their own and are
 * filtered to that thread.
 */
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// The rules the jobs rest on: the board's, the score's, the simulator's and the estimates'.
/// </summary>
public class RuleTests : Play
{
    /// <summary>
    /// Returns the brick at the given grid coordinates; First throws if the layout has none there.
    /// </summary>
    static Brick Brick(int x, int y, int z)
    {
        return Bricks.First(b => b.X == x && b.Y == y && b.Z == z);
    }

    static Board Board { get { return Game.GetComponent<Board>(); } }

    [Test]
    public void BoardFreeOnTopMatchAndOneStepUndo()
    {
        Run("--scene 1 --editor", ToLevel1.Skip(3).ToArray());
        // Eight bricks given as x, y, z triples: five in a row on layer 0 at y 8, one on layer 1
        // above x 10, and two apart at y 2.
        Build(6, 8, 0, 8, 8, 0, 10, 8, 0, 12, 8, 0, 14, 8, 0, 10, 8, 1, 6, 2, 0, 14, 2, 0);
        Assert.IsTrue(Board.isFree(Brick(6, 8, 0)));
        Assert.IsFalse(Board.isFree(Brick(8, 8, 0)));
        Assert.IsFalse(Board.isOnTop(Brick(10, 8, 0)));
        Assert.IsTrue(Board.isOnTop(Brick(10, 8, 1)));
        Brick[] candidates = { Brick(6, 8, 0), Brick(14, 8, 0), Brick(10, 8, 1), Brick(6, 2, 0), Brick(14, 2, 0) };
        Simulator simulator = Game.GetComponent<Simulator>();
        simulator.UpdateFreeList();
        // Moves equals the number of brick types that have two or more free bricks among the five
        // candidates.
        Assert.AreEqual(candidates.GroupBy(b => b.Type).Count(g => g.Count() >= 2), simulator.Moves);

        Brick[] same = candidates.GroupBy(b => b.Type).First(g => g.Count() >= 2).Take(2).ToArray();
        Brick other = candidates.First(b => b.Type != same[0].Type);
        Brick blocked = Brick(8, 8, 0);
        // isMatch refuses bricks of different types and a blocked brick. For a valid pair it
        // removes both, so 8 becomes 6. RestoreJustKilled brings back only that pair and returns
        // false when called again.
        Assert.IsFalse(Board.isMatch(same[0], other, false));
        Assert.IsFalse(Board.isMatch(blocked, Bricks.First(b => b != blocked && b.Type == blocked.Type), false));
        Assert.IsTrue(Board.isMatch(same[0], same[1], false));
        Assert.AreEqual(6, Bricks.Count);
        Assert.IsTrue(Board.RestoreJustKilled());
        Assert.AreEqual(8, Bricks.Count);
        Assert.IsFalse(Board.RestoreJustKilled());

        // Two ShowHint calls with one coin leave 0 cash and no brick in the hint colour. Another
        // coin and hint are also spent.
        Bank.instance.Put(1, false);
        simulator.UpdateFreeList();
        simulator.ShowHint();
        simulator.ShowHint();
        Assert.AreEqual(0, Bank.instance.Cash);
        Assert.IsFalse(Bricks.Any(b => b.GetComponent<MeshRenderer>().materials[0].color.ToString() == "#78FF78FF"));
        Bank.instance.Put(1, false);
        simulator.ShowHint();
        Assert.AreEqual(0, Bank.instance.Cash);
    }

    [Test]
    public void TheLayoutIsReadFromTheLevelData()
    {
        Run("--scene 1 --editor", ToLevel1.Skip(3).ToArray());
        Build(6, 8, 0, 8, 8, 0, 10, 8, 0, 12, 8, 0, 14, 8, 0, 10, 8, 1, 6, 2, 0, 14, 2, 0);
        // The level data gives 8 bricks on 2 layers, with types dealt as two sets of four.
        Assert.AreEqual(8, Board.CurrentLevel.Bricks);
        Assert.AreEqual(2, Board.CurrentLevel.Layers);
        CollectionAssert.AreEquivalent(new[] { 4, 4 }, Bricks.GroupBy(b => b.Type).Select(g => g.Count()));

        // A 577-character level is rejected by its size and builds nothing. Six bricks against the
        // level's count of eight are rejected as the wrong amount.
        Build(new string('0', 577));
        StringAssert.Contains("Error: Bad level array size: 577", Output);
        Assert.AreEqual(0, Bricks.Count);
        Build(6, 8, 0, 8, 8, 0, 10, 8, 0, 12, 8, 0, 14, 8, 0, 10, 8, 1);
        StringAssert.Contains("Error: Wrong Amount of Bricks", Output);
        Assert.AreEqual(0, Bricks.Count);
    }

    [Test]
    public void ScoreCombosUpToTenAndDropsBack()
    {
        Run("--scene 1", ToLevel1.Skip(3).ToArray());
        Score score = Game.GetComponent<Score>();
        score.NewGameUpdate(0);
        // Eleven hits from a fresh score total 650 with the combo capped at x10: 10+20+…+100 is
        // 550, and the eleventh hit pays 100 at the cap.
        for (int i = 0; i < 11; i++)
            score.Hit(false, Vector3.zero);
        Assert.AreEqual(650, score.Total);
        Assert.AreEqual("x10", score.comboText.text);
        // ComboTakeOne lowers the combo one step, so the next hit pays 90, taking the total from
        // 650 to 740.
        score.ComboTakeOne();
        score.Hit(false, Vector3.zero);
        Assert.AreEqual(740, score.Total);
        // After ComboNull a hit pays 10 (750). 19 s later the timer bar is near 0.05, and a hit
        // still in time pays 20 (770).
        score.ComboNull();
        score.Hit(false, Vector3.zero);
        Device.Run("wait 19");
        Assert.AreEqual(0.05f, score.timerImage.fillAmount, 0.01f);
        score.Hit(false, Vector3.zero);
        Assert.AreEqual(770, score.Total);
        // After 21 s the combo is back to x1, and a hit pays 10 (780). The timer is held while a
        // dialog is shown, so after 25 s behind the dialog the next hit still pays 20, reaching
        // 800.
        Device.Run("wait 21");
        Assert.AreEqual("x1", score.comboText.text);
        score.Hit(false, Vector3.zero);
        Game.ShowDialog(1);
        Device.Run("wait 25");
        Game.HideDialog();
        score.Hit(false, Vector3.zero);
        Assert.AreEqual(800, score.Total);
    }

    [Test]
    public void EstimatesTellAClearableBoardFromADeadOne()
    {
        var estimates = new List<FifthSense.ReturnData>();
        System.Threading.Thread mine = null;
        // Only reports from the thread started here are kept, since the running game reports
        // through the same static event.
        FifthSense.FifthSenseReady keep = rd =>
        {
            if (System.Threading.Thread.CurrentThread == mine)
                estimates.Add(rd);
        };
        // On a thread of its own, as the game runs it: the game's handler ends the thread that
        // reported.
        System.Action estimate = () =>
        {
            List<Brick> board = Bricks;
            mine = new System.Threading.Thread(() =>
            {
                FifthSense.Clear();
                new FifthSense(board, true);
            });
            mine.Start();
            mine.Join();
        };
        FifthSense.OnFifthReady += keep;
        try
        {
            Run("--scene 1", ToLevel1.Skip(3).ToArray());
            // FindSolution with 7 runs seven calculations and clears level 1 completely.
            FindSeed.ReturnData greedy = new FindSeed().FindSolution(Bricks, 7);
            Assert.AreEqual(7, greedy.Calculation);
            Assert.AreEqual(0, greedy.RestBricks);
            estimate();

            Prepare(worlds => worlds[0].Level[5].Open());
            Run("--scene 1", "wait 1", "press Level6", "wait 2");
            Take(PlanOrRestart(left => left.Count > 0 && !Pairs(left).Any()));
            estimate();
        }
        finally
        {
            FifthSense.OnFifthReady -= keep;
        }
        // The clearable start yields wins and no fails. The dead end yields no wins and one fail,
        // and FindSolution leaves every brick.
        Assert.Greater(estimates.First().Wins, 0);
        Assert.AreEqual(0, estimates.First().Fails);
        Assert.AreEqual(0, estimates.Last().Wins);
        Assert.AreEqual(1, estimates.Last().Fails);
        Assert.AreEqual(Bricks.Count, new FindSeed().FindSolution(Bricks, 0).RestBricks);
    }

    [Test]
    public void LevelsAndTheirButtons()
    {
        Prepare(worlds => worlds[0].Level[1].Unlock());
        Run("--scene 1", "wait 1");
        Levels levels = Game.GetComponent<Levels>();
        // 60 level assets are loaded. Asking for level 25 of world 0 returns index 19, while an
        // index in range comes back unchanged.
        Assert.AreEqual(60, levels.Count);
        Assert.AreEqual(19, levels.GetLevelAsset(0, 25).LevelIndex);
        Assert.AreEqual(4, levels.GetLevelAsset(1, 4).LevelIndex);
        LevelsManager manager = Game.GetComponent<LevelsManager>();
        LevelButton[] buttons = manager.ButtonsContainer.GetComponentsInChildren<LevelButton>();
        // Level 1 is open, level 2 is unlocked by Prepare at a cost of 1, and level 3 is locked.
        // With AllOpened set, repopulating makes every button open.
        CollectionAssert.AreEqual(new[] { LevelButton.State.Open, LevelButton.State.Unlocked, LevelButton.State.Locked },
            buttons.Take(3).Select(b => b.ButtonState));
        Assert.AreEqual(1, buttons[1].Cost);
        manager.AllOpened = true;
        manager.PopulateButtons(0, 25);
        Assert.IsTrue(buttons.All(b => b.ButtonState == LevelButton.State.Open));
        StringAssert.Contains("scroll LevelScroll: 0.95", Screen());
    }
}
