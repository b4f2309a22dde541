/*
 * Builds the CRM inventory screen out of tabs and side panels that are all injected through the
 * constructor, and controls when each is initialized, linked back to this screen, and torn down.
 * Initialization runs in a fixed order: every side panel is awaited, then the base, then each tab
 * receives this screen as its parent before its own Initialize runs. Two external signals lead to
 * reloads: offer-updated messages from the messenger and the Saved event of the e-mail panel.
 * Teardown destroys and clears the side panels and detaches the e-mail handler.
 */
using MireDex.Client.Utils;
using OMS.ViewModels.CrmInventoryOverview.DetailedPanels;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Crm.Inventory;
using OMS.ViewModels.Core.Base.Enums;
using System.Threading.Tasks;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.SaleOrder.DetailedPanels;
using OMS.ViewModels.Crm.DetailedPanels;

namespace OMS.ViewModels.CrmInventoryOverview;

/// <summary>
/// Host of the CRM inventory screen: owns the tabs, the saved catalogs host and the side panels,
/// and refreshes offers when one is updated elsewhere.
/// </summary>
public class CrmInventoryOverviewViewModel : BaseViewModel
{
    #region Backing Field

    private CrmInventoryOverviewTabMenu _selectedTabMenu;
    #endregion

    #region Constructors

    /// <summary>
    /// Only stores the injected instances; nothing is initialized or subscribed until
    /// InitializeInternal and AttachEvents run.
    /// </summary>
    public CrmInventoryOverviewViewModel(NavigationManager navigationManager,
        Messenger messenger, ViewParams viewParams,
        CrmInventoryOverviewItemsTabViewModel itemsTabViewModel,
        CrmInventoryOverviewOffersTabViewModel offersTabViewModel,
        CrmInventoryOverviewOpportunitiesTabViewModel opportunitiesTabViewModel,
        SavedCatalogsViewModel savedCatalogsHost,
        CRMInventoryCreateOfferDetailedPanelViewModel createOfferDetailedPanelViewModel,
        BulkPricingDetailedPanelViewModel bulkPricingDetailedPanelViewModel, CRMInventoryEditOfferDetailedPanelViewModel editOfferPanel,
        CRMInventoryOfferViewPriceSheetsPanelViewModel crmPriceSheetsViewModel, CRMInventoryOfferPoHistoryListDetailedPanelViewModel poHistoryViewModel,
        SoHistoryListDetailedPanelViewModel soHistoryViewModel,
        ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
        ItemVendorPriceHistoryDetailedViewModel itemVendorPriceHistoryDetailedViewModel,
        MultiRecipientEmailPanelViewModel multiRecipientEmailPanelViewModel)
        : base(navigationManager, messenger, viewParams)
    {
        // Crm Inventory Tabs
        ItemsTabViewModel = itemsTabViewModel;
        OffersTabViewModel = offersTabViewModel;
        OpportunitiesTabViewModel = opportunitiesTabViewModel;
        SavedCatalogsHost = savedCatalogsHost;
        CreateOfferDetailedPanelViewModel = createOfferDetailedPanelViewModel;
        BulkPricingDetailedPanelViewModel = bulkPricingDetailedPanelViewModel;
        EditOfferPanel = editOfferPanel;
        CrmPriceSheetsViewModel = crmPriceSheetsViewModel;
        PoHistoryViewModel = poHistoryViewModel;
        SoHistoryViewModel = soHistoryViewModel;
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
        PriceHistoryDetailedPanelViewModel = itemVendorPriceHistoryDetailedViewModel;
        MultiRecipientEmailPanelViewModel = multiRecipientEmailPanelViewModel;
    }

    #endregion

    #region Properties

    #region Commands

    #endregion

    // Crm Inventory Tabs
    public CrmInventoryOverviewItemsTabViewModel ItemsTabViewModel { get; set; }
    /// <summary>
    /// The event handlers reach into the offers and opportunities tabs, which is why they use
    /// null-conditional access on these properties.
    /// </summary>
    public CrmInventoryOverviewOffersTabViewModel OffersTabViewModel { get; set; }
    public CrmInventoryOverviewOpportunitiesTabViewModel OpportunitiesTabViewModel { get; set; }
    public SavedCatalogsViewModel SavedCatalogsHost { get; set; }
    public CRMInventoryCreateOfferDetailedPanelViewModel CreateOfferDetailedPanelViewModel { get; set; }
    public BulkPricingDetailedPanelViewModel BulkPricingDetailedPanelViewModel { get; set; }
    public CRMInventoryEditOfferDetailedPanelViewModel EditOfferPanel { get; set; }
    public CRMInventoryOfferViewPriceSheetsPanelViewModel CrmPriceSheetsViewModel { get; set; }
    public CRMInventoryOfferPoHistoryListDetailedPanelViewModel PoHistoryViewModel { get; set; }
    public SoHistoryListDetailedPanelViewModel SoHistoryViewModel { get; set; }
    
