/*
 * Checks that a fresh run starts in the preloader scene with a loading logo and percentage,
 * reaches the main menu's name dialog within five seconds, and finishes the initial connection
 * check a second later.
 */
using SeltaRia.Communication;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void Start_ShowsLoadingLogoWithTipThenLoadsMainMenu()
    {
        using var run = new GameRun();
        var loading = run.Show();
        Assert.Contains("LoadingLogo", loading);
        Assert.Contains("%", loading);
        Assert.Equal((int)SceneIDType.PRELOADER, run.Scene);

        run.Do("wait 5");
        Assert.Equal((int)SceneIDType.MAIN_MENU, run.Scene);
        var menu = run.Show();
        Assert.DoesNotContain("LoadingLogo", menu);
        Assert.Contains("EnterNameDialog", menu);

        // The initial connection check ends within its 5 s timeout, connected or not.
        run.Do("wait 1");
        Assert.True(Object.FindObjectOfType<ConnectionService>().InitialCheckComplete);
    }
}
