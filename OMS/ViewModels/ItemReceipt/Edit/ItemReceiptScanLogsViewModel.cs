/*
 * Loads the scan logs of one item receipt for one search term when the view initializes. The term
 * and the receipt id are read from ViewParams, the search is limited to item receipt entities, and
 * every match is asked for in a single page. The result is published through Logs, whose setter
 * raises a property change notification.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// The scan logs of the receipt being scanned, for the term scanned, as the receipt scan's
    /// "View logs" hands them under ScanLogSelectedSearchTerm and ScanLogSelectedReceiptId.
    /// </summary>
    public class ItemReceiptScanLogsViewModel : BaseViewModel
    {
        private readonly ScanLogService _scanLogService;
        private IList<ScanLogDto> _logs;

        public ItemReceiptScanLogsViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ScanLogService scanLogService)
            : base(navigationManager, messenger, viewParams)
        {
            _scanLogService = scanLogService;
        }

        public IList<ScanLogDto> Logs { get => _logs; private set => SetProperty(() => Logs, ref _logs, value); }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // When the receipt id param is missing or not a long, EntityIds is left null rather
            // than holding an id.
            Logs = await _scanLogService.Search(new ScanItemsFilterModel
            {
                Search = ViewParams.Get<string>(ViewParamKey.ScanLogSelectedSearchTerm),
                EntityIds = ViewParams[ViewParamKey.ScanLogSelectedReceiptId] is long receiptId ? [receiptId] : null,
                EntityType = BusinessObjectType.ItemReceipt,
                Skip = 0,
                Take = int.MaxValue
            });
            return true;
        }
    }
}
