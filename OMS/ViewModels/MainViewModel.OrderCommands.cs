/*
 * Exposes the main window's navigation commands for sales, purchasing, production, inventory and
 * general views as properties of the partial MainViewModel. Each property passes GetCommand, or
 * GetAsyncCommand for the single async command, an expression naming the property itself plus the
 * body to run. A body may first write entries into the shared ViewParams store (OrderType, Id,
 * InputParameter, InputFilterParams, Warehouse) and then calls a navigation collaborator.
 * _explorer handles most lists and some editors, _transactionNavigationHelper.OpenTransaction
 * takes a BusinessObjectType, _quotingExplorer handles quoting, and _scheduleNavigationExplorer
 * handles production. Each ViewParams write comes before the call in its body, so the value is
 * already stored when the navigation runs.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.ViewModels.Core.Base;


namespace OMS.ViewModels
{
    /// <summary>
    /// Defines the <see cref="MainViewModel" />.
    /// </summary>
    public partial class MainViewModel : BaseViewModel
    {
        #region Commands

        #region ShowSaleOrdersCommand

        /// <summary>
        /// Gets the ShowSaleOrdersCommand.
        /// </summary>
        public DelegateCommand ShowSaleOrdersCommand =>
           GetCommand(() => ShowSaleOrdersCommand, () =>
           {
               // Store the order type before the list opens. ShowEstimatesCommand calls the same
               // ShowSaleOrders with Estimate under this key, so this entry is the only thing that
               // differs between the two commands.
               ViewParams["OrderType"] = SaleOrderType.SaleOrder;

               // Runs after the write above, so ViewParams already holds SaleOrder under OrderType
               // when ShowSaleOrders is called.
               _explorer.ShowSaleOrders();
           });

        #endregion

        #region ShowEstimatesCommand

        /// <summary>
        /// Gets the ShowEstimatesCommand.
        /// </summary>
        public DelegateCommand ShowEstimatesCommand =>
            GetCommand(() => ShowEstimatesCommand, () =>
            {
                // Example: running ShowSaleOrdersCommand and then this command writes SaleOrder
                // and then Estimate to the same key, so the second ShowSaleOrders call sees
                // Estimate. The last command run decides the stored value.
                ViewParams["OrderType"] = SaleOrderType.Estimate;

                _explorer.ShowSaleOrders();
            });

        #endregion

        #region ShowNewSaleOrdersCommand

        /// <summary>
        /// Gets the ShowNewSaleOrdersCommand.
        /// </summary>
        public DelegateCommand ShowNewSaleOrdersCommand =>
            GetCommand(() => ShowNewSaleOrdersCommand, () =>
            {
                // New sale orders and new estimates both open BusinessObjectType.SaleOrder. The
                // OrderType written here is the only thing that separates them, so it must be set
                // before OpenTransaction runs.
                ViewParams["OrderType"] = SaleOrderType.SaleOrder;

                // The body does not await OpenTransaction, so the command returns as soon as the
                // call returns. ShowNewContainerLoadTrackingCommand is the one command that awaits
                // this helper.
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder);
            });

        #endregion

        #region ShowNewInvoiceCommand

        /// <summary>
        /// Gets the ShowNewInvoiceCommand.
        /// </summary>
        public DelegateCommand ShowNewInvoiceCommand =>
            GetCommand(() => ShowNewInvoiceCommand, () =>
            {
                // A new invoice opens with no ViewParams write, so any OrderType stored by an
                // earlier command stays as it was.
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice);
            });

        #endregion

        #region ShowNewEstimateCommand

        /// <summary>
        /// Gets the ShowNewEstimateCommand.
        /// </summary>
        public DelegateCommand ShowNewEstimateCommand =>
            GetCommand(() => ShowNewEstimateCommand, () =>
            {
                // Same key and the same OpenTransaction type as ShowNewSaleOrdersCommand. Only the
                // Estimate value differs, and that value decides which kind of order the shared
                // SaleOrder path is given.
                ViewParams["OrderType"] = SaleOrderType.Estimate;

                // Opens BusinessObjectType.SaleOrder, not a separate estimate type, so the
                // OrderType write above must stay in front of this call.
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder);
            });

        #endregion

        #region ShowNewPointOfSaleCommand

        /// <summary>
        /// Gets the ShowNewPointOfSaleCommand.
        /// </summary>
        public DelegateCommand ShowNewPointOfSaleCommand =>
            GetCommand(() => ShowNewPointOfSaleCommand, () =>
            {
                // The new point-of-sale screen opens through _explorer directly, with no
                // BusinessObjectType and no ViewParams entries.
                _explorer.ShowNewPointOfSale();
            });

        #endregion

        #region ShowShippingOrdersCommand

        /// <summary>
        /// Gets the ShowShippingOrdersCommand.
        /// </summary>
        public DelegateCommand ShowShippingOrdersCommand =>
            GetCommand(() => ShowShippingOrdersCommand, () =>
            {
                // Shipping orders and the shipping schedule below are separate _explorer calls
                // that take no parameters.
                _explorer.ShowShippingOrders();
            });

        #endregion

        #region ShowShippingScheduleCommand

        /// <summary>
        /// Gets the ShowShippingScheduleCommand.
        /// </summary>
        public DelegateCommand ShowShippingScheduleCommand =>
            GetCommand(() => ShowShippingScheduleCommand, () =>
            {
                _explorer.ShowShippingSchedule();
            });

        #endregion

        #region ShowPickOrderListCommand

        /// <summary>
        /// Gets the ShowPickOrderListCommand.
        /// </summary>
        public DelegateCommand ShowPickOrderListCommand =>
            GetCommand(() => ShowPickOrderListCommand, _explorer.ShowPickOrderList);

        #endregion

        #region ShowInvoicesCommand

        /// <summary>
        /// Gets the ShowInvoicesCommand.
        /// </summary>
        public DelegateCommand ShowInvoicesCommand =>
            GetCommand(() => ShowInvoicesCommand, () =>
            {
                // The invoice list takes no parameters. Unlike the bulk payments command below, it
                // leaves ViewParams["Id"] unchanged.
                _explorer.ShowInvoices();
            });

        #endregion

        #region ShowInvoicePaymentsCommand

        /// <summary>
        /// Gets the ShowInvoicePaymentsCommand.
        /// </summary>
        public DelegateCommand ShowInvoicePaymentsCommand =>
            GetCommand(() => ShowInvoicePaymentsCommand, () =>
            {
                // Clear any Id an earlier command stored in the shared ViewParams, so
                // ShowInvoiceBulkPayments runs with a null Id. The same reset comes before the
                // deposit, scan BOM, single inventory adjustment and new pallet calls.
                ViewParams["Id"] = null;
                // Called only after the Id reset above, so the order of these two lines matters.
                _explorer.ShowInvoiceBulkPayments();
            });

        #endregion

        #region ShowBillPaymentsCommand

        /// <summary>
        /// Gets the ShowBillPaymentsCommand.
        /// </summary>
        public DelegateCommand ShowBillPaymentsCommand =>
            GetCommand(() => ShowBillPaymentsCommand, () =>
            {
                // Bill bulk payments open without the Id reset used for invoice payments, so an Id
                // already in ViewParams stays in place when this call runs.
                _explorer.ShowBillBulkPayments();
            });

        #endregion

        #region ShowCustomerCreditsCommand

        /// <summary>
        /// Gets the ShowCustomerCreditsCommand.
        /// </summary>
        public DelegateCommand ShowCustomerCreditsCommand =>
            GetCommand(() => ShowCustomerCreditsCommand, () =>
            {
                // Opens customer credits. Vendor credits open from ShowCreditsCommand through
                // ShowVendorCredits.
                _explorer.ShowCustomerCredits();
            });

        #endregion

        #region ShowNewCustomerCreditCommand

        /// <summary>
        /// Gets the ShowNewCustomerCreditCommand.
        /// </summary>
        public DelegateCommand ShowNewCustomerCreditCommand =>
            GetCommand(() => ShowNewCustomerCreditCommand, () =>
            {
                // A new customer credit goes through OpenTransaction with the CustomerCredit type
                // rather than through _explorer.
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.CustomerCredit);
            });

        #endregion

        #region ShowMakeDepositCommand

        /// <summary>
        /// Gets the ShowMakeDepositCommand.
        /// </summary>
        public DelegateCommand ShowMakeDepositCommand =>
            GetCommand(() => ShowMakeDepositCommand, () =>
            {
                // Reset Id first so ShowMakeDepositEdit runs with a null Id rather than one stored
                // by an earlier command.
                ViewParams["Id"] = null;
                _explorer.ShowMakeDepositEdit();
            });

        #endregion

        #region ShowVendorsCommand

        /// <summary>
        /// Gets the ShowVendorsCommand.
        /// </summary>
        public DelegateCommand ShowVendorsCommand =>
            GetCommand(() => ShowVendorsCommand, () =>
            {
                // The vendor list opens through _explorer, while a new vendor (next command) uses
                // OpenTransaction with BusinessObjectType.Vendor.
                _explorer.ShowVendorList();
            });

        #endregion

        #region ShowNewVendorCommand

        /// <summary>
        /// Gets the ShowNewVendorCommand.
        /// </summary>
        public DelegateCommand ShowNewVendorCommand =>
            GetCommand(() => ShowNewVendorCommand, () =>
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor);
            });

        #endregion

        #region ShowPurchaseOrdersCommand

        /// <summary>
        /// Gets the ShowPurchaseOrdersCommand.
        /// </summary>
        public DelegateCommand ShowPurchaseOrdersCommand =>
            GetCommand(() => ShowPurchaseOrdersCommand, () =>
            {
                // The purchase order list takes no ViewParams entries, so it is unaffected by
                // values written by other commands' bodies.
                _explorer.ShowPurchaseOrders();
            });

        #endregion

        #region ShowNewPurchaseOrderCommand

        /// <summary>
        /// Gets the ShowNewPurchaseOrderCommand.
        /// </summary>
        public DelegateCommand ShowNewPurchaseOrderCommand =>
            GetCommand(() => ShowNewPurchaseOrderCommand, () =>
            {
                // New purchase orders follow the same OpenTransaction path as other new records,
                // passing BusinessObjectType.PurchaseOrder.
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder);
            });

        #endregion

        #region ShowDropShipCommand

        /// <summary>
        /// Gets the ShowDropShipCommand.
        /// </summary>
        public DelegateCommand ShowDropShipCommand =>
            GetCommand(() => ShowDropShipCommand, () =>
            {
                // The body calls ShowItemShippingList on _explorer. No ViewParams entry is set for
                // this command.
                _explorer.ShowItemShippingList();
            });

        #endregion

        #region ShowContainerLoadTrackingCommand

        /// <summary>
        /// Gets the ShowContainerLoadTrackingCommand.
        /// </summary>
        public DelegateCommand ShowContainerLoadTrackingCommand =>
            GetCommand(() => ShowContainerLoadTrackingCommand, () =>
            {
                // The container load tracking list opens synchronously. The new-record command
                // below is the async one.
                _explorer.ShowContainerLoadTracking();
            });

        #endregion

        #region ShowNewContainerLoadTrackingCommand

        /// <summary>
        /// Gets the ShowNewContainerLoadTrackingCommand.
        /// </summary>
        public SimpleAsyncDelegateCommand ShowNewContainerLoadTrackingCommand =>
            GetAsyncCommand(() => ShowNewContainerLoadTrackingCommand, async () =>
            {
                // GetAsyncCommand is used only here. The lambda awaits OpenTransaction, so the
                // command's task completes only when that call's task does, and an exception from
                // it surfaces through the awaited task.
                await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ContainerLoadTracking);
            });

        #endregion

        #region ShowItemReceiptsCommand

        /// <summary>
        /// Gets the ShowItemReceiptsCommand.
        /// </summary>
        public DelegateCommand ShowItemReceiptsCommand =>
            GetCommand(() => ShowItemReceiptsCommand, () =>
            {
                // Item receipts list through _explorer. New receipts below use either
                // OpenTransaction or a scan dialog.
                _explorer.ShowItemReceipts();
            });

        #endregion

        #region ShowNewItemReceiptCommand

        /// <summary>
        /// Gets the ShowNewItemReceiptCommand.
        /// </summary>
        public DelegateCommand ShowNewItemReceiptCommand =>
            GetCommand(() => ShowNewItemReceiptCommand, () =>
            {
                // A plain new receipt goes through OpenTransaction with the ItemReceipt type.
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ItemReceipt);
            });

        /// <summary>
        /// Gets the ShowNewItemReceiptScanItemsCommand.
        /// </summary>
        public DelegateCommand ShowNewItemReceiptScanItemsCommand =>
        GetCommand(() => ShowNewItemReceiptScanItemsCommand, () =>
        {
            // Scanning items into a receipt opens a dialog through _explorer instead of
            // OpenTransaction, with no ViewParams set first.
            _explorer.ShowItemReceiptScanItemsDialog();
        });

        #endregion

        #region ShowCreditsCommand

        /// <summary>
        /// Gets the ShowCreditsCommand.
        /// </summary>
        public DelegateCommand ShowCreditsCommand =>
            GetCommand(() => ShowCreditsCommand, () =>
            {
                // ShowCreditsCommand opens vendor credits, not customer credits, as the method it
                // calls shows.
                _explorer.ShowVendorCredits();
            });

        #endregion

        #region ShowNewVendorCreditCommand

        /// <summary>
        /// Gets the ShowNewVendorCreditCommand.
        /// </summary>
        public DelegateCommand ShowNewVendorCreditCommand =>
            GetCommand(() => ShowNewVendorCreditCommand, () =>
            {
                // New vendor credits use OpenTransaction with VendorCredit, the counterpart of the
                // CustomerCredit type used for customer credits.
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorCredit);
            });

        #endregion

        #region ShowBillsCommand

        /// <summary>
        /// Gets the ShowBillsCommand.
        /// </summary>
        public DelegateCommand ShowBillsCommand =>
            GetCommand(() => ShowBillsCommand, () =>
            {
                // The bills list opens through _explorer, and new bills below use OpenTransaction.
                _explorer.ShowBills();
            });

        #endregion

        #region ShowNewBillCommand

        /// <summary>
        /// Gets the ShowNewBillCommand.
        /// </summary>
        public DelegateCommand ShowNewBillCommand =>
            GetCommand(() => ShowNewBillCommand, () =>
            {
                // New bills pass the Bill business type to the same helper as the other new
                // records.
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill);
            });

        #endregion

        #region AddLandedCostCommand

        /// <summary>
        /// Gets the AddLandedCostCommand.
        /// </summary>
        public DelegateCommand AddLandedCostCommand =>
            GetCommand(() => AddLandedCostCommand, () =>
            {
                // AddLandedCostCommand only calls ShowLandedCost. It writes nothing to ViewParams
                // and adds no data itself.
                _explorer.ShowLandedCost();
            });

        #endregion

        #region ShowQuoteRequestsCommand

        /// <summary>
        /// Gets the ShowQuoteRequestsCommand.
        /// </summary>
        public DelegateCommand ShowQuoteRequestsCommand =>
            GetCommand(() => ShowQuoteRequestsCommand, () =>
            {
                // Quote request list through _explorer. The two quoting management views below use
                // a different collaborator.
                _explorer.ShowQuoteRequestList();
            });

        #endregion

        #region ShowVendorQuotingManagementCommand

        /// <summary>
        /// Gets the ShowVendorQuotingManagementCommand.
        /// </summary>
        public DelegateCommand ShowVendorQuotingManagementCommand =>
            GetCommand(() => ShowVendorQuotingManagementCommand, () =>
            {
                // Vendor and customer quoting management go through _quotingExplorer rather than
                // _explorer.
                _quotingExplorer.ShowVendorQuotingManagement();
            });

        #endregion


        #region ShowCustomerQuotingManagementCommand

        /// <summary>
        /// Gets the ShowCustomerQuotingManagementCommand.
        /// </summary>
        public DelegateCommand ShowCustomerQuotingManagementCommand =>
            GetCommand(() => ShowCustomerQuotingManagementCommand, () =>
            {
                // Same collaborator as the vendor command above, calling its customer-side method.
                _quotingExplorer.ShowCustomerQuotingManagement();
            });

        #endregion

        #region ShowProductionScheduleCommand

        /// <summary>
        /// Gets the ShowProductionScheduleCommand.
        /// </summary>
        public DelegateCommand ShowProductionScheduleCommand =>
            GetCommand(() => ShowProductionScheduleCommand, () =>
            {
                // Production schedule, line schedule, production list and new production all go
                // through _scheduleNavigationExplorer.
                _scheduleNavigationExplorer.ShowProductionSchedule();
            });

        #endregion

        #region ShowProductionLineScheduleCommand

        /// <summary>
        /// Gets the ShowProductionLineScheduleCommand.
        /// </summary>
        public DelegateCommand ShowProductionLineScheduleCommand =>
            GetCommand(() => ShowProductionLineScheduleCommand, () =>
            {
                // Opens the per-line schedule, a separate method from the production schedule
                // above.
                _scheduleNavigationExplorer.ShowProductionLineSchedule();
            });

        #endregion

        #region ShowScanBomCommand

        /// <summary>
        /// Gets the ShowScanBomCommand.
        /// </summary>
        public DelegateCommand ShowScanBomCommand =>
            GetCommand(() => ShowScanBomCommand, () =>
            {
                // Clear Id before the scan BOM view so ShowScanBom runs with a null Id rather than
                // a value stored by an earlier command.
                ViewParams["Id"] = null;
                _explorer.ShowScanBom();
            });

        #endregion

        #region ShowProductionCommand

        /// <summary>
        /// Gets the ShowProductionCommand.
        /// </summary>
        public DelegateCommand ShowProductionCommand =>
            GetCommand(() => ShowProductionCommand, () =>
            {
                // Production list through _scheduleNavigationExplorer, with no ViewParams entries.
                _scheduleNavigationExplorer.ShowProduction();
            });

        #endregion

        #region ShowNewProductionCommand
        /// <summary>
        /// The method group binds to the value of _scheduleNavigationExplorer when this getter
        /// evaluates it, whereas the lambdas in other commands read their field only when the
        /// command runs. If the field is null at that moment, the getter itself throws.
        /// </summary>
        public DelegateCommand ShowNewProductionCommand =>
            GetCommand(() => ShowNewProductionCommand, _scheduleNavigationExplorer.ShowNewProduction);
        #endregion

        #region ShowWorkOrdersListCommand

        /// <summary>
        /// Gets the ShowWorkOrdersListCommand.
        /// </summary>
        public DelegateCommand ShowWorkOrdersListCommand =>
            GetCommand(() => ShowWorkOrdersListCommand, () =>
            {
                // The work order list opens through _explorer, while new work orders below use
                // OpenTransaction.
                _explorer.ShowWorkOrdersList();
            });

        #endregion

        #region ShowNewWorkOrderCommand

        /// <summary>
        /// Gets the ShowNewWorkOrderCommand.
        /// </summary>
        public DelegateCommand ShowNewWorkOrderCommand =>
            GetCommand(() => ShowNewWorkOrderCommand, () =>
            {
                // New work orders open through the shared transaction navigation helper with the
                // WorkOrder business type. The work order list itself opens through _explorer.
                // The editor reads the type of the new order from "InputParameter".
                ViewParams["InputParameter"] = OMS.Shared.Common.Enums.WorkOrder.WorkOrderType.Regular;
                // The InputParameter write above comes first, so Regular is already in ViewParams
                // when OpenTransaction runs. This body does not clear it afterwards.
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.WorkOrder);
            });

        #endregion

        #region ShowAssemblyOrdersCommand

        /// <summary>
        /// Gets the ShowAssemblyOrdersCommand.
        /// </summary>
        public DelegateCommand ShowAssemblyOrdersCommand =>
            GetCommand(() => ShowAssemblyOrdersCommand, () =>
            {
                // Assembly orders list through _explorer, with no parameters.
                _explorer.ShowAssemblyOrdersList();
            });

        #endregion

        #region ShowUserTasksCommand

        /// <summary>
        /// Gets the ShowUserTasksCommand.
        /// </summary>
        public DelegateCommand ShowUserTasksCommand =>
            GetCommand(() => ShowUserTasksCommand, () =>
            {
                // User task management opens through _explorer, with no parameters.
                _explorer.ShowUserTaskManagement();
            });

        #endregion

        #region ShowNotificationListCommand

        /// <summary>
        /// Gets the ShowNotificationListCommand.
        /// </summary>
        public DelegateCommand ShowNotificationListCommand =>
            GetCommand(() => ShowNotificationListCommand, () =>
            {
                // The list is opened first, so the message below is sent only after
                // ShowNotificationList returns. If that call throws, no message is sent.
                _explorer.ShowNotificationList();
                // Sends UserNotificationListOpened with the value true through Messenger. This is
                // the only command here that does more than write ViewParams and make a navigation
                // call.
                Messenger.Send(Utils.Helpers.Messenger.EventMessageTypes.UserNotificationListOpened, true);
            });

        #endregion

        #region ShowFileStorageCommand

        /// <summary>
        /// Gets the ShowFileStorageCommand.
        /// </summary>
        public DelegateCommand ShowFileStorageCommand =>
            GetCommand(() => ShowFileStorageCommand, () =>
            {
                // File storage view through _explorer, with no parameters.
                _explorer.ShowFileStorage();
            });

        #endregion

        #region ShowDashboardCommand

        /// <summary>
        /// Gets the ShowDashboardCommand.
        /// </summary>
        public DelegateCommand ShowDashboardCommand =>
            GetCommand(() => ShowDashboardCommand, () =>
            {
                // Dashboard through _explorer. The welcome view below is a separate call.
                _explorer.ShowDashBoard();
            });

        #endregion

        #region ShowWelcomeCommand

        /// <summary>
        /// Gets the ShowWelcomeCommand.
        /// </summary>
        public DelegateCommand ShowWelcomeCommand =>
            GetCommand(() => ShowWelcomeCommand, () =>
            {
                // Welcome view through _explorer, with no parameters.
                _explorer.ShowWelcome();
            });

        #endregion

        #region ShowItemLocationSearchCommand

        /// <summary>
        /// Gets the ShowItemLocationSearchCommand.
        /// </summary>
        public DelegateCommand ShowItemLocationSearchCommand =>
            GetCommand(() => ShowItemLocationSearchCommand, () =>
            {
                // Item location search list. ShowItemLocationsCommand below opens a different
                // list.
                _explorer.ShowItemLocationSearchList();
            });
        #endregion

        #region ShowItemsQuickSearchCommand

        /// <summary>
        /// Gets the ShowItemsQuickSearchCommand.
        /// </summary>
        public DelegateCommand ShowItemsQuickSearchCommand =>
            GetCommand(() => ShowItemsQuickSearchCommand, () =>
            {
                // Quick item search list, separate from the full items list below, which resets
                // its filter.
                _explorer.ShowItemsQuickSearchList();
            });

        #endregion

        #region ShowItemsCommand

        /// <summary>
        /// Gets the ShowItemsCommand.
        /// </summary>
        public DelegateCommand ShowItemsCommand =>
            GetCommand(() => ShowItemsCommand, () =>
            {
                // Clear any filter an earlier command stored in InputFilterParams, so
                // ShowItemsList runs with a null filter entry.
                ViewParams["InputFilterParams"] = null;
                _explorer.ShowItemsList();
            });

        #endregion

        #region InventoryAdjustmentItemCommand

        /// <summary>
        /// Gets the InventoryAdjustmentItemCommand.
        /// </summary>
        public DelegateCommand InventoryAdjustmentItemCommand =>
            GetCommand(() => InventoryAdjustmentItemCommand, () =>
            {
                // Clear Id before opening a single inventory adjustment so it runs with a null Id.
                // The adjustments list below does no reset.
                ViewParams["Id"] = null;
                _explorer.ShowInventoryAdjustment();
            });

        #endregion

        #region InventoryAdjustmentItemsCommand

        /// <summary>
        /// Gets the InventoryAdjustmentItemsCommand.
        /// </summary>
        public DelegateCommand InventoryAdjustmentItemsCommand =>
            GetCommand(() => InventoryAdjustmentItemsCommand, () =>
            {
                // The adjustments list leaves ViewParams untouched.
                _explorer.ShowInventoryAdjustments();
            });

        #endregion

        #region InventoryCountRequestCommand

        /// <summary>
        /// Gets the InventoryCountRequestCommand.
        /// </summary>
        public DelegateCommand InventoryCountRequestCommand =>
            GetCommand(() => InventoryCountRequestCommand, () =>
            {
                // Inventory count request view through _explorer, with no parameters.
                _explorer.ShowInventoryCountRequest();
            });

        #endregion

        #region ShowItemLocationsCommand

        /// <summary>
        /// Gets the ShowItemLocationsCommand.
        /// </summary>
        public DelegateCommand ShowItemLocationsCommand =>
            GetCommand(() => ShowItemLocationsCommand, () =>
            {
                // Item locations list, separate from the item location search above and the
                // inventory location list below.
                _explorer.ShowItemLocationsList();
            });

        #endregion

        #region ShowTransferOrdersCommand

        /// <summary>
        /// Gets the ShowTransferOrdersCommand.
        /// </summary>
        public DelegateCommand ShowTransferOrdersCommand =>
            GetCommand(() => ShowTransferOrdersCommand, () =>
            {
                // Transfer orders list through _explorer, with no parameters.
                _explorer.ShowTransferOrders();
            });

        #endregion
        
        #region ReceiveByPalletCommand

        /// <summary>
        /// Gets ReceiveByPalletCommand.
        /// </summary>
        public DelegateCommand ReceiveByPalletCommand =>
            GetCommand(() => ReceiveByPalletCommand, () =>
            {
                // Clear Warehouse before the receive-by-pallet dialog. The ship-by-pallet dialog
                // below opens without this reset.
                ViewParams["Warehouse"] = null;
                _explorer.ShowReceiveByPalletDialog();
            });

        #endregion

        #region ShipByPalletCommand

        /// <summary>
        /// Gets ShipByPalletCommand.
        /// </summary>
        public DelegateCommand ShipByPalletCommand =>
            GetCommand(() => ShipByPalletCommand, () =>
            {
                // No ViewParams entry is cleared here, so a Warehouse value stored earlier stays
                // in place.
                _explorer.ShowShipByPalletDialog();
            });

        #endregion

        #region ShowSuggestStockCommand

        /// <summary>
        /// Gets the ShowSuggestStockCommand.
        /// </summary>
        public DelegateCommand ShowSuggestStockCommand =>
            GetCommand(() => ShowSuggestStockCommand, () =>
            {
                // Suggest stock view through _explorer, with no parameters.
                _explorer.ShowSuggestStock();
            });

        #endregion

        #region ShowWarehousesCommand

        /// <summary>
        /// Gets the ShowWarehousesCommand.
        /// </summary>
        public DelegateCommand ShowWarehousesCommand =>
            GetCommand(() => ShowWarehousesCommand, () =>
            {
                // ShowWarehousesCommand calls ShowWarehouseDictionary on _explorer.
                _explorer.ShowWarehouseDictionary();
            });

        #endregion

        #region ShowLocationsCommand

        /// <summary>
        /// Gets the ShowLocationsCommand.
        /// </summary>
        public DelegateCommand ShowLocationsCommand =>
            GetCommand(() => ShowLocationsCommand, () =>
            {
                // ShowLocationsCommand opens the inventory location list, not the item locations
                // list.
                _explorer.ShowInventoryLocationList();
            });

        #endregion

        #region ShowPalletListCommand

        /// <summary>
        /// Gets the ShowPalletListCommand.
        /// </summary>
        public DelegateCommand ShowPalletListCommand =>
            GetCommand(() => ShowPalletListCommand, () =>
            {
                // Pallet list through _explorer. New and scanned pallets use the commands below.
                _explorer.ShowPalletList();
            });

        #endregion

        #region ShowScanPalletCommand

        /// <summary>
        /// Gets the ShowScanPalletCommand.
        /// </summary>
        public DelegateCommand ShowScanPalletCommand =>
            GetCommand(() => ShowScanPalletCommand, () =>
            {
                // ShowScanPallet returns a task. Forget from Microsoft.VisualStudio.Threading
                // discards it without awaiting, so the command returns at once and a later failure
                // of that task is not observed here.
                _explorer.ShowScanPallet().Forget();
            });

        #endregion

        #region ShowNewPalletCommand

        /// <summary>
        /// Gets the ShowNewPalletCommand.
        /// </summary>
        public DelegateCommand ShowNewPalletCommand =>
            GetCommand(() => ShowNewPalletCommand, () =>
            {
                // Clear Id before opening the pallet editor so ShowPalletEdit runs with a null Id
                // rather than one stored by an earlier command.
                ViewParams["Id"] = null;
                _explorer.ShowPalletEdit();
            });

        #endregion

        #region ShowLocationMovementsCommand

        /// <summary>
        /// Gets the ShowLocationMovementsCommand.
        /// </summary>
        public DelegateCommand ShowLocationMovementsCommand =>
            GetCommand(() => ShowLocationMovementsCommand, () =>
            {
                // Location movements view through _explorer, with no parameters.
                _explorer.ShowLocationMovements();
            });

        #endregion

        #region ShowInventoryCountAutomationCommand

        /// <summary>
        /// Gets the ShowInventoryCountAutomationCommand.
        /// </summary>
        public DelegateCommand ShowInventoryCountAutomationCommand =>
            GetCommand(() => ShowInventoryCountAutomationCommand, () =>
            {
                // Inventory count automation view, separate from the count attention view below.
                _explorer.ShowInventoryCountAutomation();
            });

        #endregion

        #region ShowInventoryCountAttentionCommand

        /// <summary>
        /// Gets the ShowInventoryCountAttentionCommand.
        /// </summary>
        public DelegateCommand ShowInventoryCountAttentionCommand =>
            GetCommand(() => ShowInventoryCountAttentionCommand, () =>
            {
                // Inventory count attention view, the last command in this file, opened with no
                // parameters.
                _explorer.ShowInventoryCountAttention();
            });

        #endregion

        #endregion
    }
}
