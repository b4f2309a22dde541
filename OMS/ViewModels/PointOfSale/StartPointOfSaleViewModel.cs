/*
 * Gives the point-of-sale start screen its commands, each of which opens another screen or dialog
 * through the injected NavigationExplorer. Every command property calls GetCommand with an
 * expression naming the property itself and the action to run. Most actions go straight to a
 * NavigationExplorer method. A few first write a "SelectedTab" or "InputParameter" entry into the
 * shared ViewParams and only then navigate, so that entry is already stored when the next screen
 * is shown.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Invoice.List;

namespace OMS.ViewModels.PointOfSale;

public class StartPointOfSaleViewModel : BaseViewModel
{
    /// <summary>
    /// Every command action goes through this instance, so it is the single route from this screen
    /// to the others.
    /// </summary>
    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// The first three dependencies go to BaseViewModel unchanged, which supplies GetCommand and
    /// ViewParams to the properties below.
    /// </summary>
    public StartPointOfSaleViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            NavigationExplorer navigationExplorer)
        : base(navigationManager, messenger, viewParams)
    {
        _navigationExplorer = navigationExplorer;
    }    

    /// <summary>
    /// Opens the invoice list preset to the All tab.
    /// </summary>
    public DelegateCommand SalesHistoryCommand 
        => GetCommand(() => SalesHistoryCommand, () => 
        {
            // Written before ShowInvoices so the tab choice is in ViewParams at the moment the
            // invoice view is opened.
            ViewParams["SelectedTab"] = InvoiceTabType.All;
            _navigationExplorer.ShowInvoices();
        });

    public DelegateCommand PickListCommand => GetCommand(() => PickListCommand, _navigationExplorer.ShowPickOrderList);

    public DelegateCommand ShippingCommand => GetCommand(() => ShippingCommand, _navigationExplorer.ShowShippingOrders);

    /// <summary>
    /// Passes a lambda that calls the method with no arguments, rather than the method group used
    /// by most of the commands.
    /// </summary>
    public DelegateCommand ShippingScheduleCommand => GetCommand(() => ShippingScheduleCommand, () => _navigationExplorer.ShowShippingSchedule());

    public DelegateCommand PaymentsCommand => GetCommand(() => PaymentsCommand, _navigationExplorer.ShowInvoiceBulkPayments);

    public DelegateCommand NewPointOfSaleCommand => GetCommand(() => NewPointOfSaleCommand, _navigationExplorer.ShowNewPointOfSale);

    public DelegateCommand CustomerListCommand => GetCommand(() => CustomerListCommand, _navigationExplorer.ShowPOSCustomerList);

    /// <summary>
    /// Opens the sale order list on the ToBeCompleted bucket; HeldReceiptsCommand opens the same
    /// list without setting a tab.
    /// </summary>
    public DelegateCommand CustomerOrdersCommand 
        => GetCommand(() => CustomerOrdersCommand, () => 
        {
            ViewParams["SelectedTab"] = SaleOrderBucket.ToBeCompleted;
            _navigationExplorer.ShowSaleOrders();
        });

    /// <summary>
    /// Unlike CustomerOrdersCommand, this writes no "SelectedTab" entry before calling
    /// ShowSaleOrders.
    /// </summary>
    public DelegateCommand HeldReceiptsCommand => GetCommand(() => HeldReceiptsCommand, _navigationExplorer.ShowSaleOrders);

    public DelegateCommand CustomerCreditsCommand => GetCommand(() => CustomerCreditsCommand, _navigationExplorer.ShowCustomerCredits);

    public DelegateCommand EndOfDayCommand => GetCommand(() => EndOfDayCommand, _navigationExplorer.ShowEndOfRegisterDayDialog);

    /// <summary>
    /// Opens the purchase order list on the Pending bucket; HeldVouchersCommand and
    /// PORequestsCommand open the same list.
    /// </summary>
    public DelegateCommand PurchaseOrderListCommand 
        => GetCommand(() => PurchaseOrderListCommand, () => 
        {
            // The same "SelectedTab" key carries a different enum type per destination:
            // InvoiceTabType, SaleOrderBucket, PurchaseOrderBucket or ItemReceiptTabType.
            ViewParams["SelectedTab"] = OMS.Shared.Common.Enums.PurchaseOrder.PurchaseOrderBucket.Pending;
            _navigationExplorer.ShowPurchaseOrders();
        });

    public DelegateCommand ItemReceiptCommand 
        => GetCommand(() => ItemReceiptCommand, () => 
        {
            // Selects the OpenPO tab of the item receipt list before it is shown.
            ViewParams["SelectedTab"] = ItemReceipt.ItemReceiptTabType.OpenPO;
            _navigationExplorer.ShowItemReceipts();
        });

    public DelegateCommand BillsCommand => GetCommand(() => BillsCommand, _navigationExplorer.ShowBills);

    public DelegateCommand VendorListCommand => GetCommand(() => VendorListCommand, _navigationExplorer.ShowVendorList);

    public DelegateCommand HeldVouchersCommand 
        => GetCommand(() => HeldVouchersCommand, () => 
        {
            // Same navigation as PurchaseOrderListCommand, differing only in the Hold bucket
            // written first.
            ViewParams["SelectedTab"] = OMS.Shared.Common.Enums.PurchaseOrder.PurchaseOrderBucket.Hold;
            _navigationExplorer.ShowPurchaseOrders();
        });

    public DelegateCommand DropShipCommand => GetCommand(() => DropShipCommand, _navigationExplorer.ShowItemShippingList);

    public DelegateCommand PayBillsCommand => GetCommand(() => PayBillsCommand, _navigationExplorer.ShowBillBulkPayments);

    public DelegateCommand VendorCreditsCommand => GetCommand(() => VendorCreditsCommand, _navigationExplorer.ShowVendorCredits);

    public DelegateCommand ItemListCommand => GetCommand(() => ItemListCommand, _navigationExplorer.ShowItemsList);

    public DelegateCommand ShowItemsQuickSearchCommand => GetCommand(() => ShowItemsQuickSearchCommand, () => _navigationExplorer.ShowItemsQuickSearchList());

    public DelegateCommand InventoryAdjustmentCommand => GetCommand(() => InventoryAdjustmentCommand, _navigationExplorer.ShowInventoryAdjustment);

    public DelegateCommand UserTaskCommand => GetCommand(() => UserTaskCommand, _navigationExplorer.ShowUserTaskManagement);

    public DelegateCommand DashboardCommand => GetCommand(() => DashboardCommand, _navigationExplorer.ShowDashBoard);

    public DelegateCommand ChooseRegisterCommand => GetCommand(() => ChooseRegisterCommand, () => _navigationExplorer.ShowChooseCashRegisterDialog());

    public DelegateCommand ShowCashRegisterListCommand => GetCommand(() => ShowCashRegisterListCommand, () => _navigationExplorer.ShowCashRegisterList());

    public DelegateCommand CompanySettingsCommand => GetCommand(() => CompanySettingsCommand, _navigationExplorer.ShowCompanySettings);

    /// <summary>
    /// The device settings entry opens the printer settings screen.
    /// </summary>
    public DelegateCommand DeviceSettingsCommand => GetCommand(() => DeviceSettingsCommand, _navigationExplorer.ShowPrinterSettings);

    public DelegateCommand MerchantSettingsCommand => GetCommand(() => MerchantSettingsCommand, _navigationExplorer.ShowMerchantSettings);

    public DelegateCommand StoreMerchantSettingsCommand => GetCommand(() => StoreMerchantSettingsCommand, _navigationExplorer.ShowStoreMerchantSettings);

    public DelegateCommand CashPayoutCommand => GetCommand(() => CashPayoutCommand, _navigationExplorer.ShowPayOutsDialog);

    public DelegateCommand UserCommand => GetCommand(() => UserCommand, _navigationExplorer.ShowUsersList);

    public DelegateCommand DepositCommand => GetCommand(() => DepositCommand, _navigationExplorer.ShowMakeDepositEdit);

    public DelegateCommand GlobalSearchCommand => GetCommand(() => GlobalSearchCommand, _navigationExplorer.ShowQuickSearch);

    public DelegateCommand InventoryOverviewCommand => GetCommand(() => InventoryOverviewCommand, _navigationExplorer.ShowItemLocationsList);

    /// <summary>
    /// Opens the transfer order editor with no arguments, unlike TransferOrdersCommand, which opens
    /// the transfer order list.
    /// </summary>
    public DelegateCommand StockRequestCommand =>  GetCommand(() => StockRequestCommand, () => _navigationExplorer.ShowTransferOrderEdit());

    public DelegateCommand SuggestStockCommand =>  GetCommand(() => SuggestStockCommand, _navigationExplorer.ShowSuggestStock);

    /// <summary>
    /// Navigates to purchase orders without writing "SelectedTab", unlike the two other commands
    /// that open this list.
    /// </summary>
    public DelegateCommand PORequestsCommand => GetCommand(() => PORequestsCommand, _navigationExplorer.ShowPurchaseOrders);

    /// <summary>
    /// Shares ShowSuggestStock with SuggestStockCommand; only the input model written into
    /// ViewParams sets the mode.
    /// </summary>
    public DelegateCommand SuggestPOCommand => GetCommand(() => SuggestPOCommand, () => 
    {
        // The model is stored under "InputParameter" with SuggestStockMode.SuggestPurchaseOrder,
        // while SuggestStockCommand stores nothing before the same call.
        ViewParams["InputParameter"] = new OMS.ViewModels.SuggestPurchaseOrder.Models.SuggestStockInputModel { SuggestStockMode = OMS.ViewModels.Core.SuggestStock.SuggestStockMode.SuggestPurchaseOrder };
        _navigationExplorer.ShowSuggestStock();
    });

    public DelegateCommand TransferOrdersCommand => GetCommand(() => TransferOrdersCommand, _navigationExplorer.ShowTransferOrders);

    /// <summary>
    /// The stores entry opens the warehouse dictionary.
    /// </summary>
    public DelegateCommand StoresCommand => GetCommand(() => StoresCommand, _navigationExplorer.ShowWarehouseDictionary);

    public DelegateCommand LocationsCommand => GetCommand(() => LocationsCommand, _navigationExplorer.ShowInventoryLocationList);

    public DelegateCommand InventoryCountCommand => GetCommand(() => InventoryCountCommand, _navigationExplorer.ShowInventoryCountList);
}
