/*
 * Backs a list of customer order history rows that come from the invoice service and are shown
 * without change. Before each search, the selected brand ids, customer ids and inventory offer
 * group id are copied onto the filter. The open command passes the chosen invoice id to the
 * transaction navigation helper.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.SaleOrder;
using OMS.Remote.Services.Invoice;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder.DetailedPanels
{
    public class InvoiceHistoryListViewModel : ListViewModel<CustomerOrderHistoryListItemDto, CustomerOrderHistoryFilter, CustomerOrderHistoryListItemDto>
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        public InvoiceHistoryListViewModel(ViewParams viewParams, InvoiceService invoiceService, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper)
            : base(viewParams, invoiceService, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public DelegateCommand OpenInvoiceCommand =>
            GetCommand<DelegateCommand, long>(() => OpenInvoiceCommand, OpenInvoice);

        public IList<long> SelectedBrandIds { get; set; }
        public IList<long> SelectedCustomerIds { get; set; }

        public Guid? InventoryOfferGroupId { get; set; }

        /// <summary>
        /// Search results already have the row type, so no mapping is needed and the sequence is
        /// returned as it came in.
        /// </summary>
        protected override IEnumerable<CustomerOrderHistoryListItemDto> MapSearchResultToItems(IEnumerable<CustomerOrderHistoryListItemDto> items)
        {
            return items;
        }

        private void OpenInvoice(long invoiceId)
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, invoiceId);
        }

        protected override void ApplySearchParams()
        {
            // The base step runs first, and the three selections are then written onto the same
            // filter. A null selection is passed on as null.
            base.ApplySearchParams();

            Filter.BrandIds = SelectedBrandIds;
            Filter.CustomerIds = SelectedCustomerIds;
            Filter.InventoryOfferGroupId = InventoryOfferGroupId;
        }
    }
}
