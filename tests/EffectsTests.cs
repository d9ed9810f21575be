/*
 * Tests that start the game with Run (launch arguments and a list of commands such as press, wait,
 * axis, pinch, slide, hold and click) and then send more commands to the same game with
 * Device.Run. They check the log (Output), the screen text (Screen, Shows) and game objects
 * directly. The areas covered are coins paid for ads, camera turning, zoom and pinning, the
 * settings sliders and gyro panel, sounds, and effects that change over time.
 */
using System.Linq;
using System.Text.RegularExpressions;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// Coins from ads, the camera, the settings, sound and the scene's effects.
/// </summary>
public class EffectsTests : Play
{
    [Test]
    public void AnAdWatchedToTheEndPaysCoins()
    {
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "press Hint", "wait 0.2", "press WatchAd", "wait 0.5");
        StringAssert.Contains("Analytics: playAd scene=World1, cash=0", Output);
        int coins = Bank.instance.Cash;
        // An ad watched to the end pays 1 to 3 coins. Later lines check that the dialog text, the
        // coin counter and the number of enabled WinCoin images all match that amount; for
        // example, 2 coins means two of WinCoin1 to WinCoin3 are enabled.
        Assert.That(coins, Is.InRange(1, 3));
        string screen = Screen();
        StringAssert.Contains("text WinCoinsText: You Won  " + coins + " Coins!", screen);
        StringAssert.Contains("text Coins: " + coins, screen);
        Assert.AreEqual(coins, Enumerable.Range(1, 3).Count(i => Find<Image>("WinCoin" + i).enabled));
        Device.Run("press WinCoinsClose");
        Assert.AreEqual(GameManager.GameState.Playing, Game.CurrentGameState);
        StringAssert.DoesNotContain("WinCoinsDialog", Screen());

