using System;
using Notifications;
using SeltaRia.Core;
using UI;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    private static GameRun OpenShop(ShopTab tab)
    {
        var run = new GameRun();
        run.Do("wait 5");
        var dispatcher = (INotificationDispatcher)DIContainer.Resolve(typeof(INotificationDispatcher));
        dispatcher.dispatch(NotificationType.ShowDialog,
            new ShowDialogNotificationParams { ViewName = ViewName.ShopScreen, Options = DialogCreationOptions.None, Data = new object[] { tab } });
        run.Do("wait 0.5");
        return run;
    }

    [Fact]
    public void Explore()
    {
        using var run = OpenShop(ShopTab.Tanks);
        Console.Error.WriteLine(run.Show());
        run.Do("tap ShopScreen/ChestsButton");
        Console.Error.WriteLine(run.Show());
        run.Do("tap ShopScreen/BankButton");
        Console.Error.WriteLine(run.Show());
        Console.Error.WriteLine(run.Output);
    }
}
