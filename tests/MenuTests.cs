using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu scene: start, choosing a world, coming back, the extras and the editor keys.
/// </summary>
public class MenuTests : Play
{
    [Test]
    public void StartShowsTheLogoThenTheMainMenuWithTheWorlds()
    {
        Run("", "wait 1", "show", "wait 2.5", "show", "press Play", "wait 1", "show");
        string[] screens = Shows;
        StringAssert.Contains("open: LogoMenu", screens[0]);
        StringAssert.Contains("open: MainMenu", screens[1]);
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
        Run("", "wait 3.5", "press Play", "wait 1", "press World2", "press World1", "wait 1.1");
        StringAssert.Contains("World2 does not take the click", Output);
        Assert.Greater(Find<Slider>("LoadProgress").value, 0);
        Assert.AreEqual(0, Host.SceneIndex);

        Device.Run("wait 1");
        Assert.AreEqual("World1", Host.SceneName);
        Assert.AreEqual(0, Settings.instance.SelectedWorld);
        StringAssert.Contains("open: LevelSelect", Screen());
    }
}