    public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }
    public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel { get; set; }
    /// <summary>
    /// AttachEvents subscribes to this panel's Saved event without a null check, so it must be set
    /// before events are attached.
    /// </summary>
    public MultiRecipientEmailPanelViewModel MultiRecipientEmailPanelViewModel { get; set; }

    public CrmInventoryOverviewTabMenu SelectedTabMenu
    {
        get { return _selectedTabMenu; }
    }

    #endregion

    #region Public

    /// <summary>
    /// Both overloads return the same empty key, so every request for this screen maps to one hash
    /// id whatever the parameters.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        return string.Empty;
    }

    #endregion

    #region Protected

    public override object GetHashId()
    {
        return string.Empty;
    }

    /// <summary>
    /// Returns true after every step completes; an exception from any awaited panel stops the
    /// sequence and leaves the later panels and tabs uninitialized.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        // Side panels are initialized one after another before the base, so they are ready before
        // the tabs are attached below.
        await CreateOfferDetailedPanelViewModel.Initialize();
        await BulkPricingDetailedPanelViewModel.Initialize();
        await EditOfferPanel.Initialize();
        await CrmPriceSheetsViewModel.Initialize();
        await PoHistoryViewModel.Initialize();
        await SoHistoryViewModel.Initialize();
        await ItemQuickViewDetailedPanel.Initialize();
        await PriceHistoryDetailedPanelViewModel.Initialize();
        await MultiRecipientEmailPanelViewModel.Initialize();
        
        await base.InitializeInternal();
        
        // Crm Inventory Tabs
        ItemsTabViewModel.ParentViewModel = this;
        // Only the items tab is awaited, so its initialization finishes before the other tabs
        // start.
        await ItemsTabViewModel.Initialize();
        OffersTabViewModel.ParentViewModel = this;
        // Called without await, so InitializeInternal continues and returns without waiting for
        // this tab to finish.
        OffersTabViewModel.Initialize();
        OpportunitiesTabViewModel.ParentViewModel = this;
        // Not awaited either; the opportunities tab keeps this parent only through a weak
        // reference.
        OpportunitiesTabViewModel.Initialize();
        // The parent is assigned to the host's List rather than to the host, because that is where
        // the parent reference is held.
        SavedCatalogsHost.List.ParentViewModel = this;
        // Also not awaited, so the method can return true before the saved catalogs finish
        // loading.
        SavedCatalogsHost.Initialize();

        return true;
    }

    protected override void DestroyInternal()
    {
        // Base teardown runs first; each panel is then destroyed and nulled, and the null checks
        // make a second call harmless.
        base.DestroyInternal();

        // Each panel is destroyed before its property is nulled, so Destroy always runs on a live
        // instance. None of the tabs or the saved catalogs host is destroyed in this method.
        if (SoHistoryViewModel != null)
        {
            SoHistoryViewModel.Destroy();
            SoHistoryViewModel = null;
        }    
        
        if (PoHistoryViewModel != null)
        {
            PoHistoryViewModel.Destroy();
            PoHistoryViewModel = null;
        }
        
        if (CrmPriceSheetsViewModel != null)
        {
            CrmPriceSheetsViewModel.Destroy();
            CrmPriceSheetsViewModel = null;
        }
        
        if (EditOfferPanel != null)
        {
            EditOfferPanel.Destroy();
            EditOfferPanel = null;
        }

        if (CreateOfferDetailedPanelViewModel != null)
        {
            CreateOfferDetailedPanelViewModel.Destroy();
            CreateOfferDetailedPanelViewModel = null;
        }

        if (BulkPricingDetailedPanelViewModel != null)
        {
            BulkPricingDetailedPanelViewModel.Destroy();
            BulkPricingDetailedPanelViewModel = null;
        }
        
        if (ItemQuickViewDetailedPanel != null)
        {
            ItemQuickViewDetailedPanel.Destroy();
            ItemQuickViewDetailedPanel = null;
        }
        
        if (PriceHistoryDetailedPanelViewModel != null)
        {
            PriceHistoryDetailedPanelViewModel.Destroy();
            PriceHistoryDetailedPanelViewModel = null;
        }

        if (MultiRecipientEmailPanelViewModel != null)
        {
            // The handler is removed before the panel is destroyed and the reference dropped, so a
            // late Saved event cannot reach this screen after teardown.
            MultiRecipientEmailPanelViewModel.Saved -= MultiRecipientEmailPanelViewModel_Saved;
            MultiRecipientEmailPanelViewModel.Destroy();
            MultiRecipientEmailPanelViewModel = null;
        }
    }
    
    protected override void AttachEvents()
    {
        base.AttachEvents();
        
        // Registered with this as owner, so any offer update sent through the messenger reloads
        // the opportunities offer list.
        Messenger.Register<CRMInventoryOfferDto>(EventMessageTypes.InventoryOfferUpdated, InventoryOfferUpdated, this);
        // This subscription has a matching removal in DestroyInternal; if AttachEvents ran after
        // that, this line would dereference the nulled panel.
        MultiRecipientEmailPanelViewModel.Saved += MultiRecipientEmailPanelViewModel_Saved;
    }
    #endregion

    #region Private

    #endregion

    #region Event Handlers
    
    /// <summary>
    /// The updated offer passed in is ignored; the whole offer list of the opportunities tab
    /// reloads instead.
    /// </summary>
    private void InventoryOfferUpdated(CRMInventoryOfferDto model)
    {
        // Null-conditional because the tab or its offer list may already be gone when a late
        // message arrives.
        OpportunitiesTabViewModel?.OpportunityOffersViewModel?.RefreshData();
    }

    /// <summary>
    /// After a price sheet is e-mailed, the offer's customer rows reload so they show the sent state.
    /// </summary>
    private void MultiRecipientEmailPanelViewModel_Saved(object sender, System.EventArgs e)
    {
        // Null-conditional for the same reason as the offer-update handler, since the tab or its
        // customer list may already be cleared when the event fires.
        OffersTabViewModel?.CustomersViewModel?.RefreshData();
    }

    #endregion
}
