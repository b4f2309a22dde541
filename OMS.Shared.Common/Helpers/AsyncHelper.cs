/*
 * Blocks the caller until an async delegate finishes, then returns its result or rethrows its
 * exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.Shared.Common.Helpers
{
    public static class AsyncHelper
    {
        private static readonly TaskFactory _myTaskFactory = new TaskFactory(CancellationToken.None,
            TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);

        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            // StartNew on the default scheduler runs func on a thread-pool thread, away from the
            // caller's synchronization context. GetResult rethrows the original exception, not an
            // AggregateException.
            return _myTaskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            _myTaskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
        }
    }
}
