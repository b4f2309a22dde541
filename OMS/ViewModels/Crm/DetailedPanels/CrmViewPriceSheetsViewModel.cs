/*
 * Hosts a price-sheet opportunities list inside a detailed panel. The panel model supplies a brand
 * id and brand customers, whose ids are projected into a list and handed to the injected list view
 * model before it loads. On first use the list is switched to the mode without a search panel and
 * initialized; later calls only refresh it. Destroying the panel destroys the list and clears the
 * reference.
 */
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Crm.DetailedPanels.Models;
using OMS.ViewModels.Crm.Opportunities;

using OMS.Utils.Helpers.Messenger;
using System.Linq;

namespace OMS.ViewModels.Crm.DetailedPanels;

public class CrmViewPriceSheetsViewModel : DetailedPanelViewModel<CrmViewPriceSheetsPanelModel>
{
    public CrmViewPriceSheetsViewModel(
        IValidationManager validationManager, 
        ViewParams viewParams, 
        NavigationManager navigationManager, 
        Messenger messenger, 
        CrmViewPriceSheetsListViewModel opportunitiesListViewModel) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        OpportunitiesListViewModel = opportunitiesListViewModel;
    }

    /// <summary>
    /// Gets or sets the CrmViewPriceSheetsListViewModel for the detailed panel.
    /// </summary>
    public CrmViewPriceSheetsListViewModel OpportunitiesListViewModel { get; set; }



    protected override void InitData(CrmViewPriceSheetsPanelModel param)
    {
        OpportunitiesListViewModel.SelectedBrandId = param?.BrandId;
        // Every brand customer must carry an Id, since .Value on an empty Id throws. A null model
        // or null customer list yields null rather than an empty list.
        OpportunitiesListViewModel.SelectedCustomerIds = param?.BrandCustomers?.Select(x => x.Id!.Value)?.ToList();

        if (OpportunitiesListViewModel.IsInitialized)
        {
            OpportunitiesListViewModel.RefreshData();
        }
        else
        {
            // The view mode is set only on first use and before Initialize, so the list starts
            // without its search panel.
            OpportunitiesListViewModel.ViewMode = ViewMode.NoSearchPanel;
            OpportunitiesListViewModel.Initialize();
        }
    }

    #region Base class members

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (OpportunitiesListViewModel != null)
        {
            OpportunitiesListViewModel.Destroy();
            OpportunitiesListViewModel = null;
        }
    }
    #endregion Base class members
}
