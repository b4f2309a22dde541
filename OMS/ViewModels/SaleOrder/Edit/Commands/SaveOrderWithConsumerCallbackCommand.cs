using System;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.SaleOrder.Edit.Commands
{
    /// <summary>
    /// Runs an order's save command and, once the order is saved, the consumer's callback.
    /// Result tells the consumer whether the order was saved.
    /// </summary>
    public class SaveOrderWithConsumerCallbackCommand
    {
        private readonly AsyncDelegateCommand<BaseChildControl> _saveCommand;
        private readonly Func<Task> _callback;

        public SaveOrderWithConsumerCallbackCommand(AsyncDelegateCommand<BaseChildControl> saveCommand, Func<Task> callback)
        {
            _saveCommand = saveCommand;
            _callback = callback;
        }

        public SaveOrderWithConsumerCallbackResult Result { get; private set; }

        /// <summary>
        /// Saves through the command (without a window, so none is closed); the callback runs only
        /// after a save that went through.
        /// </summary>
        public async Task SaveOrder()
        {
            var saved = await _saveCommand.ExecuteAsync(null);

            Result = new SaveOrderWithConsumerCallbackResult { OrderSaved = saved };

            if (saved && _callback != null)
            {
                await _callback();
            }
        }
    }

    /// <summary>
    /// Outcome of a SaveOrderWithConsumerCallbackCommand.
    /// </summary>
    public class SaveOrderWithConsumerCallbackResult
    {
        public bool OrderSaved { get; set; }
    }
}
