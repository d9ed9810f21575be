/*
 * Drives the world scenes through Play's Run and Device helpers. It checks the level-select grid
 * and level 1's board by reading component state and the text screen dump, including each brick's
 * screen position within a 1280 by 720 frame.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// The world scenes: level select, buying and playing levels, and what comes after a game.
/// </summary>
public class WorldTests : Play
{
    [Test]
    public void LevelSelectListsTwentyLevelsWithTheFirstOpen()
    {
        Run("", ToWorld1);
        // Buttons come from ButtonsContainer's children in hierarchy order, so buttons[0] is
        // Level1.
        LevelButton[] buttons = Object.FindObjectOfType<LevelsManager>().ButtonsContainer.GetComponentsInChildren<LevelButton>();
        Assert.AreEqual(20, buttons.Length);
        Assert.AreEqual(LevelButton.State.Open, buttons[0].ButtonState);
        Assert.IsTrue(buttons.Skip(1).All(b => b.ButtonState == LevelButton.State.Locked));
        string screen = Screen();
        StringAssert.Contains("image Level1: sprite Open1", screen);
        StringAssert.Contains("image Level2: sprite Locked1", screen);
        StringAssert.Contains("text Level20Bricks: 48", screen);
        StringAssert.Contains("text LevelCoins: 0", screen);
        // A fresh Run returns its output, in which a press on a locked level is reported as not
        // taking the click.
        StringAssert.Contains("Level2 does not take the click", Run("", ToWorld1, "press Level2"));

        // Escape switches to scene index 0 at once, but WorldMenu only appears in the dump after a
        // short wait.
        Device.Run("key Escape");
        Assert.AreEqual(0, Host.SceneIndex);
        Device.Run("wait 0.1");
        StringAssert.Contains("open: WorldMenu", Screen());
    }

    [Test]
    public void PlayingALevelBuildsItsBoardOnScreen()
    {
        // Level 1 opens paused behind Tutorial1; the board is checked only after the tutorial is
        // closed and another two seconds pass.
        Run("", ToWorld1, "press Level1", "wait 2");
        Assert.AreEqual(GameManager.GameState.Paused, Game.CurrentGameState);
        StringAssert.Contains("open: GamePlay, Tutorial1", Screen());
        Device.Run("press Tutorial1Close");
        Device.Run("wait 2");

        Assert.AreEqual(8, Bricks.Count);
        // Level 1 has two brick types with four bricks each.
        Assert.AreEqual(2, Bricks.GroupBy(b => b.Type).Count());
        Assert.IsTrue(Bricks.GroupBy(b => b.Type).All(g => g.Count() == 4));
        string[] shown = Screen().Split('\n').Where(l => l.StartsWith("brick ")).ToArray();
        Assert.AreEqual(8, shown.Length);
        foreach (string line in shown)
        {
            // Fields 5 and 6 of each "brick" line are read as screen x and y and must fall within
            // 1280 by 720.
            string[] w = line.Split(' ');
            Assert.That(float.Parse(w[5]), Is.InRange(0, 1280));
            Assert.That(float.Parse(w[6]), Is.InRange(0, 720));
        }
        Assert.AreEqual(35, Camera.main.fieldOfView);
        // The timer reads 00:02 after the two-second wait, and Counter shows all 8 bricks.
        Assert.AreEqual("00:02", Find<UnityEngine.UI.Text>("Timer").text);
        Assert.AreEqual(Game.GetComponent<Simulator>().Moves.ToString(), Find<UnityEngine.UI.Text>("Moves").text);
        Assert.AreEqual("8", Find<UnityEngine.UI.Text>("Counter").text);
    }
}
