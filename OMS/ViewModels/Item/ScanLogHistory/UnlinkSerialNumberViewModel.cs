/*
 * Backs a dialog that unlinks a serial number. The serial comes from the view parameters, and the
 * order linked to it is fetched during initialization. Save asks the scan log service to unlink
 * the serial and closes the dialog with true only when that succeeds. Cancel closes with false,
 * and the order can be opened as a transaction.
 */
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Item.ScanLogHistory
{
    public partial class UnlinkSerialNumberViewModel : BaseViewModel
    {
        private readonly ScanLogService _scanLogService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private string _serialNumber;
        private NameDto _order;

        public UnlinkSerialNumberViewModel(
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            ScanLogService scanLogService,
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(navigationManager, messenger, viewParams)
        {
            _scanLogService = scanLogService;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public DelegateCommand CancelDialogCommand => GetCommand<BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand => GetAsyncCommand(() => SaveDialogCommand, SaveDialog);

        public DelegateCommand OpenTransactionCommand => GetCommand<NameDto>(() => OpenTransactionCommand, OpenTransaction);

        public string SerialNumber => _serialNumber;

        public NameDto Order => _order;

        protected override void InitViewParamsInternal()
        {
            // Read without a presence check, unlike other views that test HasValue first.
            _serialNumber = ViewParams.Get<string>("InputParameter");
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Fetched once at initialization, so Order does not follow later changes.
            _order = await _scanLogService.GetOrderBySerialNumberAsync(SerialNumber);

            return true;
        }

        private void OpenTransaction(NameDto item)
        {
            // Only the type and id are passed; the two remaining arguments are null.
            _transactionNavigationHelper.OpenTransaction(item.BusinessObjectType, item.Id, null, null);
        }

        private async Task<bool> SaveDialog(BaseDialogContent dialog)
        {
            // A false result leaves the dialog open and reports false to the command.
            var result = await _scanLogService.UnlinkSerialNumberAsync(SerialNumber);
            if (result == false)
            {
                return false;
            }

            // With a null dialog the unlink has still happened, but no result is set.
            dialog?.DialogContainer.SetResult(true);

            return true;
        }

        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(false);
        }
    }
}
