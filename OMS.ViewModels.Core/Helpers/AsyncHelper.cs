using System;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// Runs asynchronous work to its end from code that cannot await.
    /// </summary>
    public static class AsyncHelper
    {
        private static readonly JoinableTaskFactory Factory = new(new JoinableTaskContext());

        public static void RunSync(Func<Task> work)
        {
            Factory.Run(work);
        }
    }
}
