using System;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

/// <summary>
/// Runs each action added to it once its delay (in milliseconds) has passed, with its state, on
/// the context it was added from.
/// </summary>
public class DelayedActionList
{
    public void Add((int Delay, Func<object, Task> Action, object State) delayedAction)
    {
        Run(delayedAction).Forget();
    }

    private static async Task Run((int Delay, Func<object, Task> Action, object State) delayedAction)
    {
        await Task.Delay(delayedAction.Delay);
        await delayedAction.Action(delayedAction.State);
    }
}
