/*
 * Lists invoices for a set of items, optionally limited to one customer or excluding one, and to a
 * unit of measure. These values are copied into the filter on each search. Opening an invoice is
 * handed to a weakly held parent view model.
 */
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.Interfaces;

namespace OMS.ViewModels.Item.DetailedPanels
{
    public class SalePriceHistoryListViewModel : ListViewModel<ItemInvoiceDto, ItemInvoiceFilterModel, ItemInvoiceDto>
    {
        private WeakReferenceEx<IItemSalesHistoryViewModel> _parentViewModel;

        public SalePriceHistoryListViewModel(ViewParams viewParams, ItemService service, NavigationManager navigationManager, Messenger messenger)
        : base(viewParams, service, navigationManager, messenger)
        {
            
        }
        public DelegateCommand OpenInvoiceCommand => GetCommand<DelegateCommand, long?>(() => OpenInvoiceCommand, OpenInvoice);

        public List<long> ItemIds { get; set; }

        public long? CustomerId { get; set; }
        public long? ExcludeCustomerId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public IItemSalesHistoryViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IItemSalesHistoryViewModel>(value);
        }

        public override string NoItemsMessage => OMS.Resources.Dictionary.l_noOrders;

        /// <summary>
        /// The parent must be set, since it is dereferenced without a check.
        /// </summary>
        private void OpenInvoice(long? id)
        {
            ParentViewModel.ShowInvoiceQuickView(id);
        }
        /// <summary>
        /// Materializes the results once and trims one trailing slash from each display name in
        /// place. Example: "INV 12/" becomes "INV 12", while "A//" keeps one slash.
        /// </summary>
        protected override IEnumerable<ItemInvoiceDto> MapSearchResultToItems(IEnumerable<ItemInvoiceDto> items)
        {
            var models = items as ItemInvoiceDto[] ?? items.ToArray();
            foreach (var detail in models)
            {
                if (detail.DisplayName.EndsWith("/"))
                {
                    detail.DisplayName = detail.DisplayName.Remove(detail.DisplayName.Length - 1);
                }
            }

            return models;
        }

        /// <summary>
        /// Runs the base setup first, then overwrites the item, customer, excluded customer and
        /// unit filters with the current property values.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.ItemIds = ItemIds;
            Filter.CustomerId = CustomerId;
            Filter.ExcludeCustomerId = ExcludeCustomerId;
            Filter.UnitOfMeasureId = UnitOfMeasureId;
        }

        /// <summary>
        /// Does nothing, so the filter values set in ApplySearchParams are not reset here.
        /// </summary>
        protected override Task ClearFilter()
        {
            return Task.CompletedTask;
        }
    }
}
