/*
 * Registers the CRM and inventory-overview screens: brand-customer and price-sheet lists, offer
 * catalogs with their dialogs, bulk-pricing and PO-history panels, and the offers and
 * opportunities tabs. It also registers the inventory services and an email sender manager. Every
 * entry is a concrete type under the container's default lifestyle, so each resolution builds a
 * new instance with constructor dependencies supplied by the container.
 */
using MireDex.Common.IoC;
using OMS.Remote.Services.Crm;
using OMS.ViewModels.Crm;
using OMS.ViewModels.Crm.DetailedPanels;
using OMS.ViewModels.Crm.Managers;
using OMS.ViewModels.CrmInventoryOverview;
using OMS.ViewModels.CrmInventoryOverview.DetailedPanels;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;
using OMS.ViewModels.CrmInventoryOverview.Helpers;
using SimpleInjector;

namespace OMS.Locators.Modules
{
    public class CrmModule : IIocModule
    {
        public void Register(Container container)
        {
            container.Register<CrmBrandCustomersItemViewModel>();

            container.Register<CrmViewPriceSheetsListViewModel>();
            container.Register<MultiRecipientEmailSenderManager>();

            container.Register<CRMInventoryOfferViewPriceSheetsPanelViewModel>();
            container.Register<CRMInventoryOfferViewPriceSheetsListViewModel>();
            container.Register<CRMInventoryOfferViewPriceSheetsListItemViewModel>();

            // Both inventory services use the default lifestyle too, so under the transient
            // default every view model depending on them receives its own service instance.
            container.Register<CRMInventoryService>();
            container.Register<CrmInventoryReportService>();
            container.Register<CrmInventoryOverviewItemsTabViewModel>();
            container.Register<CrmInventoryOverviewItemsTabItemViewModel>();

            container.Register<SavedCatalogItemsTabViewModel>();
            container.Register<SavedCatalogsViewModel>();

            // Confirmation and editing dialogs of the catalog workflow; CreateCatalogOfferRateRule
            // is registered among them as a concrete class without an interface.
            container.Register<ConfirmCatalogActionDialogViewModel>();
            container.Register<CatalogCreatedDialogViewModel>();
            container.Register<LotDetailsDialogViewModel>();
            container.Register<UpdatePricingConfirmationDialogViewModel>();
            container.Register<SavePriceChangesDialogViewModel>();
            container.Register<CreateCatalogOfferRateRule>();
            container.Register<CreateOfferCatalogDialogViewModel>();
            container.Register<DuplicateOfferCatalogDialogViewModel>();
            container.Register<EditLotsDialogViewModel>();
            container.Register<IncludeIncomingPosDialogViewModel>();
            container.Register<AddCatalogItemsDialogViewModel>();
            container.Register<RefreshCatalogPricingConfirmationDialogViewModel>();
            container.Register<UpdateItemMasterConfirmationDialogViewModel>();

            // Detailed panels for bulk pricing and PO history, with the PO history list registered
            // as a separate type.
            container.Register<BulkPricingDetailedPanelViewModel>();
            container.Register<CRMInventoryOfferPoHistoryListDetailedPanelViewModel>();
            container.Register<CRMInventoryOfferPoHistoryListViewModel>();

            // The offers and opportunities tabs each register their tab, list and item view
            // models.
            container.Register<CrmInventoryOverviewOffersTabViewModel>();
            container.Register<CRMInventoryOverviewOfferListItemViewModel>();
            container.Register<CrmInventoryOverviewOffersCustomersViewModel>();

            container.Register<CrmInventoryOverviewOpportunitiesTabViewModel>();
            container.Register<CRMInventoryOverviewOpportunityCustomerItemViewModel>();
            container.Register<CrmInventoryOverviewOpportunitiesOfferListViewModel>();
            container.Register<CrmInventoryOverviewOpportunitiesOfferItemViewModel>();
        }
    }
}
