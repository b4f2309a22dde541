using MireDex.Client.ViewModels;
using OMS.ViewModels.Core.Managers;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// The cost the item receipt's "set list cost" dialog asks for; the receipt applies Result to
    /// the selected lines when the dialog is confirmed.
    /// </summary>
    public class ItemReceiptSetItemsCostViewModel : NotificationObject
    {
        private readonly CommandExecutionManager _commandExecutionManager;
        private decimal? _result;

        public ItemReceiptSetItemsCostViewModel(CommandExecutionManager commandExecutionManager)
        {
            _commandExecutionManager = commandExecutionManager;
        }

        public decimal? Result
        {
            get => _result;
            set
            {
                _result = value;
                RaisePropertyChanged(() => Result);
            }
        }
    }
}
