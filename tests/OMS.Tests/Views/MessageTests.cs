/*
 * Two xUnit facts check the program's messaging by reading IL rather than by running it. Messages
 * walks every assembly that is OMS.Utils or references it, records each EventMessageTypes argument
 * handed to any call, then grows, from Messenger's own Send and Register, the set of methods that
 * pass such a parameter on to them, and returns the sent and registered ends with payload types
 * and caller keys. The first fact pairs sends with registrations by value and payload. The second
 * finds editor tabs from ShowMdi type arguments and XAML view bindings, then checks what their
 * Save reaches. Both report unlisted faults and listed keys that stop failing, so each dictionary
 * key must equal, character for character, the string its test builds.
 */
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Text.RegularExpressions;
using OMS.Utils.Helpers.Messenger;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each message the program sends is waited for, and each one waited for is sent: an EventMessageTypes value handed to
/// Messenger.Send (or Notify, or a method that hands its own parameter on to them, however deep; or the MessageType of an
/// IEventMessage that some code makes) is handed to some Messenger.Register (or a method that hands its parameter on to
/// it), and the other way round, with the same payload type: Messenger.Send&lt;T&gt; reaches only the handlers registered with
/// that T (a send without a payload, those registered for object). Values are compared, not names, since the enum holds
/// several names for one value; a listed key that no longer fails is reported, so that each one met leaves its list. Read
/// from the IL of every assembly that uses OMS.Utils (as MethodCalls reads it), since loading the view models needs WPF.
/// An editor opened as a tab tells the lists what it stores, by a message that a list registers or by reloading them.
/// </summary>
public class MessageTests
{
    /// <summary>
    /// Full name of the Messenger type, used as a prefix for callee keys and to tell Messenger's
    /// own code from other code. Because keys have the form Type.Name(params), the prefix Messenger
    /// + ".Send(" matches every Send overload but not a method whose name merely starts with Send.
    /// </summary>
    private const string Messenger = "OMS.Utils.Helpers.Messenger.Messenger";

