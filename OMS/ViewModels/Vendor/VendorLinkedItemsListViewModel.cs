/*
 * Paged list of the items linked to one vendor. Before each search the filter gets this list's
 * VendorId and is set to convert to purchase-order units. Each result model is wrapped in a
 * freshly resolved row view model whose parent is this list. The item quick view is handed two
 * levels up, to the panel in ParentViewModel and then to that panel's parent, and does nothing if
 * either is null. The panel is held through a weak reference, so this list does not keep it alive.
 */
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.VendorItems;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Vendor.DetailedPanels;

namespace OMS.ViewModels.Vendor
{
    public class VendorLinkedItemsListViewModel : ListViewModel<LinkedItemVendorModel, VendorItemFilterModel, VendorItemsListInfoViewModel>
    {
        private bool _selectAll;
        private WeakReferenceEx<VendorLinkedItemsPanelViewModel> _parentViewModel;

        public VendorLinkedItemsListViewModel(ViewParams viewParams, VendorItemsService service,
            NavigationManager navigationManager, Messenger messenger) : base(viewParams, service, navigationManager, messenger)
        {
        }

        public DelegateCommand OpenItemQuickViewCommand => GetCommand<DelegateCommand, long?>(
            () => OpenItemQuickViewCommand,
            OpenItemQuickView,
            null);
        
        /// <summary>
        /// Must be set before a search runs, because ApplySearchParams copies it into the filter;
        /// left unset it stays 0.
        /// </summary>
        public long VendorId { get; set; }
        
        public VendorLinkedItemsPanelViewModel ParentViewModel
        {
            // Null if the panel was never set or has been collected.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<VendorLinkedItemsPanelViewModel>(value);
        }

        public bool SelectAll => _selectAll;


        protected override IEnumerable<VendorItemsListInfoViewModel> MapSearchResultToItems(
            IEnumerable<LinkedItemVendorModel> items)
        {
            // Deferred with yield: a row view model is resolved only when the caller enumerates,
            // and enumerating twice creates new rows each time.
            foreach (var item in items)
            {
                var viewModel = DependencyLocatorBase.Initialize<VendorItemsListInfoViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = item;
                yield return viewModel;
            }
        }

        protected override void ApplySearchParams()
        {
            Filter.VendorId = VendorId;
            Filter.ConvertToPurchaseOrderUom = true;
        }

        private void OpenItemQuickView(long? id)
        {
            // Null-conditional chain: with no panel, or a panel without a parent, the call is
            // skipped and id is not used.
            ParentViewModel?.ParentViewModel?.OpenItemQuickView(id);
        }
    }
}
