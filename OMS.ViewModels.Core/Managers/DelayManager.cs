/*
 * Runs a callback after a delay, 500 ms by default.
 */
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Core.Managers
{
    public class DelayManager : IDelayManager
    {
        public async Task DelayedCall(Action func, int delay = 500)
        {
            await Task.Delay(delay);

            func.Invoke();
        }

        public async Task DelayedCall(Func<Task> func, bool forgetFunc = true, int delay = 500)
        {
            await Task.Delay(delay);

            // With forgetFunc the task completes once the callback has been started. Otherwise it
            // awaits the callback, so the callback's exceptions reach the caller.
            if (forgetFunc)
            {
                func.Invoke().Forget();
            }
            else
            {
                await func.Invoke();
            }
        }
    }
}