    /// <summary>
    /// The first commit's own, as "Type sends Name" or "Type registers Name" ("… with Payload" where only the payload type
    /// is not met), with the reason: a message that the first commit sent or waited for alone, for which no code of the
    /// program makes the other end.
    /// </summary>
    private static readonly Dictionary<string, string> FirstCommit = new()
    {
        ["OMS.ViewModels.PurchaseOrder.PurchaseOrdersAndRequestsListViewModel registers PurchaseOrderSaveAndSent"] = "the first commit waits for it here; save and send reaches the orders list as PurchaseOrderUpdated, which reloads it",
        ["OMS.ViewModels.PurchaseOrder.List.PurchaseOrderListViewModel registers PurchaseOrderSaveDraft"] = "the first commit waits for it here; the editor's save reaches this list as PurchaseOrderSaved",
        ["OMS.ViewModels.PurchaseOrder.List.PurchaseOrderListViewModel registers PurchaseOrderUpdateMergedDrafts"] = "the first commit waits for it here; merged drafts reach this list as DraftPurchaseOrdersMerged and RemoveMerge",
        ["OMS.ViewModels.PurchaseOrder.List.PurchaseOrderListViewModel registers PurchaseOrderUpdated with IList`1<Int64>"] = "the first commit registers it here a second time, for a list of ids, which Messenger ignores (it keeps the first handler of a message and context, the long? one), and no code sends a list",
        ["OMS.ViewModels.SaleOrder.QuickView.SaleOrderQuickViewPanelViewModel sends UpdateSaleOrder"] = "the first commit sends it here from NotifyAttentionNeededReasonChanged, which nothing calls",
        ["OMS.Core.Providers.UserTask.UserTaskProvider sends AssignUserTaskFromModel"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.Core.Providers.UserTask.UserTaskProvider sends ShowUserTasksList"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.Measurements.ViewModels.DoorMeasurementItems.DoorMeasurementItemsViewModel registers ItemSelectorDeleteSaleOrderItemRequested"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Measurements.ViewModels.DoorMeasurementItems.DoorMeasurementItemsViewModel registers ItemSelectorSaveRequestedFromRequirements"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Measurements.ViewModels.DoorMeasurementItems.DoorMeasurementItemsViewModel registers MeasurementsRefreshRequired"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Measurements.ViewModels.DoorMeasurementItems.DoorMeasurementItemsViewModel sends ItemSelectorDeleteSaleOrderItemRequired"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.Navigation.Listener.Navigation.NavigationListener registers OpenSoEdit"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Navigation.Listener.Navigation.NavigationListener registers OpenCustomer"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Navigation.Listener.Navigation.NavigationListener registers OpenPoRequestsList"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Navigation.Listener.Navigation.NavigationListener registers OpenPoEdit"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Navigation.Listener.Navigation.NavigationListener registers OpenShipOrder"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Navigation.Listener.Navigation.NavigationListener registers OpenVendor"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Navigation.Listener.Navigation.NavigationListener registers OpenPoList"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Navigation.Listener.Navigation.NavigationListener registers SendEmailFromQuoting"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.Quoting.ViewModels.ApproveQuote.ApproveVendorQuoteItemViewModel sends OpenCustomerItemDetails"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.Quoting.ViewModels.ApproveQuote.ApproveVendorQuoteItemViewModel sends OpenVendorItemDetails"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.Quoting.ViewModels.PreQuote.PreQuoteEditViewModel sends QuoteRequestEdit"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.Quoting.ViewModels.QuoteReject.QuoteRejectViewModel sends QuoteRequestEdit"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.Quoting.ViewModels.VendorQuote.VendorQuoteEditViewModel sends SaleOrderEdit"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.Quoting.ViewModels.VendorQuote.VendorQuoteEditViewModel sends SaleOrderRefreshRelatedQuotes"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.Utils.Helpers.Messenger.DeleteEditViewModelsLinkedToChildren sends DeleteEditViewModelsLinkedToChildren"] = "the first commit's unit-of-measure set editor sends it on save, and no screen of this program waits for it",
        ["OMS.Utils.Helpers.Messenger.MessageSetMainGridSelectedRow`1 sends SetMainGridSelectedRow"] = "the first commit's unit-of-measure set editor sends it on save, and no screen of this program waits for it",
        ["OMS.ViewModels.Bill.Edit.BillViewModel sends BillAttentionNeededChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Bill.Edit.BillViewModel sends BillChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Bill.Edit.BillViewModel sends BillViewModel_SaveInternalSucceed"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Bill.Edit.BillViewModel sends Bill_TagChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Bill.Edit.BillViewModel sends DocumentTagEntityAttentionNeededAdded"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Bill.Helpers.BillGeneralTagAssignHelper sends Bill_TagChanged"] = "the first commit's bill quick view sends it through this helper, as the bill editor does, and no screen of this program waits for it",
        ["OMS.ViewModels.Bill.Helpers.BillGeneralTagAssignHelper sends DocumentTagChanged"] = "the first commit's bill quick view sends it through this helper, as the container load list does, and no screen of this program waits for it",
        ["OMS.ViewModels.Bill.List.BillItemListViewModel registers AddNewBill"] = "the first commit waits for it here, and no code of this program sends it; the bill editor's save reaches this list as BillEdited",
        ["OMS.ViewModels.Bill.QuickView.BillQuickViewDetailedPanelViewModel sends UpdateModel"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.CashRegister.CloseCashRegister.CloseCashRegisterViewModel registers AppModeChange"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.CashRegister.CloseCashRegister.CloseCashRegisterViewModel sends ClosedCashRegisterListReload"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Commission.CommissionReportListViewModel registers OrderApplied"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.ContainerLoadTracking.ContainerLoadTrackingListViewModel sends DocumentTagChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ContainerLoadTracking.Edit.ContainerLoadTrackingViewModel sends SalesOrderAttentionNeededChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ContainerLoadTracking.QuickView.ContainerLoadTrackingQuickViewPanelViewModel sends ItemsChanged_ContainerLoadTracking"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Core.AttachFiles.AttachFilesListViewModel sends FileUploadedToMedicalRecord"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Core.AttachFiles.AttachFilesListViewModel sends RefreshMedicalRecordDocuments"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Core.Helpers.EventsHelper sends TransactionLinkedEntity"] = "the first commit's project list sends it through this helper when it links documents, and no screen of this program waits for it",
        ["OMS.ViewModels.Crm.DetailedPanels.OpportunityDetailsViewModel registers CRMOpportunitySaleOrderEdited"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.CrmInventoryOverview.CrmInventoryOverviewItemsTabViewModel registers ItemListUpdate"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.Customer.CustomerAccountVerification.CustomerAccountVerificationViewModel sends INVOICE_LIST_REFRESH"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Customer.CustomerAccountVerification.CustomerAccountVerificationViewModel sends SALE_ORDER_ITEMS_REFRESH"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Customer.CustomerAccountVerification.CustomerAccountVerificationViewModel sends SALE_ORDER_PAYMENT_GRID_REFRESH"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.AddFromInvoiceDetailedPanelViewModel sends RepurchasePolicyEvaluationNeeded"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.AddFromInvoiceDetailedPanelViewModel sends SearchComplete"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.AddFromInvoiceDetailedPanelViewModel sends SuccessfullySaved"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.CustomerCredit.Edit.CustomerCreditViewModel sends ShowActiveAttentionChanged"] = "its attention lines send it as the first commit's vendor credit editor does, and no screen of this program waits for it",
        ["OMS.ViewModels.CustomerCredit.Edit.CustomerCreditViewModel sends UpdateOrderModel"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.CustomerCredit.QuickView.CustomerCreditQuickViewPanelViewModel sends OrderAttentionNeeded"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Dictionary.ArchiveItem.ArchiveItemEditViewModel sends LoadGroups"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Dictionary.CustomerType.CustomerTypeEditViewModel sends AddedNewModel with CustomerTypeDto"] = "the first commit sends it here for a new type; the customer type list reloads on CustomerTypeSaved, which the editor sends on every save",
        ["OMS.ViewModels.Dictionary.ExpenseTemplate.ExpenseTemplateListViewModel registers ExpenseTemplateDeleted"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.Dictionary.LocationMovement.LocationMovementListViewModel registers CheckItemsPermissions"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.Dictionary.UnitOfMeasure.UnitOfMeasureListViewModel registers AddedUnitOfMeasureSet"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.EcommerceShippingSchedule.EcommerceShippingScheduleViewModel sends ShipOrderSaved"] = "the first commit's NotifyChanges sends it here, as the ship order quick view does, and no screen of this program waits for it",
        ["OMS.ViewModels.FileStorage.FileStorageViewModel sends ImportFromFiles"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.FileStorage.FileStorageViewModel sends RefreshAllFiles"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.InventoryCount.Edit.InventoryCountOrderEditViewModel registers ItemScanned"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.Invoice.Edit.ActionsManager.InvoiceActionsManagerPanelViewModel sends InvoiceApproved"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Invoice.Edit.InvoiceViewModel sends InvoiceApproved"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Invoice.Edit.InvoiceViewModel sends InvoiceChanged"] = "its tags and attention send it as the first commit's invoice quick view does, and no screen of this program waits for it",
        ["OMS.ViewModels.Invoice.QuickView.InvoiceQuickViewPanelViewModel sends InvoiceChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Item.List.ItemListViewModel registers COMPANY_SETTINGS_SAVE"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.Item.LocationsList.ItemLocationsListViewModel registers CompanySettingsLoaded"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.Item.LocationsList.ItemLocationsListViewModel registers NewWarehouseSaved"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.Item.Managers.ItemEditInitManager registers FileStoreDeleted"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.Item.Managers.ItemEditInitManager registers ItemFileLoaded"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.Item.Pricing.BulkPriceUpdateItemPricingViewModel sends ItemPricingUpdated"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Item.ScanLogHistory.ScanExceptionListViewModel registers POSToggle"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.ItemReceipt.Edit.ItemReceiptViewModel registers ScanItem"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.ItemReceipt.Edit.Managers.ItemReceiptSaveManager sends RefreshPOOpenQty"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ItemReceipt.Edit.Managers.ItemReceiptSaveManager sends RefreshStockSerialItemsCount"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ItemReceipt.Edit.Managers.ItemReceiptSaveManager sends RefreshTransferOrderOpenQty"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ItemReceipt.Edit.Managers.ItemReceiptSaveManager sends RefreshTransferStockSerialItemsCount"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ItemReceipt.ItemReceiptListViewModel registers AddedCreditMemo"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.MainViewModel registers AddedUser"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.MainViewModel registers AddedWarehouse"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.MainViewModel sends RegionalSettingsUpdated"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PickOrder.DetailPanels.PickOrderQuickViewDetailedPanelViewModel registers UserWorkingChanged"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.PickOrder.DetailPanels.PickOrderQuickViewDetailedPanelViewModel sends TransactionReloaded"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PickOrder.Edit.PickOrderEditViewModel registers ScanItemsCompleted with IList`1<ScanItemModel>"] = "the first commit waits here for the scanned items, and no code of this program sends them (the scanner's stand-in sends its on/off state under this name)",
        ["OMS.ViewModels.PickOrder.Edit.PickOrderEditViewModel sends ORDER_PACK_ITEMS_VERIFIED"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PickOrder.Edit.PickOrderEditViewModel sends RefreshLineAttentionEditorMessage"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PickOrder.Edit.PickOrderEditViewModel sends RefreshRowErrorAndAttentionMessage"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PickOrder.List.PickOrderListViewModel registers UserAbsenceChanged"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.PurchaseOrder.Edit.Managers.PurchaseOrderInitManager registers UpdateTasksCount"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderViewModel sends CloseCurrentTab"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderViewModel sends OrderChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderViewModel sends OrderOverridesChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderViewModel sends PanelReloadDetailed"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderViewModel sends PurchaseOrderApproveOrAcceptChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderViewModel sends SetOrderLatestMessage"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PurchaseOrder.List.PurchaseOrderItemListViewModel registers PurchaseOrderListItemDeleted"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.PurchaseOrder.List.PurchaseOrderItemListViewModel registers PurchaseOrderListItemUpdated"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.PurchaseOrder.RequestsList.PurchaseOrderRequestListViewModel registers CreatedPORequests"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.PurchaseOrder.RequestsList.PurchaseOrderRequestListViewModel registers PORequestsLinkedToPO"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.PurchaseOrder.RequestsList.PurchaseOrderRequestListViewModel sends CreatePoFromRequests"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PurchaseOrder.RequestsList.PurchaseOrderRequestListViewModel sends CreatedPOList"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.PurchaseOrder.RequestsList.PurchaseOrderRequestListViewModel sends DeletedPORequests"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Reports.SalesSummaryReport.SalesSummaryReportViewModel sends Shortcut"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends AttentionNeededReasonAssigned"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends CheckMarkerRemoved"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends EstimateRejected"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends FilesListForSaleOrderHasUploaded"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends OrderChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends OrderClosedOrCanceled"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends RefreshAllocationGridAfterSaleOrderUpdate"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends RefreshOrderItemGridAfterSOUpdate"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends ReloadEstimateInteractions"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends SaleOrderGroupItemsDeleted"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends SaleOrderPrintOrPickTicket"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel sends SaleOrderStatusChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderHoldOnManager sends NEW_SALE_ORDER_SAVED"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderHoldOnManager sends RELOAD_ORDERS_TAB"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderSaveDraftManager sends RefreshStockSaleOrders"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderUtilsManager sends OrderApprovedByCustomer"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderUtilsManager sends RefreshLinkedQuotes"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.Managers.PurchaseOrder.SaleOrderToPurchaseProcessManager sends FilterPo"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels.PosSpecialOrderRequestsListViewModel registers OpenPoCreationDialog"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.SaleOrder.PointOfSale.DiscountCampaign.DiscountCampaignViewModel sends DiscountCampaignSaved"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.SaleOrder.PointOfSale.PointOfSaleViewModel registers CustomerSelectedEcommerce"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.SaleOrder.PointOfSale.PosOrderBeforePaymentMessage sends PosOrderBeforePayment"] = "the first commit's point of sale sends it before it takes payment, and no screen of this program cancels it",
        ["OMS.ViewModels.SaleOrder.QuickView.SaleOrderQuickViewPanelViewModel sends SalesOrderAttentionNeededChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ShipOrders.DetailedPanels.ShipOrderQuickViewPanelViewModel sends PickTicketSaved"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ShipOrders.DetailedPanels.ShipOrderQuickViewPanelViewModel sends ShipOrderAccountLockRefreshRequested"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ShipOrders.DetailedPanels.ShipOrderQuickViewPanelViewModel sends ShipOrderSaved"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ShipOrders.Edit.ShipOrderViewModel sends DocumentAttentionNeeded"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ShipOrders.Edit.ShipOrderViewModel sends HaveOpenSaleOrderChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ShipOrders.Edit.ShipOrderViewModel sends RefreshDropDownTagsOnParentView"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.ShipOrders.ScheduleList.ShipOrderScheduleListViewModel registers RepackingAllocationProcessed"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.ShipOrders.ScheduleList.ShipOrderScheduleListViewModel sends ShipOrderSaved"] = "the first commit's NotifyChanges sends it here, as the ship order quick view does, and no screen of this program waits for it",
        ["OMS.ViewModels.TransactionPanel.AcknowledgementInfoViewModel sends SaleOrderIsApproved"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.TransactionPanel.AcknowledgementInfoViewModel sends SaleOrderIsRejected"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.TransferOrder.Edit.ActionsManager.TransferOrderActionsManagerPanelViewModel sends TransferOrder_Refresh"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.TransferOrder.Edit.TransferOrderEditViewModel registers QuickDynamicDictionaryCreateButton_Clicked"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.TransferOrder.Edit.TransferOrderEditViewModel registers QuickDynamicDictionaryCreated"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.TransferOrder.Edit.TransferOrderEditViewModel registers TransferOrderReceived"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.TransferOrder.Edit.TransferOrderEditViewModel registers TransferOrderShipped"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.TransferOrder.Edit.TransferOrderEditViewModel sends OrderUpdatedFromEdit"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.TransferOrder.Edit.TransferOrderEditViewModel sends SetTransferOrderAsProcessed"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.TransferOrder.Edit.TransferOrderEditViewModel sends TransferOrderDetail_OnShowItemReceipt"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.TransferOrder.Edit.TransferOrderEditViewModel sends TransferOrderLoaded"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.TransferOrder.List.TransferOrderListViewModel sends UnConfirmedMessageDialog"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.Vendor.List.VendorTransactionsListViewModel registers VendorTransactionsChanged"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.VendorCredit.Edit.VendorCreditViewModel sends ShowActiveAttentionChanged"] = "the first commit sends it here, and no screen of this program waits for it",
        ["OMS.ViewModels.VendorCredit.VendorCreditListViewModel registers LabelAddedFromLabelSelectorEditorControl"] = "the first commit waits for it here, and no code of this program sends it",
        ["OMS.ViewModels.VendorCredit.VendorCreditListViewModel sends RefreshWorkflowTagsToViewForm"] = "the first commit sends it here, and no screen of this program waits for it",
    };

    /// <summary>
    /// Open, as "Type sends Name" or "Type registers Name", by kind: a message whose other end would be behaviour that no
    /// screen has yet (README, "Known limitations"); each one met leaves this list.
    /// </summary>
    private static readonly Dictionary<string, string> NotMetYet = new()
    {
        ["OMS.ViewModels.ViewService sends ScanItemsCompleted with Boolean"] = "the barcode scanner's on/off state, which no screen listens for (the scanner is a device outside the program; the pick order editor waits under this name for the scanned items)",
    };

    /// <summary>
    /// Fails with one line per unlisted fault and one line per stale listed key, joined by new
    /// lines, so a single run shows every mismatch instead of stopping at the first one.
    /// </summary>
    [Fact]
    public void Each_message_sent_is_registered_and_each_registered_is_sent()
    {
        // Both lists come from one IL scan. Each entry is the outermost type that hands the value
        // on, the numeric enum value, the payload type name or null, and the caller key.
        var (sent, registered) = Messages();
        // Sorted so the failure text lists faults in a stable order between runs. Its keys use the
        // same string form as FirstCommit and NotMetYet, because the lookups in those dictionaries
        // are exact string matches.
        var failing = new SortedDictionary<string, string>();
        // The same check runs twice with the roles swapped: first each send looks for a
        // registration, then each registration looks for a send. The verb and noun only shape the
        // key and the failure text; the matching is identical in both passes.
        foreach (var (ends, other, verb, noun) in new[] { (sent, registered, "sends", "registers"), (registered, sent, "registers", "sends") })
        {
            // One type can appear several times for the same value, from different callers or with
            // different payloads. Each entry is judged on its own, and a repeated failure key
            // keeps only the first reason because TryAdd is used below.
            foreach (var message in ends)
            {
                // Collects the payloads of every opposite end with the same numeric value.
                // Matching on the number rather than the name lets two enum aliases of one value
                // pair with each other.
                var payloads = other.Where(end => end.Value == message.Value).Select(end => end.Payload).ToList();
                // A null payload on either side means the IL did not show the type, so it matches
                // anything instead of being reported. For example, a send of value 5 with Int64
                // passes against a registration of 5 with null, but fails when the only
                // registrations of 5 carry String.
                if (!payloads.Any(payload => payload == null || message.Payload == null || payload == message.Payload))
                {
                    // The key gains " with Payload" only when some opposite end exists, which
                    // makes it a payload mismatch. Since such a failure needs a non-null payload
                    // on this side, the suffix is never empty. With no opposite end, the key is
                    // just "Type verb Names". Names joins every alias of the value with " = ", so
                    // list keys must spell all aliases in enum order.
                    failing.TryAdd($"{message.Type} {verb} {Names(message.Value)}" + (payloads.Count == 0 ? "" : $" with {message.Payload}"), payloads.Count == 0 ? $", which nothing {noun}"
                        : $", which nothing {noun} with it ({string.Join(", ", payloads.Distinct().Order())}): Messenger.Send reaches only the handlers of the type sent");
                }
            }
        }

        // Unlisted faults are reported with their reason appended. Keys of FirstCommit or
        // NotMetYet that no longer appear in failing are reported as stale, so both lists shrink
        // once a message gains its other end.
        var failures = failing.Where(fault => !FirstCommit.ContainsKey(fault.Key) && !NotMetYet.ContainsKey(fault.Key)).Select(fault => fault.Key + fault.Value)
            .Concat(FirstCommit.Keys.Concat(NotMetYet.Keys).Where(key => !failing.ContainsKey(key)).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        // Asserting false on the count puts the joined failure lines into the test output as its
        // message.
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// Editors opened as a tab whose Save stores and tells no list, with the reason: the first commit's own, where no list
    /// shows what they store.
    /// </summary>
    private static readonly Dictionary<string, string> TellsNoList = new()
    {
        ["OMS.ViewModels.Dictionary.TaxCode.Settings.TaxCodeSettingsEditViewModel"] = "the company's tax code settings, which the menu opens and no list shows",
        ["OMS.ViewModels.Settings.NotificationSettings.NotificationSettingsViewModel"] = "the notification settings, which the menu opens and no list shows",
        ["OMS.ViewModels.Settings.SyncerSettingsEditViewModel"] = "the syncer's settings, which the menu opens and no list shows",
    };

    /// <summary>
    /// Messages that an editor opened as a tab sends on Save and that no list registers, as "Type sends Name on Save", with
    /// the reason: the first commit's own, sent for a screen that is not a list, or for none.
    /// </summary>
    private static readonly Dictionary<string, string> SentToNoList = new()
    {
        ["OMS.Quoting.ViewModels.VendorQuote.VendorQuoteEditViewModel sends SaleOrderEdit on Save"] = "the first commit sends it on save for the sale order editor, and no screen of this program waits for it",
        ["OMS.Quoting.ViewModels.VendorQuote.VendorQuoteEditViewModel sends SaleOrderRefreshRelatedQuotes on Save"] = "the first commit sends it on save for the sale order editor's related quotes, and no screen of this program waits for it",
        ["OMS.ViewModels.Dictionary.ArchiveItem.ArchiveItemEditViewModel sends LoadGroups on Save"] = "the first commit sends it on save, and no screen of this program waits for it",
        ["OMS.ViewModels.Dictionary.CustomerType.CustomerTypeEditViewModel sends AddedNewModel on Save"] = "the first commit sends it for a new type; the customer type list reloads on CustomerTypeSaved, which the editor sends on every save",
        ["OMS.ViewModels.Dictionary.UnitOfMeasure.UnitOfMeasureSetEditViewModel sends UnitOfMeasureSetEditDialog on Save"] = "the item editor that opened the set editor waits for it while the set editor is open, to pick the saved set; no list shows sets",
        ["OMS.ViewModels.Settings.CompanySettingsEditViewModel sends ReloadResourcesCompanySettings on Save"] = "the settings and price level bindings (SettingsBindableViewModel, PriceLevelsBindableViewModel) wait for it to take the saved settings; no list shows them",
    };

    /// <summary>
    /// An editor opened as a tab tells the lists what it stored: a view that NavigationManager.ShowMdi opens (a tab, whose
    /// closing hands its result to no one), whose view model from its locator is an EditViewModel, and whose Save or
    /// SaveModelAsync (with what they run) reaches a store call of the server (of OMS.Remote, or of OMS.Quoting's own
    /// services), also reaches NavigationManager.ReloadData, which reloads the open lists, or sends a message that a list
    /// (an IListViewModel) registers with that payload. Else an open list shows the record as it was till it is searched again.
    /// Each message that such an editor's Save sends is judged by itself: a list registers it with that payload, else the
    /// list that waits for the save is told nothing (a save sending InvoiceApproved where the invoice list waits for InvoiceSaved).
    /// </summary>
    [Fact]
    public void An_editor_tab_that_stores_tells_the_lists()
    {
        // Reuses the same IL scan. Here the caller key of each send ties a message to the Save
        // bodies found below, and the payload decides whether a list registration matches it.
        var (sent, registered) = Messages();
        // Disposed when the test method ends. Its Context is used to enumerate OMS types and its
        // Roots to pair view files with view models.
        using var views = new ViewBindings();
        // A list is any type, from an OMS*.dll in the test output folder, that has an interface
        // whose simple name is IListViewModel, checked inside ViewBindings.Try. Full names are
        // kept so they compare directly with the Type field of the message ends.
        var lists = Directory.GetFiles(AppContext.BaseDirectory, "OMS*.dll").Select(Path.GetFileName).SelectMany(assembly => ViewBindings.OmsTypes(views.Context, assembly!))
            .Where(type => ViewBindings.Try(() => type.GetInterfaces().Any(face => face.Name == "IListViewModel"))).Select(type => type.FullName).ToHashSet();
        // Registrations made by list types. A message reaches a list only when one of these has
        // the same value and a compatible payload, where null on either side counts as compatible.
        var told = registered.Where(end => lists.Contains(end.Type)).ToList();
        // Maps a view's class name to the view models bound to it. The name is the last segment of
        // the x:Class attribute in the view's XAML under the repository root, so
        // x:Class="OMS.Views.Bill.BillView" gives BillView. A lookup is used because one view can
        // have several roots; a view with no binding gives an empty group.
        var viewModels = views.Roots.ToLookup(root => Regex.Match(File.ReadAllText(Path.Combine(MainMenuTests.RepositoryRoot(), root.File)), @"x:Class=""[\w.]*\.(\w+)""").Groups[1].Value, root => root.ViewModel);
        // Simple names of views opened as tabs. It is a set because the same view can be opened
        // from many call sites.
        var tabs = new HashSet<string>();
        // Only these three assemblies are scanned for ShowMdi calls; a tab opened from any other
        // assembly is not seen by this test.
        foreach (var assembly in new[] { "OMS.dll", "OMS.Quoting.dll", "OMS.ViewModels.Core.dll" })
        {
            // One reader per assembly, disposed as soon as that assembly's ShowMdi type arguments
            // have been collected.
            using var calls = new MethodCalls(assembly);
            // Any call to a method named ShowMdi counts, whatever its declaring type. Its first
            // generic argument is taken as the view's name; a call without one yields null, which
            // OfType<string> drops.
            tabs.UnionWith(calls.Reader.MethodDefinitions.SelectMany(calls.Instructions).Where(i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name == "ShowMdi")
                .Select(i => calls.TypeArguments(i.Token).FirstOrDefault()).OfType<string>());
        }

        // Keyed either by a view model's full name or by "… sends Name on Save". These are the two
        // key forms that TellsNoList and SentToNoList use, so a listed key is matched exactly.
        var failing = new SortedDictionary<string, string>();
        // Each view model bound to a tab view that derives from EditViewModel. Distinct makes each
        // one appear once, even when several tab views share it.
        foreach (var viewModel in tabs.SelectMany(view => viewModels[view]).Where(type => ViewBindings.Derives(type, "EditViewModel")).Distinct())
        {
            // Opens the assembly that declares the view model, named from its assembly name plus
            // ".dll", because method bodies are read from there.
            using var calls = new MethodCalls(viewModel.Assembly.GetName().Name + ".dll");
            // The bodies of Save and SaveModelAsync that Bodies returns for the type. They are
            // pooled so that the checks below treat them as one save path.
            var bodies = new[] { "Save", "SaveModelAsync" }.SelectMany(name => calls.Bodies(calls.Type(viewModel.FullName!), name)).ToList();
            // Flattens the calls of all those bodies into one list. A store made in one body and
            // the reload made in another therefore still count together.
            var called = bodies.SelectMany(calls.Calls).ToList();
            // Caller keys of the Save bodies, built with Key exactly as Messages builds its Caller
            // field. A send recorded there can then be tied to this editor by string equality.
            var keys = bodies.Select(body => Key(calls.FullName(calls.Reader.GetMethodDefinition(body).GetDeclaringType()), calls.Name(body), calls.Signature(body).ParameterTypes)).ToHashSet();
            // A store is a call into OMS.Remote or into a type under OMS.Quoting.Services whose
            // name contains Save, Update, Create, Add, Insert or Store anywhere, so both
            // UpdateOrder and GetCreatedBy match. The editor fails only when it stores and neither
            // calls NavigationManager.ReloadData nor sends, from a Save body, a value that some
            // list registers with a compatible payload.
            if (called.Any(call => (call.Assembly == "OMS.Remote" || calls.FullName(call.Parent).StartsWith("OMS.Quoting.Services.")) && Regex.IsMatch(call.Name, "Save|Update|Create|Add|Insert|Store"))
                && !called.Any(call => call.Name == "ReloadData" && calls.FullName(call.Parent) == "OMS.ViewModels.Core.Navigation.NavigationManager")
                && !sent.Any(end => keys.Contains(end.Caller) && told.Any(list => list.Value == end.Value && (list.Payload == null || end.Payload == null || list.Payload == end.Payload))))
            {
                // Plain assignment is enough, since Distinct above makes each view model occur
                // once in this loop.
                failing[viewModel.FullName!] = $"{viewModel.FullName} stores on Save in its tab, but neither reloads the lists (NavigationManager.ReloadData) nor sends a message that a list registers";
            }

            // Runs whether or not the store check passed. Every message sent from a Save body must
            // reach some list, so a send that only non-list types register still fails here.
            foreach (var end in sent.Where(end => keys.Contains(end.Caller) && !told.Any(list => list.Value == end.Value && (list.Payload == null || end.Payload == null || list.Payload == end.Payload))))
            {
                // The key names all aliases of the value but not the payload; this is the exact
                // form SentToNoList uses.
                var key = $"{viewModel.FullName} sends {Names(end.Value)} on Save";
                // TryAdd keeps the first reason when one value is sent several times from these
                // bodies, for example with different payloads. The payload is named in the reason
                // only when the IL showed it.
                failing.TryAdd(key, $"{key}, which no list registers" + (end.Payload == null ? "" : $" with {end.Payload}"));
            }
        }

        // Unlike in the first test, each failure text already starts with its key, so only the
        // value is reported. Listed keys that are no longer produced are reported as stale.
        var failures = failing.Where(fault => !TellsNoList.ContainsKey(fault.Key) && !SentToNoList.ContainsKey(fault.Key)).Select(fault => fault.Value)
            .Concat(TellsNoList.Keys.Concat(SentToNoList.Keys).Where(key => !failing.ContainsKey(key)).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        // Reports every unlisted fault and every stale key together, one per line.
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>The names of a value (several where the enum gives it another name).</summary>
    private static string Names(long value) => string.Join(" = ", Enum.GetNames<EventMessageTypes>().Where(name => (long)Enum.Parse<EventMessageTypes>(name) == value));

    /// <summary>
    /// The values sent and registered, each with the name of the outermost type whose code hands it on, the payload's type
    /// (Send&lt;T&gt;'s or Register&lt;T&gt;'s T; Object for Send without one; null where the IL does not show it) and the key of
    /// the method that hands it on ("" for an IEventMessage made): Messenger.Send reaches only the handlers registered for the
    /// type it sends. A method that hands an EventMessageTypes parameter on to Messenger's Send, Notify or Register (or to such
    /// a method) is followed from its callers; a getter that returns a constant gives that constant; each value of a
    /// conditional counts; a value the IL does not show is left out.
    /// </summary>
    private static (List<(string Type, long Value, string? Payload, string Caller)> Sent, List<(string Type, long Value, string? Payload, string Caller)> Registered) Messages()
    {
        // Every DLL in the test output folder, kept when it is OMS.Utils itself or references
        // OMS.Utils by name. Uses opens each candidate once just to read its reference table.
        var assemblies = Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Select(Path.GetFileName).OfType<string>().Where(name => name == "OMS.Utils.dll" || Uses(name)).ToList();
        // Each call that hands on an EventMessageTypes argument: the callee (its type, name and parameter count), the
        // argument's slot in the callee (0 is this), and the argument: a constant, or a slot of the caller; and the call's type arguments.
        var handed = new List<(string Callee, int Slot, object? Value, string Caller, string Type, string[] Arguments)>();
        // made collects full names of every type constructed with newobj. used collects keys of
        // Messenger methods called from outside Messenger, so that a constant sent inside
        // Messenger counts only when other code calls the method that holds it.
        var (made, used) = (new HashSet<string>(), new HashSet<string>());
        // Maps a type's full name to the constant its MessageType getter returns. Later, only
        // types found in made count as sends. A type name met in two assemblies keeps the value
        // from the one scanned last.
        var messageTypes = new Dictionary<string, long>();
        // Each assembly gets its own reader, disposed at the end of the iteration. Handles such as
        // the keys of constants only mean something inside that assembly, which is why handed
        // stores strings instead.
        foreach (var assembly in assemblies)
        {
            using var calls = new MethodCalls(assembly);
            // A parameterless method whose IL is exactly a constant load followed by ret counts as
            // a constant getter, provided Constant gives a long for that load. For example, a body
            // that loads 3 and returns maps that method to 3. A body with any third instruction is
            // left out.
            var constants = calls.Reader.MethodDefinitions.Where(method => calls.Signature(method).ParameterTypes.Length == 0)
                .Select(method => (method, il: calls.Instructions(method).ToList())).Where(body => body.il.Count == 2 && body.il[1].Code == OpCodes.Ret && calls.Constant(body.il[0].Code, body.il[0].Token) is long)
                .ToDictionary(body => body.method, body => (long)calls.Constant(body.il[0].Code, body.il[0].Token)!);
            // Of those getters, only the ones named get_MessageType are recorded, keyed by
            // declaring type. This gives each message type's value without constructing an
            // instance.
            foreach (var (method, value) in constants.Where(constant => calls.Name(constant.Key) == "get_MessageType"))
            {
                messageTypes[calls.FullName(calls.Reader.GetMethodDefinition(method).GetDeclaringType())] = value;
            }

            // Visits every type definition, nested ones included, and each of its methods, so that
            // every call site in the assembly is seen.
            foreach (var type in calls.Reader.TypeDefinitions)
            {
                foreach (var method in calls.Reader.GetTypeDefinition(type).GetMethods())
                {
                    // The walked method's own signature provides both the key that its calls are
                    // credited to and the number of argument slots it starts with.
                    var own = calls.Signature(method);
                    // The caller key has the same form as callee keys, so a method recorded here
                    // as a caller can later be matched as a callee when ends grows.
                    var caller = Key(calls.FullName(type), calls.Name(method), own.ParameterTypes);
                    // Sends and registrations are credited to the outermost enclosing type, so
                    // code in a nested type counts for the type that holds it, which is the form
                    // the list keys use.
                    var outer = calls.FullName(calls.OuterType(type));
                    // Decides what a step pushes during the walk. A constant load pushes its
                    // value, and a call to a constant getter of this same assembly pushes that
                    // getter's value, so passing SomeType.Kind works like passing a literal.
                    // Anything else pushes null, meaning unknown.
                    object? Push(OpCode code, int token, List<object?> popped) =>
                        calls.Constant(code, token) ?? (code.FlowControl == FlowControl.Call && MetadataTokens.EntityHandle(token) is { Kind: HandleKind.MethodDefinition } called
                            && constants.TryGetValue((MethodDefinitionHandle)called, out var constant) ? constant : null);
                    // Arguments start as Slot markers, with slot 0 as this for instance methods.
                    // An instance method with two parameters gets Slot(0), Slot(1) and Slot(2), so
                    // a value that reaches a call still as Slot(2) is the method's second
                    // parameter being passed on.
                    var slots = Enumerable.Range(0, own.ParameterTypes.Length + (own.Header.IsInstance ? 1 : 0)).Select(slot => (object?)new Slot(slot));
                    // Keeps only steps with call flow, which includes newobj, so constructors are
                    // seen too. calli is excluded because its token is a signature, not a method.
                    // Each step carries the values popped for it.
                    foreach (var (code, token, popped) in calls.Walk(method, Push, slots).Where(step => step.Code.FlowControl == FlowControl.Call && step.Code != OpCodes.Calli))
                    {
                        // Resolves the callee from the call's token. Its signature and declaring
                        // type give the callee key, in the same Type.Name(params) form as caller
                        // keys.
                        var callee = calls.Callee(token);
                        var (signature, parent) = (calls.Signature(callee.Method), calls.FullName(callee.Parent));
                        var key = Key(parent, callee.Name, signature.ParameterTypes);
                        // Any construction marks its type as made. Combined with messageTypes,
                        // this turns making an IEventMessage into a send of its value.
                        if (code == OpCodes.Newobj)
                        {
                            made.Add(parent);
                        }

                        // Calls from Messenger into itself are not marked as used, so a Messenger
                        // method reached only from inside Messenger does not count its own
                        // constants.
                        if (parent == Messenger && outer != Messenger)
                        {
                            used.Add(key);
                        }

                        // Each parameter whose type's simple name is EventMessageTypes records
                        // what was popped for it.
                        for (var parameter = 0; parameter < signature.ParameterTypes.Length; parameter++)
                        {
                            if (signature.ParameterTypes[parameter] == "EventMessageTypes")
                            {
                                // The callee's arguments are the last entries popped, so the
                                // parameter's value sits at popped.Count minus the parameter count
                                // plus its index: with this, a and b popped, parameter 1 is at 3 -
                                // 2 + 1 = 2. The stored slot adds 1 for an instance callee, to
                                // match the callee's own Slot numbering. Values may give several
                                // entries, one per value of a conditional.
                                handed.AddRange(MethodCalls.Values(popped[popped.Count - signature.ParameterTypes.Length + parameter])
                                    .Select(value => (key, parameter + (signature.Header.IsInstance ? 1 : 0), value, caller, outer, calls.TypeArguments(token))));
                            }
                        }
                    }
                }
            }
        }

        // Messenger's own Send and Register (their payload their T, or Object), then each method that hands its parameter on
        // to one of them, however deep (its payload the type its call gives, or, as "!!0", a type argument of its own).
        var ends = new Dictionary<(string Callee, int Slot), (bool Send, string Payload)>();
        // Seeds the chain with each call to a Messenger Send or Register overload that receives an
        // EventMessageTypes argument. The end key is the callee and the slot of that argument, as
        // seen from its callers.
        foreach (var call in handed.Where(call => call.Callee.StartsWith(Messenger + ".Send(") || call.Callee.StartsWith(Messenger + ".Register(")))
        {
            // A call with type arguments takes its payload from the first one, written !!0 and
            // resolved per call. A call without type arguments sends or registers as Object.
            ends[(call.Callee, call.Slot)] = (call.Callee.StartsWith(Messenger + ".Send("), call.Arguments.Length > 0 ? "!!0" : "Object");
        }

        // Resolves a !!n placeholder against a call's type arguments. "!!0" with arguments
        // ["Int64"] gives Int64, while "!!1" with one argument, or any plain name, is returned
        // unchanged. An unresolved placeholder later becomes a null payload.
        string Payload(string payload, string[] arguments) => payload.StartsWith("!!") && int.Parse(payload[2..]) < arguments.Length ? arguments[int.Parse(payload[2..])] : payload;
        // Repeats until a whole pass adds no end, so a parameter passed down through any number of
        // wrapper methods becomes an end. Passes only add keys, and the set of caller slots is
        // finite, so the loop stops.
        for (var grown = true; grown;)
        {
            // Cleared at the start of each pass and set again only when TryAdd adds a new end.
            grown = false;
            // A call whose enum argument is still the caller's own unchanged Slot makes that
            // caller slot an end of the same kind. For example, a static Notify(EventMessageTypes
            // t) that calls Messenger.Send(t) makes (Notify's key, slot 0) a send end with payload
            // Object.
            foreach (var call in handed.Where(call => call.Value is Slot && ends.ContainsKey((call.Callee, call.Slot))))
            {
                var end = ends[(call.Callee, call.Slot)];
                // The payload is resolved with this call's type arguments, so a generic wrapper
                // passes on its own !!0 while a concrete call fixes a type. TryAdd keeps the first
                // kind and payload found for a caller slot, so a slot that reaches both Send and
                // Register keeps whichever was met first.
                grown |= ends.TryAdd((call.Caller, ((Slot)call.Value!).Index), (end.Send, Payload(end.Payload, call.Arguments)));
            }
        }

        // A constant that Messenger's own code sends counts where some other code calls the method that holds it.
        var found = handed.Where(call => call.Value is long && ends.ContainsKey((call.Callee, call.Slot)) && (call.Type != Messenger || used.Contains(call.Caller)))
            .Select(call => (End: ends[(call.Callee, call.Slot)], call.Type, Value: (long)call.Value!, call.Arguments, call.Caller))
            .Select(call => (call.End.Send, call.Type, call.Value, Payload: Payload(call.End.Payload, call.Arguments) is var payload && payload != "" && !payload.StartsWith("!!") ? payload : null, call.Caller)).ToList();
        // Sends are the send ends found with a constant value, plus one entry per constructed type
        // that has a MessageType getter. Such an entry's payload is its own simple name, so
        // OMS.X.Outer+BarMessage gives BarMessage, or null for a generic type, and its caller is
        // "". Distinct drops entries equal in all four fields.
        var sent = found.Where(call => call.Send).Select(call => (call.Type, call.Value, call.Payload, call.Caller))
            .Concat(messageTypes.Where(message => made.Contains(message.Key)).Select(message => (message.Key, message.Value, message.Key.Contains('`') ? null : message.Key.Split('.', '+')[^1], ""))).Distinct().ToList();
        // Registrations are the register ends found, deduplicated on the whole tuple. The same
        // value registered by one type from two methods therefore stays as two entries, one per
        // caller key.
        return (sent, found.Where(call => !call.Send).Select(call => (call.Type, call.Value, call.Payload, call.Caller)).Distinct().ToList());
    }

    /// <summary>A method's key: its type's full name, its name and its parameters' types.</summary>
    private static string Key(string type, string method, IEnumerable<string> parameters) => $"{type}.{method}({string.Join(",", parameters)})";

    /// <summary>Whether the assembly references OMS.Utils.</summary>
    private static bool Uses(string assembly)
    {
        // Opens the assembly only to read its reference table, and disposes the reader when the
        // method returns.
        using var calls = new MethodCalls(assembly);
        // Compares reference names alone, so any version of OMS.Utils counts.
        return calls.Reader.AssemblyReferences.Any(reference => calls.Reader.GetString(calls.Reader.GetAssemblyReference(reference).Name) == "OMS.Utils");
    }

    /// <summary>An argument slot of the method walked, as the value it starts with.</summary>
    private sealed record Slot(int Index);
}
