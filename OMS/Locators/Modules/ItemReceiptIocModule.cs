/*
 * Registers what the item receipt screens resolve: mappers and services; list, edit, tab and
 * selection view models; a save response action; detailed panels and confirmation dialogs; and
 * scan, print preview and pallet views. It also registers the item master, dimension and
 * replenishment services and the action manager initializer. Most entries are concrete types. Four
 * are bound to interfaces, and DimensionDataService serves two of them.
 */
using MireDex.Common.IoC;
using OMS.Core.Managers.ActionManagerInitializers;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Helpers.Report;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.ViewModels.ItemReceipt;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.ItemReceipt.Edit.Actions;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;
using OMS.ViewModels.ItemReceipt.Pdf;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels.ItemReceiptItemWarehouseInfo;
using OMS.ViewModels.ItemReceipt.Edit.PrintPreview;
using OMS.ViewModels.ItemReceipt.UserDialog;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class ItemReceiptIocModule: IIocModule
{
    public void Register(Container container)
    {
        // Grouping here is only for reading, because the container resolves by type and the order
        // of these Register calls does not change what gets built.
        container.Register<ItemReceiptMapper>();
        container.Register<ItemReceiptItemMapper>();
        container.Register<ItemReceiptService>();
        container.Register<ItemReceiptItemService>();
        container.Register<ItemReceiptReportService>();
        container.Register<ItemReceiptPrintService>();

        // List, edit and tab view models are concrete registrations, so each is requested by its
        // class.
        container.Register<ItemReceiptListViewModel>();
        container.Register<ItemReceiptListItemViewModel>();
        container.Register<ItemReceiptViewModel>();
        container.Register<ItemReceiptItemViewModel>();
        container.Register<ItemReceiptTabListViewModel>();
        container.Register<SelectItemReceiptDialogViewModel>();

        container.Register<SaveItemReceiptResponseAction>();

        container.Register<ItemReceiptPartialReceivePanelViewModel>();
        container.Register<ItemReceiptPriceDetailsPanelViewModel>();
        container.Register<ItemReceiptQuickViewDetailedPanelViewModel>();
        container.Register<ItemReceiptItemQuickViewDetailedPanelViewModel>();
        container.Register<ItemReceiptReceiveDateConfirmationDialogViewModel>();
        container.Register<ItemReceiptExtraReceiptConfirmationDialogViewModel>();
        container.Register<ItemReceiptScanViewModel>();
        container.Register<ItemReceiptScanLogsViewModel>();
        container.Register<QuickAddItemReceiptViewModel>();
        container.Register<ItemReceiptPrintPreviewViewModel>();
        container.Register<AttentionItemReceiptUserViewModel>();
        container.Register<ReceiveByPalletDialogViewModel>();
        container.Register<ItemReceiptConvertToDraftPanelViewModel>();
        container.Register<ItemReceiptActionsManagerPanelViewModel>();
        container.Register<DeleteItemReceiptPanelViewModel>();
        container.Register<ItemReceiptItemWarehouseInfoDetailedPanelViewModel>();
        container.Register<ItemReceiptSetItemsCostViewModel>();
        // The services the receipt's bulk create resolves to turn scanned barcodes into items.
        container.Register<IItemMasterService, ItemMasterService>();
        // DimensionDataService is registered under two interfaces, and each is its own
        // registration, so consumers of IDimensionService and IDictionariesDataService get
        // separate instances.
        container.Register<IDimensionService, DimensionDataService>();
        container.Register<IDictionariesDataService, DimensionDataService>();
        container.Register<OrderReplenishmentService>();
        // Consumers take the initializer as IItemReceiptActionManagerInitializer, not by its
        // class.
        container.Register<IItemReceiptActionManagerInitializer, ItemReceiptActionManagerInitializer>();
    }
}
