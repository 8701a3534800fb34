/*
 * Drives the running game through GameRun scripts of waits, taps and typing, and checks the alert
 * dialog. The tests cover which buttons each alert type shows, how a close is reported back to the
 * caller, the connection-lost and outdated-version alerts, and the click sound of buttons. Alerts
 * are raised through the notification dispatcher resolved from DIContainer, and the dialogs are
 * looked up by hierarchy path with EngineHost.Find.
 */
using System.IO;
using System.Text.RegularExpressions;
using Notifications;
using SeltaRia.Core;
using UI.Dialogs;
using UnityEngine;
using Xunit;

public class AlertTests
{
    /// <summary>
    /// Dispatches a ShowAlert notification and waits a tenth of a second so the dialog is built.
    /// The returned getter reads what the close delegate stored, which stays null until the
    /// delegate runs.
    /// </summary>
    private static void ShowAlert(GameRun run, AlertDialogType type, out System.Func<AlertCloseResult?> result)
    {
        AlertCloseResult? closed = null;
        var dispatcher = (INotificationDispatcher)DIContainer.Resolve(typeof(INotificationDispatcher));
        dispatcher.dispatch(NotificationType.ShowAlert, new ShowAlertNotificationParams
        {
            Title = "Title", Body = "Body", AlertType = type, PositiveButtonText = "Yes", NegativeButtonText = "No",
            CloseDelegate = (r, payload) => closed = r
        });
        run.Do("wait 0.1");
        result = () => closed;
    }

    [Fact]
    public void Alert_FormsShowTheirButtonsAndReportHowTheyClosed()
    {
        using var run = new GameRun();
        run.Do("wait 5");

        ShowAlert(run, AlertDialogType.Ok, out var okResult);
        Assert.Contains("Title \"Title\"", run.Show());
        Assert.NotNull(EngineHost.Find("Alert/Ok"));
        Assert.Null(EngineHost.Find("Alert/No"));
        run.Do("tap Alert/Ok");
        Assert.Equal(AlertCloseResult.Positive, okResult());
        Assert.Null(EngineHost.Find("Alert"));

        ShowAlert(run, AlertDialogType.YesNo, out var yesNoResult);
        Assert.NotNull(EngineHost.Find("Alert/No"));
        run.Do("tap Shroud[1]"); // Shroud[0] is behind EnterNameDialog
        Assert.Equal(AlertCloseResult.Negative, yesNoResult());
        Assert.Null(EngineHost.Find("Alert"));

        ShowAlert(run, AlertDialogType.None, out var noneResult);
        Assert.Null(EngineHost.Find("Alert/Ok"));
        Assert.Null(EngineHost.Find("Alert/Yes"));
        run.Do("tap Shroud[1]"); // Shroud[0] is behind EnterNameDialog
        // An alert without buttons is not closed by the shroud: the delegate never runs, and its
        // wheel stays shown.
        Assert.Null(noneResult());
        Assert.NotNull(EngineHost.Find("Alert/Wheel"));
    }

    /// <summary>
    /// Enters a name and confirms it, so the run ends in the lobby.
    /// </summary>
    private static GameRun Lobby() =>
        new GameRun().Do("wait 2", "type EnterNameDialog/Input Tester", "tap EnterNameDialog/Ok", "wait 1");

    [Fact]
    public void ConnectionLost_ShowsTheAlertOnceInTheLobby_ItsReturnClosesIt()
    {
        using var run = Lobby();
        run.Do("network off", "wait 1");
        // Exactly one "Connection Lost" after a second offline, so the alert is not stacked frame
        // after frame.
        Assert.Single(Regex.Matches(run.Show(), "Connection Lost"));

        run.Do("network on");
        Assert.Null(EngineHost.Find("Alert"));
        Assert.NotNull(EngineHost.Find("BattleScreen/ToBattle"));
    }

    [Fact]
    public void OutdatedVersion_ClosesEveryScreen_UpdateOpensTheStoreAndQuits()
    {
        var profile = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(profile);
        // A newer version in the profile's LatestVersion.txt makes the start show the update alert
        // instead of the name dialog.
        File.WriteAllText(Path.Combine(profile, "LatestVersion.txt"), "99.0");

        using var run = new GameRun(profile).Do("wait 3");
        Assert.Contains("New update available!", run.Show());
        Assert.Null(EngineHost.Find("EnterNameDialog"));

        run.Do("tap Alert/Ok");
        Assert.Contains("OpenURL: market://details?id=com.example.shootergame", run.Output);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ButtonPress_PlaysTheClickSoundOfTheGameData()
    {
        using var run = Lobby();
        foreach (var button in new[] { "MainMenuPanel/Hangar", "TopPanel/Coins/Add", "ShopScreen/ChestsButton" })
        {
            // Only the output written by this tap is searched, so a click logged by an earlier
            // button cannot pass the check.
            var before = run.Output.Length;
            run.Do("tap " + button);
            Assert.Contains("Sound: Click", run.Output.Substring(before));
        }
    }
}
