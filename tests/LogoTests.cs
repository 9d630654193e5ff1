/*
 * Runs the logo scene twice. A first launch fades the logo in, moves to the tutorial and saves
 * EndTutorial. A relaunch that keeps the prefs goes to the title.
 */
using UnityEngine;
using Xunit;

public class LogoTests
{
    [Fact]
    public void FirstLaunchFadesTheLogoToTheTutorialAndALaterOneToTheTitle()
    {
        World.Start("Logo");
        World.Run("wait 1.95");
        Assert.True(World.Find<GUITexture>("Logo").color.a > 0.95f);
        World.Run("wait 2.25");
        Assert.Equal("BigDiceTutorial", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("EndTutorial"));
        World.Run("quit");

        World.Start("Logo", keepPrefs: true);
        World.Run("wait 4.2");
        Assert.Equal("BigDiceTitle", Application.loadedLevelName);
    }
}