        // Saved data is cleared so that the run with a skipped ad starts from zero coins and can
        // be checked against 0.
        PlayerPrefs.DeleteAll();
        Advertisement.Result = ShowResult.Skipped;
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "press Hint", "wait 0.2", "press WatchAd", "wait 0.5");
        Assert.AreEqual(0, Bank.instance.Cash);
        StringAssert.Contains("open: GamePlay, MoreCoinsDialog", Screen());

        Prepare(worlds => worlds[0].Level[3].Open());
        // After four restarts no video ad has been shown; the fifth restart shows one and play
        // then goes on.
        Run("--scene 1", "wait 1", "press Level4", "wait 1", "press Restart", "press Restart", "press Restart", "press Restart");
        StringAssert.DoesNotContain("Advertisement shown: video", Output);
        Device.Run("press Restart");
        StringAssert.Contains("Advertisement shown: video", Output);
        Assert.AreEqual(GameManager.GameState.Playing, Game.CurrentGameState);
    }

    [Test]
    public void TheCameraTurnsZoomsAndHolds()
    {
        Run("--scene 1", ToLevel1.Skip(3).ToArray());
        Vector3 start = Camera.main.transform.position;
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "axis Horizontal_Joy 1", "axis Vertical_Joy 1", "wait 5");
        Transform cam = Camera.main.transform;
        // Holding both joystick axes at 1 for 5 seconds leaves the camera, within 0.1, at its
        // start position turned by Euler angles 20 and -25.
        Assert.Less(Vector3.Distance(cam.position, Quaternion.Euler(20, -25, 0) * start), 0.1f);
        Device.Run("pinch 200");
        // A pinch of 200 gives a field of view of 30, and a pinch of -150 after it gives 52.5.
        Assert.AreEqual(30, Camera.main.fieldOfView);
        Device.Run("pinch -150");
        Assert.AreEqual(52.5f, Camera.main.fieldOfView, 1e-3);

        // While Pin is on, 2 seconds of joystick input leave the camera exactly where it was;
        // after Pin is turned off the same input moves it.
        Device.Run("press Pin");
        StringAssert.Contains("image Pin: sprite PinOn", Screen());
        Vector3 held = cam.position;
        Device.Run("axis Horizontal_Joy -1");
        Device.Run("wait 2");
        Assert.AreEqual(held, cam.position);
        Device.Run("press Pin");
        StringAssert.Contains("image Pin: sprite PinOff", Screen());
        Device.Run("wait 2");
        Assert.AreNotEqual(held, cam.position);

        // With the gyro on, the camera returns to within 0.01 of its start even though the
        // joystick axes are still held. The tilt axis then turns it by -25 about the vertical axis
        // only.
        Device.Run("press GyroToggle");
        Device.Run("wait 5");
        Assert.Less(Vector3.Distance(start, cam.position), 0.01f);
        Device.Run("axis Horizontal_Tilt 1");
        Device.Run("wait 5");
        Assert.Less(Vector3.Distance(cam.position, Quaternion.Euler(0, -25, 0) * start), 0.1f);
        Device.Run("axis Horizontal_Tilt 0");
        Device.Run("axis Horizontal_Joy 0");
        Device.Run("axis Vertical_Joy 0");
    }

    [Test]
    public void SettingsSoundAndTheGyro()
    {
        // Slider moves made while the settings panel is closed are refused. Only the moves made
        // while it is open (-20 music, -10 SFX) reach the mixer, and the last SFX move does not.
        Run("--scene 1", ToLevel1.Skip(3).ToArray(), "slide MusicSlider -20", "press SettingsButton", "wait 0.2",
            "slide MusicSlider -20", "slide SFXSlider -10", "press SettingsButton", "wait 0.2", "slide SFXSlider -30");
        StringAssert.Contains("MusicSlider does not take the click", Output);
        StringAssert.Contains("SFXSlider does not take the click", Output);
        StringAssert.Contains("mixer Master: MusicVol -20, SFXVol -10", Screen());
        Assert.AreEqual(-10, Settings.instance.SoundVOL);

        Device.Run("press Gyro");
        StringAssert.Contains("open: GamePlay, GyroPanel", Screen());
        // A press toggles the GyroPanel shut; holding Gyro for 1.5 seconds opens it again.
        Device.Run("press Gyro");
        StringAssert.DoesNotContain("GyroPanel", Screen());
        Device.Run("hold Gyro 1.5");
        StringAssert.Contains("GyroPanel", Screen());
        Device.Run("press GyroToggle");
        Assert.IsTrue(Settings.instance.GYRO);
        Assert.IsTrue(Camera.main.GetComponent<CameraController>().useGyro);
        Assert.AreEqual(0, Game.UI.JoyCanvas.alpha);
        // An offset written straight into the UI is saved to Settings.GyroOffset when the panel is
        // closed with Gyro.
        Game.UI.tiltOffset.centreAngleOffsetY = 7;
        Device.Run("press Gyro");
        Assert.AreEqual(7, Settings.instance.GyroOffset);
        StringAssert.DoesNotContain("GyroPanel", Screen());

        // The target frame rate is 30 inside a level and 0 after returning to level select.
        Assert.AreEqual(30, Application.targetFrameRate);
        Device.Run("press ReturnToLevelSelect");
        Assert.AreEqual(0, Application.targetFrameRate);
        StringAssert.Contains("snapshot: Normal", Screen());
        Device.Run("press Level1");
        Device.Run("wait 1");
        Device.Run("press Tutorial1Close");
        string sounds = Screen();
        StringAssert.Contains("sounds: SFX: UIclick, snapshot: Paused", sounds);
        StringAssert.Contains("snapshot: Ambient, WaterSource: Water, AmbienceSource: World1Ambience", sounds);
        Device.Run("click " + At(Bricks[0]));
        StringAssert.Contains("sounds: SFX: SoundSelect", Screen());
        Device.Run("press Exit");
        Device.Run("wait 0.1");
        StringAssert.Contains("sounds: MusicSource: MenuMusic", Screen());
    }

    [Test]
    public void EffectsChangeOverTimeAndPanelsTakeClicksOnlyWhileOpen()
    {
        // Two snapshots taken 2 seconds apart show the light's intensity and colour and the water
        // texture changing. The label reads 33.3 ms, the stub's fixed frame time of 1/30 s.
        Run("--scene 1", "wait 0.1", "show", "wait 2", "show");
        StringAssert.Contains("light Light: intensity 1.00", Shows[0]);
        StringAssert.Contains("light Light: intensity -0.82, colour #FF0000FF", Shows[1]);
        StringAssert.Contains("label: 33.3 ms (30 fps)", Shows[1]);
        Assert.AreNotEqual(Regex.Match(Shows[0], "texture Water: .*").Value, Regex.Match(Shows[1], "texture Water: .*").Value);
        StringAssert.Contains("Yes does not take the click", Run("--scene 1", "wait 1", "press Yes"));

        // Empty arguments start the default scene. The second Play press and the InfoButton press
        // are refused, and WorldPage3 scrolls WorldsView to 1.00.
        Run("", "wait 0.5", "press Play", "wait 3", "press Play", "wait 0.5", "press InfoButton", "press WorldPage3", "wait 1", "show");
        StringAssert.Contains("Play does not take the click", Output);
        StringAssert.Contains("InfoButton does not take the click", Output);
        StringAssert.Contains("scroll WorldsView: 1.00", Output);
    }
}
