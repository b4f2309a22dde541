/*
 * Hosts a purchase-order history list inside a detailed panel. The panel model supplies brand and
 * customer ids, which are handed to the injected list view model. The list is then refreshed if it
 * has loaded before, or initialized if this is its first load. Destroying the panel also destroys
 * the list and drops the reference, so the panel owns the list's lifetime.
 */
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Crm.DetailedPanels.Models;

using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Crm.DetailedPanels;

public class BrandCustomerPoHistoryListDetailedPanelViewModel : DetailedPanelViewModel<BrandCustomerPoHistoryListDetailedPanelModel>
{
    public BrandCustomerPoHistoryListDetailedPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        BrandCustomerPoHistoryListViewModel poHistoryListViewModel) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
        PoHistoryListViewModel = poHistoryListViewModel;
    }

    /// <summary>
    /// Gets or sets the BrandCustomerPoHistoryListViewModel for the detailed panel.
    /// </summary>
    public BrandCustomerPoHistoryListViewModel PoHistoryListViewModel { get; private set; }



    protected override void InitData(BrandCustomerPoHistoryListDetailedPanelModel param)
    {
        // A null param sets both selections to null rather than keeping the previous panel's ids.
        PoHistoryListViewModel.SelectedBrandIds = param?.BrandIds;
        PoHistoryListViewModel.SelectedCustomerIds = param?.CustomerIds;

        // The ids are assigned before either branch so whichever load runs next sees the new
        // selection.
        if (PoHistoryListViewModel.IsInitialized)
        {
            PoHistoryListViewModel.RefreshData();
        }
        else
        {
            PoHistoryListViewModel.Initialize();
        }
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (PoHistoryListViewModel != null)
        {
            PoHistoryListViewModel.Destroy();
            // Clearing the reference means a second DestroyInternal call skips the list instead of
            // destroying it twice.
            PoHistoryListViewModel = null;
        }
    }
}
