/*
 * Lists the offers of whichever customer is selected in the parent opportunities tab. `CustomerId`
 * is read live from the parent's `SelectedModel`, announced before each reload and copied into the
 * filter as the search key. Each result becomes an item view model with its files wrapped in
 * attach-file view models whose parent is this list. The edit command loads the full offer for the
 * selected row and shows it in the edit-offer panel of the parent's own parent.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Filter.Crm;
using OMS.Remote;
using OMS.Remote.Services;
using OMS.Remote.Services.Crm;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.CrmInventoryOverview
{
    public class CrmInventoryOverviewOpportunitiesOfferListViewModel : ListViewModel<CRMInventoryOfferItemOverviewDto, CRMInventoryOfferOpportunityFilter, CrmInventoryOverviewOpportunitiesOfferItemViewModel>
    {
        private readonly CRMInventoryService _crmInventoryService;
        private WeakReferenceEx<CrmInventoryOverviewOpportunitiesTabViewModel> _parentViewModel;

        public CrmInventoryOverviewOpportunitiesOfferListViewModel(ViewParams viewParams,
            CRMInventoryService crmInventoryService,
            NavigationManager navigationManager,
            Messenger messenger) : base(viewParams, crmInventoryService, navigationManager, messenger)
        {
            // Kept in a field as well as passed to the base class, because `OpenEditOfferPanel`
            // needs the CRM-specific `LoadInventoryOffer` call.
            _crmInventoryService = crmInventoryService;
        }
        public DelegateCommand OpenEditOfferPanelCommand => GetCommand(() => OpenEditOfferPanelCommand, OpenEditOfferPanel, null);
        public CrmInventoryOverviewOpportunitiesTabViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CrmInventoryOverviewOpportunitiesTabViewModel>(value);
        }
        /// <summary>
        /// Null when no parent is set or the parent has no selected row.
        /// </summary>
        public long? CustomerId => ParentViewModel?.SelectedModel?.Id;

        protected override IEnumerable<CrmInventoryOverviewOpportunitiesOfferItemViewModel> MapSearchResultToItems(IEnumerable<CRMInventoryOfferItemOverviewDto> items)
        {
            foreach (var x in items)
            {
                var viewModel = DependencyLocatorBase.Resolve<CrmInventoryOverviewOpportunitiesOfferItemViewModel>();
                viewModel.Model = x;
                // When the DTO has no file list, `Files` is null rather than empty.
                viewModel.Files = x.Files?.Select(x =>
                {
                    var fileItemViewModel = DependencyLocatorBase.Initialize<AttachFileViewModel>();
                    // Every file view model gets this list as its parent and is built through
                    // `Initialize` rather than `Resolve`.
                    fileItemViewModel.ParentViewModel = this;
                    fileItemViewModel.Model = x;
                    return fileItemViewModel;
                }).ToList();
                yield return viewModel;
            }
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            // Raised before the reload so bindings show the customer currently selected in the
            // parent, not a stale one.
            RaisePropertyChanged(() => CustomerId, force: true);
            await base.RefreshDataInternal(externalRefresh);
        }

        protected override void ApplySearchParams()
        {
            // Without a customer the filter's CustomerId is reset, so the earlier
            // customer's offers are not searched again.
            Filter.CustomerId = CustomerId.GetValueOrDefault();
        }

        private async void OpenEditOfferPanel()
        {
            // The full offer is fetched by the selected row's Id and awaited before the panel is
            // opened with it.
            var offer = await _crmInventoryService.LoadInventoryOffer(SelectedModel.Id.Value);
            // The offer opens in the overview's edit-offer panel; without the parent screen
            // nothing is shown.
            ParentViewModel?.ParentViewModel?.EditOfferPanel?.Show(offer);
        }
    }
}
