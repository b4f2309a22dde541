/*
 * Runs an async operation under a tag in the shared command execution manager. If the manager
 * reports that the tag cannot execute, RunOnce returns false without running it. Otherwise the tag
 * is marked running, and it is marked finished in a finally block even when the operation throws.
 */
using OMS.ViewModels.Core.Managers;

namespace OMS.ViewModels.SaleOrder.Managers.Helpers
{
    public class SaveExecutionGuard
    {
        private readonly CommandExecutionManager _commandExecutionManager;

        public SaveExecutionGuard(CommandExecutionManager commandExecutionManager)
        {
            _commandExecutionManager = commandExecutionManager;
        }

        public bool CanStart(string tag)
            => _commandExecutionManager.CheckCommandCanExecute(tag);

        public async Task<bool> RunOnce(string tag, Func<Task<bool>> operation)
        {
            if (!CanStart(tag))
            {
                return false;
            }

            _commandExecutionManager.SetCommandRunning(tag);
            try
            {
                return await operation();
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished(tag);
            }
        }
    }
}
