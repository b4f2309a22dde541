/*
 * A detail panel that hosts a price sheets list and feeds it the panel's load model as its filter.
 * On first use the child list is switched to list view and initialized; on later loads it is only
 * refreshed. Clearing empties the list's items, and destroying tears the child down and drops the
 * reference.
 */
namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels
{
    using MireDex.Client.Utils;
    using OMS.Models.Shared.Crm.Inventory;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Validation;

    using OMS.ViewModels.Core.Navigation;

    public class CRMInventoryOfferViewPriceSheetsPanelViewModel : DetailedPanelViewModel<CRMInventoryOfferLoadPriceSheetInfosModel>
    {
        public CRMInventoryOfferViewPriceSheetsPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            CRMInventoryOfferViewPriceSheetsListViewModel opportunitiesListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            OpportunitiesListViewModel = opportunitiesListViewModel;
        }

        public CRMInventoryOfferViewPriceSheetsListViewModel OpportunitiesListViewModel { get; set; }

        protected override void InitData(CRMInventoryOfferLoadPriceSheetInfosModel param)
        {
            // The filter is assigned before Initialize or RefreshData so that the load uses the
            // new parameter.
            OpportunitiesListViewModel.Filter = param;
            if (OpportunitiesListViewModel.IsInitialized)
            {
                OpportunitiesListViewModel.RefreshData();
            }
            else
            {
                // The view mode is set before Initialize, so the first load already runs in list
                // view.
                OpportunitiesListViewModel.ViewMode = Core.Base.Enums.ViewMode.ListView;
                OpportunitiesListViewModel.Initialize();
            }
        }

        protected override void ClearDataInternal()
        {
            // Null-conditional access because DestroyInternal sets the child list to null.
            OpportunitiesListViewModel?.Items?.Clear();
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            // After the base teardown, the child is destroyed and the reference cleared, so later
            // clears skip it instead of touching a destroyed list.
            if (OpportunitiesListViewModel != null)
            {
                OpportunitiesListViewModel.Destroy();
                OpportunitiesListViewModel = null;
            }
        }
    }
}
