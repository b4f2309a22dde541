/*
 * Hosts the purchase-order history list inside a detail panel, handing the panel's filter
 * parameter to that list and then starting or refreshing it.
 */
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels;

public class CRMInventoryOfferPoHistoryListDetailedPanelViewModel : DetailedPanelViewModel<OMS.Models.Shared.Filter.Crm.CRMInventoryOfferPoHistoryFilter>
{
    public CRMInventoryOfferPoHistoryListDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, CRMInventoryOfferPoHistoryListViewModel poHistoryListViewModel)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        PoHistoryListViewModel = poHistoryListViewModel;
    }

    public CRMInventoryOfferPoHistoryListViewModel PoHistoryListViewModel { get; private set; }

    /// <summary>
    /// The first call initializes the list; later calls keep the same list and refresh it with the
    /// new Params, which are set before either path.
    /// </summary>
    protected override void InitData(OMS.Models.Shared.Filter.Crm.CRMInventoryOfferPoHistoryFilter param)
    {
        PoHistoryListViewModel.Params = param;
        if (PoHistoryListViewModel.IsInitialized)
        {
            PoHistoryListViewModel.RefreshData();
        }
        else
        {
            PoHistoryListViewModel.Initialize();
        }
    }

    /// <summary>
    /// Destroys the owned list after the base cleanup and clears the reference, so a repeated
    /// destroy finds null and does nothing.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        
        PoHistoryListViewModel?.Destroy();
        PoHistoryListViewModel = null;
    }
}
