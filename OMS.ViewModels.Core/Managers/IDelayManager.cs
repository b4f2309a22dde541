/*
 * Runs an action or async function after a delay of 500 by default; the async form can forget the
 * function.
 */
using System;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Managers
{
    public interface IDelayManager
    {
        Task DelayedCall(Action func, int delay = 500);
        Task DelayedCall(Func<Task> func, bool forgetFunc = true, int delay = 500);
    }
}
