/*
 * Registers item screens and their support with the container: pricing and price history view
 * models, init managers, detailed panels, bulk price update view models, scan log services, item
 * mappers, the archive item manager behind IArchiveItemManager, and the company master settings
 * service with a shared MessageBroker.
 */
using MireDex.Common.IoC;
using OMS.ViewModels.Item.Dialogs;
using OMS.ViewModels.Item.Pricing;
using OMS.ViewModels.Item.ItemPriceHistory;
using OMS.Remote.Services.Item.ScanItems;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Managers;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Mappers;
using OMS.ViewModels.ArchiveItem;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class ItemModule : IIocModule
{
    public void Register(Container container)
    {
        //Pricing
        container.Register<ItemPriceHistoryViewModel>();
        container.Register<ItemPricingConflictsViewModel>();

        container.Register<ItemInitManager>();
        container.Register<ItemEditInitManager>();

        // Carton CBM rule and detailed panel view models are registered by concrete class with the
        // container's default lifestyle.
        container.Register<CartonCBMRuleViewModel>();
        container.Register<BulkItemsUpdateDetailedPanelViewModel>();
        container.Register<ItemQuickViewDetailedPanelViewModel>();
        container.Register<ScanItemsDetailedPanelViewModel>();
        container.Register<ItemListDetailedPanelViewModel>();

        container.Register<BulkPriceUpdateViewModel>();
        container.Register<BulkPriceUpdateItemViewModel>();
        container.Register<BulkPriceUpdateItemPricingViewModel>();

        // ScanLogService and ShippingScanLogService are separate concrete registrations, so a
        // consumer gets whichever class it names.
        container.Register<ScanLogService>();
        container.Register<ShippingScanLogService>();
        container.Register<ItemRelatedItemMapper>();
        container.Register<ItemSubstitutedItemMapper>();
        container.Register<ArchiveItemToNewItemMapper>();
        // Archive item logic is requested through IArchiveItemManager, while
        // ArchiveItemToNewItemMapper above is resolved by its own class.
        container.Register<IArchiveItemManager, ArchiveItemManager>();
        // Item editor: company master settings for non-inventory items and the broker its
        // settings-edited messages are registered with (one broker for the whole program).
        container.Register<OMS.Remote.Services.CompanyMasterSettingsService>();
        container.RegisterSingleton<OMS.Utils.MessageBroker>();
    }
}
