/*
 * Lists point-of-sale orders kept offline, loading them through the offline sale orders service
 * and showing the results unchanged. Each search forces the filter's IsSynced flag to false, and
 * each load reports to the parent point-of-sale view whether any orders came back. Two async
 * commands print the selected order as a regular or a gift receipt through the sale order print
 * service.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Client.Data.Filters;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Offline;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleOfflineOrdersListViewModel : ListViewModel<NameDateDtoEx<SaleOrderModel>, OfflineSaleOrderFilter, NameDateDtoEx<SaleOrderModel>>
    {
        private WeakReferenceEx<PointOfSaleGeneralViewModel> _parentViewModel;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        public PointOfSaleOfflineOrdersListViewModel(ViewParams viewParams, OfflineSaleOrdersService service, NavigationManager navigationManager, Messenger messenger, SaleOrderPrintService saleOrderPrintService) : base(viewParams, service, navigationManager, messenger)
        {
            _saleOrderPrintService = saleOrderPrintService;
        }
        public SimpleAsyncDelegateCommand PrintReceiptCommand => GetAsyncCommand(() => PrintReceiptCommand, PrintReceipt);
        public SimpleAsyncDelegateCommand PrintGiftReceiptCommand => GetAsyncCommand(() => PrintGiftReceiptCommand, PrintGiftReceipt);

        public PointOfSaleGeneralViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<PointOfSaleGeneralViewModel>(value); }

        /// <summary>
        /// Search results already have the item type, so they pass through without wrapping.
        /// </summary>
        protected override IEnumerable<NameDateDtoEx<SaleOrderModel>> MapSearchResultToItems(IEnumerable<NameDateDtoEx<SaleOrderModel>> items)
        {
            return items;
        }

        protected override void ApplySearchParams()
        {
            // Set before the base call, so the filter that the base applies always carries
            // IsSynced false, overriding any earlier value.
            Filter.IsSynced = false;
            base.ApplySearchParams();
        }
        protected override async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
        {
            // Awaited first so that NoItems reflects this load. When no parent is set, the flag is
            // simply not reported.
            await base.LoadInternal(concat, isSearch, forceLoader);
            if (ParentViewModel != null)
            {
                ParentViewModel.CanViewOfflineOrders = !NoItems;
            }
        }
        /// <summary>
        /// Prints the receipt of the selected offline order from the order it holds; nothing is
        /// printed without a selection.
        /// </summary>
        private async Task PrintReceiptInternal(bool isGiftReceipt)
        {
            var order = SelectedModel?.Model;
            if (order == null)
            {
                return;
            }

            // The order supplies both the header and its own OrderItems. The first argument is
            // passed as null, and isPos is fixed to true.
            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, order, order.OrderItems, isGiftReceipt: isGiftReceipt, isPos: true);
        }

        private async Task PrintReceipt()
        {
            await PrintReceiptInternal(false);
        }
        private async Task PrintGiftReceipt()
        {
            await PrintReceiptInternal(isGiftReceipt: true);
        }
    }
}
