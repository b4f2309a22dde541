using System.Reflection;
using System.Text.RegularExpressions;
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
        ["AddLotToOrderItemViewModel.SearchLotNumbersByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["AddressItemViewModel.CheckIfPhoneNumber1IsUniqueCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["AddressItemViewModel.CheckIfPhoneNumber2IsUniqueCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ApproveVendorQuoteItemViewModel.ApplyListCostCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ApproveVendorQuoteItemViewModel.EditListCostCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ApproveVendorQuoteViewModel.EditNewQuoteRejectReasonCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["AssemblyOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["AssemblyOrderItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["AssemblyOrderItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["BillGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["BillItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["BillQuickViewDetailedPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["CartonCBMRuleViewModel.ApplyCaseQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["CartonCBMRuleViewModel.EditCaseQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["CompanySettingsOrderPaymentTermRuleViewModel.SearchOrderPaymentTermCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ContactCardItemViewModel.OnLostFocusEmailCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ContactCardItemViewModel.OnLostFocusShipToMobileNumberCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["CurrentUserViewModel.CheckUserRoleCommand"] = "a row or panel command that its screen's view places no control for",
        ["CustomerContactGroupViewModel.AddGroupInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["CustomerCreditGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["CustomerCreditItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["CustomerCreditItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["CustomerCreditQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["CustomerLastSoldListItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["DamagedItemItemViewModel.SearchDamageTypesByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["DimensionItemViewModel.SearchDimensionsByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["GoogleAddressSearchViewModel.SearchPlacesCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["InventoryAdjustmentItemViewModel.QTYDifferenceFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceBulkPaymentsItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["InvoiceItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceItemViewModel.OpenAmountCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["InvoiceItemViewModel.OpenQtyCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["InvoiceItemViewModel.OpenRateCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["InvoiceItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceListItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceProfitAndLossItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["InvoiceQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemBarcodeEditViewModel.ApplyItemQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ItemBarcodeEditViewModel.EditItemQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ItemReceiptGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemReceiptItemQuickViewDetailedPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemReceiptItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ItemShippingOrderGroupItemViewModel.HideItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["LandedCostAddFromHeaderItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["LandedCostAddToOrderHeaderItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["LinkedItemVendorItemViewModel.ApplyLastCostCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["LinkedItemVendorItemViewModel.EditLastCostCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["LtlPackageViewModel.UserEnteredWeightLbCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["LtlPackageViewModel.UserEnteredWeightOzCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ManageVendorsViewModel.ApplyVendorToItemsCommand"] = "a row or panel command that its screen's view places no control for",
        ["ManageVendorsViewModel.AssignExistVendorToItemsCommand"] = "a row or panel command that its screen's view places no control for",
        ["ManageVendorsViewModel.ShowAddVendorPanelCommand"] = "a row or panel command that its screen's view places no control for",
        ["OnboardingItemViewModel.ShowOnboardingItemsPanelCommand"] = "a row or panel command that its screen's view places no control for",
        ["OpenBillListItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["OrderCurrencyItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["OrderTagsViewModel.CheckEmptyCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PaymentViewModel.ApplyWriteOffCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["PaymentViewModel.EditWriteOffCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["PickOrderItemViewModel.PickedQtyFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PointOfSaleCustomerEditDialogPopularItemsItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PointOfSaleItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["PointOfSaleShipSaleOrderDialogItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["PreselectedValueItemViewModel.OpenCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["PurchaseOrderExpenseViewModel.OpenCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["PurchaseOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["PurchaseOrderItemViewModel.LostFocusRateCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderQuickItemViewPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderItemExpenseItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["SaleOrderItemExpenseItemViewModel.LostFocusQtyCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemViewModel.AddNewDictionaryValueCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["SaleOrderItemViewModel.OpenAmountCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["SaleOrderItemViewModel.OpenQtyCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["SaleOrderItemViewModel.OpenRateCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["SaleOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemViewModel.ValidateSplitShipQTYCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderProfitAndLossItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderProfitAndLossItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["SaleOrderQuickItemViewPanelViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderQuickItemViewPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ShipOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ShipOrderItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ShipOrderQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ShippingAllocationPanelViewModel.OpenConnectedObjectCommand"] = "the drop ship's shipping allocation panel, which nothing shows",
        ["SplitPaymentViewModel.OpenBulkPaymentsCommand"] = "a row or panel command that its screen's view places no control for",
        ["SplitSaleOrderComparisonCustomerItemViewModel.ApplyRateCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["SplitSaleOrderComparisonCustomerItemViewModel.EditRateCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["TransferOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["VendorContactGroupViewModel.AddGroupInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["VendorCreditGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["VendorCreditItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["VendorCreditQuickViewDetailedPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["VendorQuoteItemViewModel.OpenAmountCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["VendorQuoteItemViewModel.OpenRateCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["WorkOrderBillOfMaterialViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
    };

    /// <summary>
    /// TEMPORARY: the commands that issues 104-107 bind, being mended in their own branches, and those no issue names yet
    /// ("not in issues", for the lead to decide); each leaves once its mend is merged (the lead empties this list).
    /// </summary>
    private static readonly string[] PendingMends =
    [
        "AccountTransactionListItemViewModel.SearchChartOfAccountByNameCommand", // not in issues
        "AddressItemViewModel.AddNewZoneCommand", // not in issues
        "AddressItemViewModel.SearchContactCardsCommand", // not in issues
        "AssemblyOrderAllocationManagmentItemViewModel.SearchLocationsCommand", // not in issues
        "AssignItemPricesCustomerViewModel.DeleteCustomerCommand", // not in issues
        "BaseCostOptionViewModel.OpenSourceDocumentCommand", // not in issues
        "BillExpenseViewModel.AddNewCustomerCommand", // not in issues
        "BillItemListItemViewModel.OpenCltOrderCommand", // not in issues
        "BillItemViewModel.AddNewCustomerCommand", // not in issues
        "BillItemViewModel.CheckVendorDescriptionCommand", // not in issues
        "BillItemViewModel.OpenAddItemDialogCommand", // not in issues
        "BillItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "BillItemViewModel.OpenPurchaseOrderCommand", // not in issues
        "BillListItemViewModel.ContextMenuOpeningCommand", // not in issues
        "BulkCreatePalletItemViewModel.SearchLocationsCommand", // not in issues
        "BulkPricingChipOptionViewModel.SelectCommand", // not in issues
        "BulkPricingMethodOptionViewModel.SelectCommand", // not in issues
        "BulkPricingRoundModeOptionViewModel.SelectCommand", // not in issues
        "BulkSendEmailOrSmsDialogItemViewModel.AddNewContactCardCommand", // not in issues
        "CRMInventoryOfferViewPriceSheetsListItemViewModel.OpenLinkedOrderCommand", // not in issues
        "ColorViewModel.OpenDialogCommand", // not in issues
        "ColumnSelectorViewModel.FilterCommand", // not in issues
        "CommissionSettingsRuleItemViewModel.OpenCommissionPenaltiesCommand", // not in issues
        "CompleteProductionWorkOrderFlowItemViewModel.PrintBomLabelCommand", // not in issues
        "CompleteProductionWorkOrderFlowItemViewModel.PrintTicketLabelCommand", // not in issues
        "ContactCardItemViewModel.CheckIfPhoneNumberIsUniqueCommand", // not in issues
        "ContactCardSelectionViewModel.AddNewContactCardCommand", // not in issues
        "ContainerLoadOrderItemListItemViewModel.OpenCltOrderCommand", // not in issues
        "ContainerLoadTrackingQuickItemViewPanelViewModel.OpenVendorEditFromListCommand", // not in issues
        "CreateProductionMarkeredRequestViewModel.SearchMarkersCommand", // not in issues
        "CreateProductionMarkeredRequestViewModel.SearchWorkOrderTemplatesCommand", // not in issues
        "CreateProductionMarkeredRequestViewModelBase.SearchItemSetsCommand", // not in issues
        "CreateProductionRequestViewModel.SearchWorkOrderTemplatesCommand", // not in issues
        "CreditPaymentsViewModel.SearchVendorBankChartOfAccountsCommand", // not in issues
        "CrmBrandCustomersItemViewModel.OpenCustomerCommand", // not in issues
        "CustomerAccountVerificationInvoiceItemViewModel.OpenInvoiceEditCommand", // not in issues
        "CustomerCreditItemViewModel.OpenAddItemDialogCommand", // not in issues
        "CustomerCreditItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "CustomerCreditItemViewModel.SearchAreasByNameCommand", // not in issues
        "CustomerCreditItemViewModel.SearchUnitsOfmeasureCommand", // not in issues
        "CustomerLinkedItemViewModel.ViewItemPriceHistoryCommand", // not in issues
        "CustomerLinkedItemsListViewModel.SearchDepartmentsByNameCommand", // not in issues
        "CustomerTransactionListItemViewModel.OpenOrderEditCommand", // not in issues
        "CustomerTransactionListItemViewModel.OpenOrderQuickViewCommand", // not in issues
        "DepositEditItemViewPanelViewModel.OpenVendorEditFromListCommand", // not in issues
        "EditableListViewModel`3.AddUserTaskCommand", // not in issues
        "EditableListViewModel`3.NewCommand", // not in issues
        "IAddFreightParentViewModel.AddFreightItemCommand", // not in issues
        "IUserTaskOrderViewModel.ContextMenuOpeningCommand", // not in issues
        "IUserTaskOrderViewModel.OpenUserTasksCommand", // not in issues
        "ImportCustomersDetailedPanelViewModel.CreateCommand", // not in issues
        "InventoryAdjustmentItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "InventoryAdjustmentItemViewModel.ShowAddLotCommand", // not in issues
        "InventoryCountOrderItemViewModel.SearchPalletsByNameCommand", // not in issues
        "InventoryOverviewFormBuilderSettingsViewModel.BrowseExportDirectoryCommand", // not in issues
        "InventoryOverviewFormBuilderSettingsViewModel.ResetExportDirectoryCommand", // not in issues
        "InvoiceBulkPaymentUploadPaymentsDialogItemViewModel.OpenInvoiceCommand", // not in issues
        "InvoiceItemListItemViewModel.OpenSaleOrderCommand", // not in issues
        "InvoiceItemViewModel.OpenAddItemDialogCommand", // not in issues
        "InvoiceItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "InvoiceItemViewModel.OpenDiscountCommand", // not in issues
        "InvoiceItemViewModel.SearchAreasByNameCommand", // not in issues
        "InvoiceItemViewModel.SearchUnitsOfmeasureCommand", // not in issues
        "InvoiceListItemViewModel.ContextMenuOpeningCommand", // not in issues
        "InvoiceListItemViewModel.OpenUserTasksCommand", // not in issues
        "InvoiceListItemViewModel.ShowSaleOrderQuickViewPanelCommand", // not in issues
        "ItemBarcodeEditViewModel.OpenBarcodeLookupCommand", // not in issues
        "ItemBarcodeEditViewModel.PrintWithAmountAndDateCommand", // not in issues
        "ItemBarcodeEditViewModel.PrintWithDateCommand", // not in issues
        "ItemBarcodeEditViewModel.PrintWithPriceCommand", // not in issues
        "ItemGroupItemViewModel.ShowItemQuickViewCommand", // not in issues
        "ItemLinkedCustomerViewModel.ViewItemPriceHistoryCommand", // not in issues
        "ItemReceiptItemViewModel.CheckVendorDescriptionCommand", // not in issues
        "ItemReceiptItemViewModel.OpenAddItemDialogCommand", // not in issues
        "ItemReceiptItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "ItemReceiptItemViewModel.SearchAreasByNameCommand", // not in issues
        "ItemReceiptItemViewModel.SearchUnitsOfmeasureCommand", // not in issues
        "ItemReceiptItemViewModel.ShowAddLotCommand", // not in issues
        "ItemReceiptPrintPreviewCartonGroupViewModel.OpenSaleOrderCommand", // not in issues
        "ItemShippingOrderGroupItemViewModel.ShowItemsCommand", // not in issues
        "ItemShippingOrderItemViewModel.CheckVendorDescriptionCommand", // not in issues
        "LandedCostAddToOrderDutyItemViewModel.SearchDutyByNameCommand", // not in issues
        "LandedCostAddToOrderTariffItemViewModel.SearchTariffsByNameCommand", // not in issues
        "LinkedVendorItemViewModel.ViewItemPriceHistoryCommand", // not in issues
        "ListViewModel`3.AddUserTaskCommand", // not in issues
        "LocationMovementListItemViewModel.GeneratePalletCommand", // not in issues
        "LocationMovementListItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "LtlPackageViewModel.SearchPackagesByNameCommand", // not in issues
        "OpenBillListItemViewModel.ContextMenuOpeningCommand", // not in issues
        "OpenBillListItemViewModel.OpenUserTasksCommand", // not in issues
        "OpportunitiesListItemViewModel.OpenLinkedOrderCommand", // not in issues
        "PackingItemViewModel.UnlinkCommand", // not in issues
        "PaymentViewModel.AddCheckWithMerchantPaymentCommand", // not in issues
        "PaymentViewModel.AddCreditCardWithMerchantPaymentCommand", // not in issues
        "PaymentViewModel.AddCustomerAchCheckCommand", // not in issues
        "PaymentViewModel.OpenCustomerCreditEditCommand", // not in issues
        "PaymentViewModel.OpenDepositDialogCommand", // not in issues
        "PaymentViewModel.OpenVendorCheckCommand", // not in issues
        "PaymentViewModel.SearchChartOfAccountsCommand", // not in issues
        "PaymentViewModel.SearchCustomerAchChecksCommand", // not in issues
        "PaymentViewModel.SearchCustomerDepositBankChartOfAccountsCommand", // not in issues
        "PaymentViewModel.SearchSalesRepByNameCommand", // not in issues
        "PaymentViewModel.SearchVendorBankChartOfAccountsCommand", // not in issues
        "PaymentViewModel.SearchVendorCreditCardChartOfAccountsCommand", // not in issues
        "PickOrderFlipSuggestedLotViewModel.OpenCustomerCommand", // not in issues
        "PickOrderItemViewModel.AddNewUserCommand", // not in issues
        "PickOrderItemViewModel.SearchAreasByNameCommand", // not in issues
        "PickOrderListItemViewModel.MarkAttentionNeededCommand", // not in issues
        "PickOrderListItemViewModel.RemoveAttentionNeededCommand", // not in issues
        "PointOfSaleAcceptPaymentDialogViewModel.ShowPaymentPartDialogCommand", // not in issues
        "PointOfSaleCustomerListBaseViewModel.AddItemToOrderCommand", // not in issues
        "PointOfSaleItemViewModel.InventoryAdjustmentItemCommand", // not in issues
        "PointOfSaleItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "PointOfSaleItemViewModel.OpenDiscountCommand", // not in issues
        "PointOfSaleItemViewModel.SetCursorToScanItemFieldCommand", // not in issues
        "PointOfSaleItemViewModel.ShowQuickViewCommand", // not in issues
        "ProductionSchedulingPanelViewModel.ViewNextDaysCommand", // not in issues
        "PurchaseOrderItemListItemViewModel.OpenPurchaseOrderCommand", // not in issues
        "PurchaseOrderItemViewModel.CheckVendorDescriptionCommand", // not in issues
        "PurchaseOrderItemViewModel.OpenAddItemDialogCommand", // not in issues
        "PurchaseOrderItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "PurchaseOrderItemViewModel.SearchAreasByNameCommand", // not in issues
        "PurchaseOrderItemViewModel.SearchUnitsOfmeasureCommand", // not in issues
        "PurchaseOrderItemViewModel.ShowItemTransactionInfoDialogCommand", // not in issues
        "PurchaseScheduleItemViewModel.OpenPurchaseOrderCommand", // not in issues
        "QuickAddCustomerStepAddressViewModel.AddNewZoneCommand", // not in issues
        "RelatedInvoiceItemsViewModel.OpenInvoiceCommand", // not in issues
        "SaleOrderAllocationManagementItemViewModel.OpenWorkOrderCommand", // not in issues
        "SaleOrderAllocationManagementItemViewModel.SearchLocationsCommand", // not in issues
        "SaleOrderItemListItemViewModel.OpenSaleOrderCommand", // not in issues
        "SaleOrderItemViewModel.LoadItemsCommand", // not in issues
        "SaleOrderItemViewModel.OpenAddItemDialogCommand", // not in issues
        "SaleOrderItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "SaleOrderItemViewModel.OpenDiscountCommand", // not in issues
        "SaleOrderItemViewModel.SearchAreasByNameCommand", // not in issues
        "SaleOrderPaymentTermOrderViewModel.OpenInvoiceCommand", // not in issues
        "SaleOrderProfitAndLossItemViewModel.OpenDiscountCommand", // not in issues
        "SaleOrderQuickItemViewPanelViewModel.LoadItemsCommand", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.EmailReportCommand", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.PrintBillOfLadingReportCommand", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.PrintExternalReportCommand", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.PrintInvoiceAndPackingSlipCommand", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.PrintPelvevexLabelCommand", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.PrintPelvevexPackingSlipReport4X6Command", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.PrintPelvevexPackingSlipReportCommand", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.PrintReportByOrderQtyCommand", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.PrintReportCommand", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.PrintReportWithHiddenEmptyFreightCommand", // not in issues
        "SaleOrderQuickViewShipOrderViewModel.QuickPrintReportCommand", // not in issues
        "ScanBomItemDetailViewModel.CreateCommand", // not in issues
        "ScanBomItemDetailViewModel.OpenBarcodeLookupCommand", // not in issues
        "ScanBomItemDetailViewModel.OpenCameraCommand", // not in issues
        "ScanBomItemDetailViewModel.OpenMpNumberLookupCommand", // not in issues
        "ScanBomItemDetailViewModel.PrintLabelCommand", // not in issues
        "ScanBomItemDetailViewModel.UploadLogoCommand", // not in issues
        "ScanExceptionItemViewModel.OpenSerialNumbersCommand", // not in issues
        "ScheduleListViewModel`3.ConfirmationCommand", // not in issues
        "ScheduleListViewModel`3.DeleteSchedulingCommand", // not in issues
        "ScheduleListViewModel`3.OpenCalendarCommand", // not in issues
        "ScheduleListViewModel`3.ScheduleCommand", // not in issues
        "ScheduleListViewModel`3.ViewItemsCommand", // not in issues
        "SchedulePickItemsViewModel.PickItemsCommand", // not in issues
        "SchedulePickItemsViewModel.PrintLabelCommand", // not in issues
        "SchedulePickItemsViewModel.PrintReportCommand", // not in issues
        "ScheduleShipOrderPlanViewModel.AddNewZoneCommand", // not in issues
        "ScheduleShipOrderPlanViewModel.SearchDriversByNameCommand", // not in issues
        "ShipOrderItemViewModel.SearchAreasByNameCommand", // not in issues
        "ShipOrderListItemViewModel.ContextMenuOpeningCommand", // not in issues
        "ShipOrderScheduleListItemViewModel.ContextMenuOpeningCommand", // not in issues
        "ShippingScheduleSettingsViewModel.SearchDriversByNameCommand", // not in issues
        "SimpleWorkOrderItemViewModel.OpenTaskCommand", // not in issues
        "TransferOrderItemViewModel.OpenAddItemDialogCommand", // not in issues
        "TransferOrderItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "TransferOrderItemViewModel.SearchAreasByNameCommand", // not in issues
        "TransferOrderItemViewModel.ShowItemTransactionInfoDialogCommand", // not in issues
        "TransferOrderPalletReassignmentRowViewModel.GeneratePalletCommand", // not in issues
        "TransferOrderPalletReassignmentRowViewModel.PrintPalletCommand", // not in issues
        "UserTaskListItemViewModel.OpenTaskCommand", // not in issues
        "VendorCreditExpenseViewModel.AddNewCustomerCommand", // not in issues
        "VendorCreditItemViewModel.AddNewCustomerCommand", // not in issues
        "VendorCreditItemViewModel.CheckVendorDescriptionCommand", // not in issues
        "VendorCreditItemViewModel.OpenAddItemDialogCommand", // not in issues
        "VendorCreditItemViewModel.OpenCartonCBMSelectorCommand", // not in issues
        "WorkOrderAllocationManagementItemViewModel.SearchLocationsCommand", // not in issues
    ];

    [Fact]
    public void Each_command_of_a_view_model_is_bound_or_run()
    {
        using var views = new ViewBindings();
        // A binding that ViewBindings resolves binds the command of the type that declares the property it lands on; one in
        // a template (or with another source), or in a view whose data context is set in code, binds each command of its name.
        var bound = views.Bound.SelectMany(entry => entry.Value.Select(binding => Landing(entry.Key, binding.Path))).OfType<(string, string)>().ToHashSet();
        var named = views.Unresolved.Concat(views.Unread).SelectMany(binding => Regex.Matches(binding.Binding, @"\b(\w+Command)\b").Select(match => match.Groups[1].Value)).ToHashSet();
        var read = new HashSet<(string Type, string Command)>();
        foreach (var assemblyName in Assemblies)
        {
            using var calls = new MethodCalls(assemblyName);
            read.UnionWith(calls.Reader.MethodDefinitions.SelectMany(calls.Calls).Where(call => call.Name.StartsWith("get_") && call.Name.EndsWith("Command"))
                .Select(call => (calls.FullName(call.Parent), call.Name[4..])));
        }

        // The commands are read from the metadata, so a class whose properties' types are not here to read is checked too.
        var failures = new SortedSet<string>();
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
                        && !bound.Contains((name, command)) && !named.Contains(command) && !read.Contains((name, command))
                        && !RunElsewhere.ContainsKey(key) && !NotBoundYet.ContainsKey(key) && !PendingMends.Contains(key))
                    {
                        failures.Add($"{assemblyName}: {name}.{command} is bound by no view of its type and run by no code");
                    }
                }
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>The type that declares the command a resolved binding's path lands on (by its definition's full name), and the command's name.</summary>
    private static (string Type, string Command)? Landing(Type context, string path)
    {
        var dot = path.LastIndexOf('.');
        return path.EndsWith("Command") && (dot < 0 ? context : ViewBindings.PathType(context, path[..dot])) is { } owner
            && ViewBindings.Property(owner, path[(dot + 1)..]) is { DeclaringType: { } declaring } ? (ViewBindings.Definition(declaring), path[(dot + 1)..]) : null;
    }
}
