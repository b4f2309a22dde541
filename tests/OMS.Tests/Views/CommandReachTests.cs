using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each public command of a view model of OMS, OMS.Quoting and OMS.ViewModels.Core (a class deriving from BaseViewModel
/// or named …ViewModel) can be run: a view binds it (a binding that ViewBindings resolves lands on the type that declares
/// it; a binding in a template, whose data context is not known, by its name), or code reads it (a call of its getter in
/// the IL, as MethodCalls reads it: a code-behind's handler, another view model). A row command that no view raises leaves its job
/// unreachable; a command that another control runs is listed with that control, as the README names it. The types are
/// read from the built assemblies' metadata, since loading the view models needs WPF.
/// </summary>
public class CommandReachTests
{
    private static readonly string[] Assemblies = ["OMS.dll", "OMS.Quoting.dll", "OMS.ViewModels.Core.dll"];

    /// <summary>Commands that another control runs, as "ViewModel.Command", with that control (the README names them).</summary>
    private static readonly Dictionary<string, string> RunElsewhere = new()
    {
        ["OpenBillListItemViewModel.OpenLinkedDocumentQuickViewCommand"] = "the bulk bill payment's \"Show purchase order quick view\" shows the linked purchase order the same way",
    };

    /// <summary>
    /// Not bound yet, as "ViewModel.Command", by kind: the commands that no control of their screen raises at this point
    /// (README, "Known limitations"); each one bound leaves this list.
    /// </summary>
    private static readonly Dictionary<string, string> NotBoundYet = new()
    {
        ["AddressItemViewModel.AddNewZoneCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["AddressItemViewModel.CheckIfPhoneNumber1IsUniqueCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["AddressItemViewModel.CheckIfPhoneNumber2IsUniqueCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["AddressItemViewModel.SearchContactCardsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ApproveVendorQuoteItemViewModel.ApplyListCostCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ApproveVendorQuoteItemViewModel.EditListCostCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ApproveVendorQuoteViewModel.EditNewQuoteRejectReasonCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["AssemblyOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["AssemblyOrderItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["AssignItemPricesCustomerViewModel.DeleteCustomerCommand"] = "a row or panel command that its screen's view places no control for",
        ["BaseCostOptionViewModel.OpenSourceDocumentCommand"] = "a row or panel command that its screen's view places no control for",
        ["BillExpenseViewModel.AddNewCustomerCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["BillGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["BillItemListItemViewModel.OpenCltOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["BillItemViewModel.AddNewCustomerCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["BillItemViewModel.CheckVendorDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["BillItemViewModel.OpenAddItemDialogCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["BillItemViewModel.OpenPurchaseOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["BillItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["BillListItemViewModel.ContextMenuOpeningCommand"] = "a row or panel command that its screen's view places no control for",
        ["BillQuickViewDetailedPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["BulkPricingChipOptionViewModel.SelectCommand"] = "a row or panel command that its screen's view places no control for",
        ["BulkPricingMethodOptionViewModel.SelectCommand"] = "a row or panel command that its screen's view places no control for",
        ["BulkPricingRoundModeOptionViewModel.SelectCommand"] = "a row or panel command that its screen's view places no control for",
        ["BulkSendEmailOrSmsDialogItemViewModel.AddNewContactCardCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CRMInventoryOfferViewPriceSheetsListItemViewModel.OpenLinkedOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["CartonCBMRuleViewModel.ApplyCaseQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["CartonCBMRuleViewModel.EditCaseQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ColorViewModel.OpenDialogCommand"] = "a row or panel command that its screen's view places no control for",
        ["ColumnSelectorViewModel.FilterCommand"] = "a row or panel command that its screen's view places no control for",
        ["CommissionSettingsRuleItemViewModel.OpenCommissionPenaltiesCommand"] = "a row or panel command that its screen's view places no control for",
        ["CompleteProductionWorkOrderFlowItemViewModel.PrintBomLabelCommand"] = "a row or panel command that its screen's view places no control for",
        ["CompleteProductionWorkOrderFlowItemViewModel.PrintTicketLabelCommand"] = "a row or panel command that its screen's view places no control for",
        ["ContactCardItemViewModel.CheckIfPhoneNumberIsUniqueCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ContactCardItemViewModel.OnLostFocusEmailCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ContactCardItemViewModel.OnLostFocusShipToMobileNumberCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ContactCardSelectionViewModel.AddNewContactCardCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ContainerLoadOrderItemListItemViewModel.OpenCltOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["ContainerLoadTrackingQuickItemViewPanelViewModel.OpenVendorEditFromListCommand"] = "a row or panel command that its screen's view places no control for",
        ["CreateProductionMarkeredRequestViewModel.SearchMarkersCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CreateProductionMarkeredRequestViewModel.SearchWorkOrderTemplatesCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CreateProductionMarkeredRequestViewModelBase.SearchItemSetsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CreateProductionRequestViewModel.SearchWorkOrderTemplatesCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CrmBrandCustomersItemViewModel.OpenCustomerCommand"] = "a row or panel command that its screen's view places no control for",
        ["CurrentUserViewModel.CheckUserRoleCommand"] = "a row or panel command that its screen's view places no control for",
        ["CustomerAccountVerificationInvoiceItemViewModel.OpenInvoiceEditCommand"] = "a row or panel command that its screen's view places no control for",
        ["CustomerContactGroupViewModel.AddGroupInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["CustomerCreditGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["CustomerCreditItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["CustomerCreditItemViewModel.OpenAddItemDialogCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CustomerCreditItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["CustomerCreditItemViewModel.SearchAreasByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CustomerCreditItemViewModel.SearchUnitsOfmeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CustomerCreditQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["CustomerLinkedItemViewModel.ViewItemPriceHistoryCommand"] = "a row or panel command that its screen's view places no control for",
        ["CustomerTransactionListItemViewModel.OpenOrderEditCommand"] = "a row or panel command that its screen's view places no control for",
        ["CustomerTransactionListItemViewModel.OpenOrderQuickViewCommand"] = "a row or panel command that its screen's view places no control for",
        ["DepositEditItemViewPanelViewModel.OpenVendorEditFromListCommand"] = "a row or panel command that its screen's view places no control for",
        ["EditableListViewModel`3.AddUserTaskCommand"] = "a row or panel command that its screen's view places no control for",
        ["EditableListViewModel`3.NewCommand"] = "a row or panel command that its screen's view places no control for",
        ["GoogleAddressSearchViewModel.SearchPlacesCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["IAddFreightParentViewModel.AddFreightItemCommand"] = "a row or panel command that its screen's view places no control for",
        ["IUserTaskOrderViewModel.ContextMenuOpeningCommand"] = "a row or panel command that its screen's view places no control for",
        ["ImportCustomersDetailedPanelViewModel.CreateCommand"] = "a row or panel command that its screen's view places no control for",
        ["InventoryAdjustmentItemViewModel.QTYDifferenceFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InventoryAdjustmentItemViewModel.ShowAddLotCommand"] = "a row or panel command that its screen's view places no control for",
        ["InventoryCountOrderItemViewModel.SearchPalletsByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["InvoiceBulkPaymentUploadPaymentsDialogItemViewModel.OpenInvoiceCommand"] = "a row or panel command that its screen's view places no control for",
        ["InvoiceBulkPaymentsItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["InvoiceItemListItemViewModel.OpenSaleOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["InvoiceItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceItemViewModel.OpenAddItemDialogCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["InvoiceItemViewModel.OpenAmountCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["InvoiceItemViewModel.OpenQtyCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["InvoiceItemViewModel.OpenRateCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["InvoiceItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceItemViewModel.SearchAreasByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["InvoiceItemViewModel.SearchUnitsOfmeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["InvoiceListItemViewModel.ContextMenuOpeningCommand"] = "a row or panel command that its screen's view places no control for",
        ["InvoiceListItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceListItemViewModel.ShowSaleOrderQuickViewPanelCommand"] = "a row or panel command that its screen's view places no control for",
        ["InvoiceProfitAndLossItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["InvoiceQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemBarcodeEditViewModel.ApplyItemQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ItemBarcodeEditViewModel.EditItemQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ItemBarcodeEditViewModel.OpenBarcodeLookupCommand"] = "a row or panel command that its screen's view places no control for",
        ["ItemBarcodeEditViewModel.PrintWithAmountAndDateCommand"] = "a row or panel command that its screen's view places no control for",
        ["ItemBarcodeEditViewModel.PrintWithDateCommand"] = "a row or panel command that its screen's view places no control for",
        ["ItemBarcodeEditViewModel.PrintWithPriceCommand"] = "a row or panel command that its screen's view places no control for",
        ["ItemLinkedCustomerViewModel.ViewItemPriceHistoryCommand"] = "a row or panel command that its screen's view places no control for",
        ["ItemReceiptGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemReceiptItemQuickViewDetailedPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemReceiptItemViewModel.CheckVendorDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ItemReceiptItemViewModel.OpenAddItemDialogCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ItemReceiptItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ItemReceiptItemViewModel.SearchAreasByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ItemReceiptItemViewModel.SearchUnitsOfmeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ItemReceiptItemViewModel.ShowAddLotCommand"] = "a row or panel command that its screen's view places no control for",
        ["ItemReceiptPrintPreviewCartonGroupViewModel.OpenSaleOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["ItemShippingOrderGroupItemViewModel.HideItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemShippingOrderGroupItemViewModel.ShowItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemShippingOrderItemViewModel.CheckVendorDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["LandedCostAddFromHeaderItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["LandedCostAddToOrderDutyItemViewModel.SearchDutyByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["LandedCostAddToOrderHeaderItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["LandedCostAddToOrderTariffItemViewModel.SearchTariffsByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["LinkedItemVendorItemViewModel.ApplyLastCostCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["LinkedItemVendorItemViewModel.EditLastCostCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["LinkedVendorItemViewModel.ViewItemPriceHistoryCommand"] = "a row or panel command that its screen's view places no control for",
        ["ListViewModel`3.AddUserTaskCommand"] = "a row or panel command that its screen's view places no control for",
        ["LocationMovementListItemViewModel.GeneratePalletCommand"] = "a row or panel command that its screen's view places no control for",
        ["LtlPackageViewModel.UserEnteredWeightLbCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["LtlPackageViewModel.UserEnteredWeightOzCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["OpenBillListItemViewModel.ContextMenuOpeningCommand"] = "a row or panel command that its screen's view places no control for",
        ["OpenBillListItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["OpportunitiesListItemViewModel.OpenLinkedOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["OrderCurrencyItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["OrderTagsViewModel.CheckEmptyCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PackingItemViewModel.UnlinkCommand"] = "a row or panel command that its screen's view places no control for",
        ["PaymentViewModel.ApplyWriteOffCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["PaymentViewModel.EditWriteOffCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["PaymentViewModel.OpenCustomerCreditEditCommand"] = "a row or panel command that its screen's view places no control for",
        ["PaymentViewModel.OpenDepositDialogCommand"] = "a row or panel command that its screen's view places no control for",
        ["PaymentViewModel.SearchChartOfAccountsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PaymentViewModel.SearchSalesRepByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PickOrderFlipSuggestedLotViewModel.OpenCustomerCommand"] = "a row or panel command that its screen's view places no control for",
        ["PickOrderItemViewModel.AddNewUserCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PickOrderItemViewModel.PickedQtyFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PointOfSaleAcceptPaymentDialogViewModel.ShowPaymentPartDialogCommand"] = "a row or panel command that its screen's view places no control for",
        ["PointOfSaleCustomerListBaseViewModel.AddItemToOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["PointOfSaleItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["PointOfSaleItemViewModel.InventoryAdjustmentItemCommand"] = "a row or panel command that its screen's view places no control for",
        ["PointOfSaleItemViewModel.OpenDiscountCommand"] = "a row or panel command that its screen's view places no control for",
        ["PointOfSaleItemViewModel.SetCursorToScanItemFieldCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PointOfSaleItemViewModel.ShowQuickViewCommand"] = "a row or panel command that its screen's view places no control for",
        ["PointOfSaleShipSaleOrderDialogItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["PreselectedValueItemViewModel.OpenCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["PurchaseOrderExpenseViewModel.OpenCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["PurchaseOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["PurchaseOrderItemListItemViewModel.OpenPurchaseOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["PurchaseOrderItemViewModel.CheckVendorDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderItemViewModel.LostFocusRateCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderItemViewModel.OpenAddItemDialogCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PurchaseOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderItemViewModel.SearchAreasByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PurchaseOrderItemViewModel.SearchUnitsOfmeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PurchaseOrderQuickItemViewPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["PurchaseScheduleItemViewModel.OpenPurchaseOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["QuickAddCustomerStepAddressViewModel.AddNewZoneCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["RelatedInvoiceItemsViewModel.OpenInvoiceCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderAllocationManagementItemViewModel.OpenWorkOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderItemExpenseItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["SaleOrderItemExpenseItemViewModel.LostFocusQtyCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemListItemViewModel.OpenSaleOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderItemViewModel.AddNewDictionaryValueCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["SaleOrderItemViewModel.LoadItemsCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderItemViewModel.OpenAddItemDialogCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["SaleOrderItemViewModel.OpenAmountCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["SaleOrderItemViewModel.OpenQtyCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["SaleOrderItemViewModel.OpenRateCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["SaleOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemViewModel.SearchAreasByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["SaleOrderItemViewModel.ValidateSplitShipQTYCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderPaymentTermOrderViewModel.OpenInvoiceCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderProfitAndLossItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderProfitAndLossItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["SaleOrderProfitAndLossItemViewModel.OpenDiscountCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderQuickItemViewPanelViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderQuickItemViewPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderQuickItemViewPanelViewModel.LoadItemsCommand"] = "a row or panel command that its screen's view places no control for",
        ["ScanBomItemDetailViewModel.CreateCommand"] = "a row or panel command that its screen's view places no control for",
        ["ScanBomItemDetailViewModel.OpenBarcodeLookupCommand"] = "a row or panel command that its screen's view places no control for",
        ["ScanBomItemDetailViewModel.OpenCameraCommand"] = "a row or panel command that its screen's view places no control for",
        ["ScanBomItemDetailViewModel.OpenMpNumberLookupCommand"] = "a row or panel command that its screen's view places no control for",
        ["ScanBomItemDetailViewModel.PrintLabelCommand"] = "a row or panel command that its screen's view places no control for",
        ["ScanBomItemDetailViewModel.UploadLogoCommand"] = "a row or panel command that its screen's view places no control for",
        ["ScanExceptionItemViewModel.OpenSerialNumbersCommand"] = "a row or panel command that its screen's view places no control for",
        ["SchedulePickItemsViewModel.PickItemsCommand"] = "a row or panel command that its screen's view places no control for",
        ["SchedulePickItemsViewModel.PrintLabelCommand"] = "a row or panel command that its screen's view places no control for",
        ["ScheduleShipOrderPlanViewModel.AddNewZoneCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ScheduleShipOrderPlanViewModel.SearchDriversByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ShipOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ShipOrderItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ShipOrderListItemViewModel.ContextMenuOpeningCommand"] = "a row or panel command that its screen's view places no control for",
        ["ShipOrderQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ShipOrderScheduleListItemViewModel.ContextMenuOpeningCommand"] = "a row or panel command that its screen's view places no control for",
        ["ShippingAllocationPanelViewModel.OpenConnectedObjectCommand"] = "the drop ship's shipping allocation panel, which nothing shows",
        ["ShippingScheduleSettingsViewModel.SearchDriversByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["SimpleWorkOrderItemViewModel.OpenTaskCommand"] = "a row or panel command that its screen's view places no control for",
        ["SplitPaymentViewModel.OpenBulkPaymentsCommand"] = "a row or panel command that its screen's view places no control for",
        ["SplitSaleOrderComparisonCustomerItemViewModel.ApplyRateCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["SplitSaleOrderComparisonCustomerItemViewModel.EditRateCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["TransferOrderItemViewModel.OpenAddItemDialogCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["TransferOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["TransferOrderItemViewModel.SearchAreasByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["TransferOrderPalletReassignmentRowViewModel.GeneratePalletCommand"] = "a row or panel command that its screen's view places no control for",
        ["TransferOrderPalletReassignmentRowViewModel.PrintPalletCommand"] = "a row or panel command that its screen's view places no control for",
        ["UserTaskListItemViewModel.OpenTaskCommand"] = "a row or panel command that its screen's view places no control for",
        ["VendorContactGroupViewModel.AddGroupInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["VendorCreditExpenseViewModel.AddNewCustomerCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["VendorCreditGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["VendorCreditItemViewModel.AddNewCustomerCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["VendorCreditItemViewModel.CheckVendorDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["VendorCreditItemViewModel.OpenAddItemDialogCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["VendorCreditItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["VendorCreditQuickViewDetailedPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["VendorQuoteItemViewModel.OpenAmountCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["VendorQuoteItemViewModel.OpenRateCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["WorkOrderBillOfMaterialViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
    };

    [Fact]
    public void Each_command_of_a_view_model_is_bound_or_run()
    {
        using var views = new ViewBindings();
        // A binding that ViewBindings resolves binds the command of the type that declares the property it lands on; one in
        // a template (or with another source), or in a view whose data context is set in code, binds each command of its name.
        var bound = views.Bound.SelectMany(entry => entry.Value.Select(binding => Landing(views, binding.File, binding.Element, entry.Key, binding.Path))).OfType<(string, string)>().ToHashSet();
        var named = views.Unresolved.Concat(views.Unread).SelectMany(binding => Regex.Matches(binding.Binding, @"\b(\w+Command)\b").Select(match => match.Groups[1].Value)).ToHashSet();
        var read = new HashSet<(string Type, string Command)>();
        foreach (var assemblyName in Assemblies)
        {
            using var calls = new MethodCalls(assemblyName);
            read.UnionWith(calls.Reader.MethodDefinitions.SelectMany(calls.Calls).Where(call => call.Name.StartsWith("get_") && call.Name.EndsWith("Command"))
                .Select(call => (calls.FullName(call.Parent), call.Name[4..])));
        }

        // The commands are read from the metadata, so a class whose properties' types are not here to read is checked too.
        var failing = new SortedDictionary<string, string>();
        foreach (var assemblyName in Assemblies)
        {
            using var calls = new MethodCalls(assemblyName);
            var types = ViewBindings.OmsTypes(views.Context, assemblyName).ToDictionary(type => type.FullName!);
            foreach (var handle in calls.Reader.TypeDefinitions)
            {
                var (type, name) = (calls.Reader.GetTypeDefinition(handle), calls.FullName(handle));
                if (!calls.Reader.GetString(type.Name).EndsWith("ViewModel") && !(types.TryGetValue(name, out var known) && ViewBindings.Derives(known, "BaseViewModel")))
                {
                    continue;
                }

                foreach (var property in type.GetProperties().Select(calls.Reader.GetPropertyDefinition))
                {
                    var (command, getter) = (calls.Reader.GetString(property.Name), property.GetAccessors().Getter);
                    var key = $"{calls.Reader.GetString(type.Name)}.{command}";
                    if (command.EndsWith("Command") && !getter.IsNil && calls.Reader.GetMethodDefinition(getter).Attributes.HasFlag(MethodAttributes.Public)
                        && !bound.Contains((name, command)) && !named.Contains(command) && !read.Contains((name, command)))
                    {
                        failing.TryAdd($"{assemblyName}: {name}.{command}", key);
                    }
                }
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = failing.Where(fault => !RunElsewhere.ContainsKey(fault.Value) && !NotBoundYet.ContainsKey(fault.Value)).Select(fault => $"{fault.Key} is bound by no view of its type and run by no code")
            .Concat(RunElsewhere.Keys.Concat(NotBoundYet.Keys).Except(failing.Values).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// The type that declares the command a resolved binding's path lands on (by its definition's full name), and the command's
    /// name; a path that names its type ("(prefix:PaymentViewModel.SearchCommand)") lands on that type.
    /// </summary>
    private static (string Type, string Command)? Landing(ViewBindings views, string file, XElement element, Type context, string path)
    {
        var (typed, dot) = (Regex.Match(path, @"^\((\w+):(\w+)\.(\w+Command)\)$"), path.LastIndexOf('.'));
        var name = typed.Success ? typed.Groups[3].Value : path[(dot + 1)..];
        var owner = typed.Success ? views.ClrType(file, element.GetNamespaceOfPrefix(typed.Groups[1].Value)?.NamespaceName ?? "", typed.Groups[2].Value)
            : dot < 0 ? context : ViewBindings.PathType(context, path[..dot]);
        return name.EndsWith("Command") && owner != null && ViewBindings.Property(owner, name) is { DeclaringType: { } declaring } ? (ViewBindings.Definition(declaring), name) : null;
    }
}
