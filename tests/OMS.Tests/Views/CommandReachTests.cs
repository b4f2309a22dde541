using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each public command of a view model of OMS and OMS.Quoting (a class deriving from BaseViewModel or named …ViewModel)
/// can be run: some view's XAML binds a command of its name, or code reads it (a call of its getter in the IL, as
/// MethodCalls reads it: a code-behind's handler, another view model). A row command that no view raises leaves its job
/// unreachable; a command that another control runs is listed with that control, as the README names it. The types are
/// read from the built assemblies' metadata, since loading the view models needs WPF.
/// </summary>
public class CommandReachTests
{
    private static readonly string[] Assemblies = ["OMS.dll", "OMS.Quoting.dll"];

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
        ["ApproveVendorQuoteViewModel.AddNewQuoteRejectReasonCommand"] = "a row or panel command that its screen's view places no control for",
        ["ApproveVendorQuoteViewModel.EditNewQuoteRejectReasonCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ApproveVendorQuoteViewModel.LoadVendorEmailsCommand"] = "a row or panel command that its screen's view places no control for",
        ["ApproveVendorQuoteViewModel.SearchQuoteRejectReasonByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["AssemblyOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["AssemblyOrderItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["AssemblyOrderItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["AssignContactGroupItemViewModel.SearchGroupsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["AssignVendorContactGroupItemViewModel.SearchGroupsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["BillGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["BillItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["BillItemViewModel.SearchUnitsOfMeasuresCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["BillQuickViewDetailedPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["CartonCBMRuleViewModel.ApplyCaseQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["CartonCBMRuleViewModel.EditCaseQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["CompanySettingsOrderPaymentTermRuleViewModel.SearchOrderPaymentTermCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ContactCardItemViewModel.OnLostFocusEmailCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ContactCardItemViewModel.OnLostFocusShipToMobileNumberCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["CreateProductionMarkeredRequestViewModel.ShowAddStoreDialogCommand"] = "a row or panel command that its screen's view places no control for",
        ["CreateProductionMarkeredRequestViewModel.ShowSplitPhasesCommand"] = "a row or panel command that its screen's view places no control for",
        ["CreateProductionRequestViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CreditPaymentsViewModel.SearchVendorBankChartOfAccountsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CurrentUserViewModel.CheckUserRoleCommand"] = "a row or panel command that its screen's view places no control for",
        ["CustomerContactGroupViewModel.AddGroupInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["CustomerCreditGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["CustomerCreditItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["CustomerCreditItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["CustomerCreditQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["CustomerLastSoldListItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["CustomerOrderPaymentTermRuleViewModel.SearchOrderPaymentTermCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["DamagedItemItemViewModel.SearchDamageTypesByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["DimensionItemViewModel.SearchDimensionsByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["DimensionItemViewModel.SearchUnitOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["DiscountCampaignCustomerViewModel.GenerateCouponNumberCommand"] = "a row or panel command that its screen's view places no control for",
        ["DiscountCampaignItemViewModel.GenerateCouponNumberCommand"] = "a row or panel command that its screen's view places no control for",
        ["GoogleAddressSearchViewModel.SearchPlacesCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["InventoryAdjustmentItemViewModel.QTYDifferenceFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceBulkPaymentsItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["InvoiceItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceItemViewModel.OpenAmountCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["InvoiceItemViewModel.OpenQtyCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["InvoiceItemViewModel.OpenRateCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["InvoiceItemViewModel.OpenSaleOrPurchaseOrderCommand"] = "a row or panel command that its screen's view places no control for",
        ["InvoiceItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceListItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceProfitAndLossItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["InvoiceProfitAndLossItemViewModel.OpenActualCostInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["InvoiceProfitAndLossItemViewModel.OpenOtherCostInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["InvoiceQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemBarcodeEditViewModel.ApplyItemQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ItemBarcodeEditViewModel.EditItemQtyCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["ItemGroupItemViewModel.SearchItemCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ItemGroupItemViewModel.SearchItemGroupItemsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ItemGroupItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ItemReceiptGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemReceiptItemQuickViewDetailedPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemReceiptItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ItemReceiptItemWarehouseInfoGroupItemViewModel.AddLocationCommand"] = "a row or panel command that its screen's view places no control for",
        ["ItemReceiptItemWarehouseInfoItemViewModel.FillQtyCommand"] = "a row or panel command that its screen's view places no control for",
        ["ItemReceiptItemWarehouseInfoItemViewModel.SearchInventoryLocationsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["ItemReceiptPrintPreviewItemViewModel`1.OpenBarcodesCommand"] = "a row or panel command that its screen's view places no control for",
        ["ItemShippingOrderGroupItemViewModel.HideItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["LandedCostAddFromHeaderItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["LandedCostAddToOrderHeaderItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["LineItemViewModel.RemoveLineItemCommand"] = "a row or panel command that its screen's view places no control for",
        ["LinkedItemVendorItemBaseViewModel`1.AddNewVendorItemGroupCommand"] = "a row or panel command that its screen's view places no control for",
        ["LinkedItemVendorItemBaseViewModel`1.SearchVendorItemGroupsByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["LinkedItemVendorItemViewModel.ApplyLastCostCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["LinkedItemVendorItemViewModel.EditLastCostCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["LinkedVendorItemViewModel.AddNewVendorItemGroupCommand"] = "a row or panel command that its screen's view places no control for",
        ["LinkedVendorItemViewModel.SearchVendorItemGroupsByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["LtlPackageViewModel.UserEnteredWeightLbCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["LtlPackageViewModel.UserEnteredWeightOzCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ManageVendorsViewModel.ApplyVendorToItemsCommand"] = "a row or panel command that its screen's view places no control for",
        ["ManageVendorsViewModel.AssignExistVendorToItemsCommand"] = "a row or panel command that its screen's view places no control for",
        ["ManageVendorsViewModel.ShowAddVendorPanelCommand"] = "a row or panel command that its screen's view places no control for",
        ["OnboardingItemViewModel.ShowOnboardingItemsPanelCommand"] = "a row or panel command that its screen's view places no control for",
        ["OpenBillListItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["OrderCurrencyItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["OrderListViewItemsPanelItemViewModel.SearchSaleOrdersByNumberCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["OrderTagsViewModel.CheckEmptyCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PaymentViewModel.AddCustomerAchCheckCommand"] = "a row or panel command that its screen's view places no control for",
        ["PaymentViewModel.ApplyWriteOffCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["PaymentViewModel.EditWriteOffCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["PaymentViewModel.OpenVendorCheckCommand"] = "a row or panel command that its screen's view places no control for",
        ["PaymentViewModel.SearchCustomerAchChecksCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PaymentViewModel.SearchCustomerDepositBankChartOfAccountsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PaymentViewModel.SearchVendorBankChartOfAccountsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PaymentViewModel.SearchVendorCreditCardChartOfAccountsCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PickOrderItemViewModel.PickedQtyFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PointOfSaleCustomerEditDialogPopularItemsItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PointOfSaleItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["PointOfSaleItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["PointOfSaleShipSaleOrderDialogItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["PreselectedValueItemViewModel.OpenCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["ProductionLineScheduleListItemViewModel.FillScheduledQtyCommand"] = "a row or panel command that its screen's view places no control for",
        ["PurchaseOrderExpenseViewModel.OpenCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["PurchaseOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["PurchaseOrderItemViewModel.LostFocusRateCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderPaymentTermOrderViewModel.OpenSLTCommand"] = "a row or panel command that its screen's view places no control for",
        ["PurchaseOrderQuickItemViewPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["RequestedItemEditViewModel.SearchUnitOfMeasureByNameCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["SaleOrderAllocationManagementInStockItemViewModel.FillRemainingQtyCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderAllocationManagementOtherWarehouseStockItemViewModel.FillRemainingQtyCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderAllocationManagementProductionLineRequestItemViewModel.FillRemainingQtyCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderAllocationManagementPurchaseOrderItemViewModel.FillRemainingQtyCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderItemExpenseItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["SaleOrderItemExpenseItemViewModel.LostFocusQtyCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemExpenseItemViewModel.ShowQtyAllocationCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderItemViewModel.AddNewDictionaryValueCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderItemViewModel.ChangeOriginalRateCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["SaleOrderItemViewModel.FillSplitShipQTYCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderItemViewModel.OpenAmountCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["SaleOrderItemViewModel.OpenQtyCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["SaleOrderItemViewModel.OpenRateCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["SaleOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["SaleOrderItemViewModel.ValidateSplitShipQTYCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderProfitAndLossItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderProfitAndLossItemViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
        ["SaleOrderProfitAndLossItemViewModel.OpenActualCostInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderProfitAndLossItemViewModel.OpenEstimatedCostCostInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderProfitAndLossItemViewModel.OpenOtherCostInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["SaleOrderQuickItemViewPanelViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderQuickItemViewPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ScheduleReserveInventoryViewModel.NotReservedCommand"] = "a row or panel command that its screen's view places no control for",
        ["ScheduleReserveInventoryViewModel.ReserveInventoryCommand"] = "a row or panel command that its screen's view places no control for",
        ["SchedulingLineInfoViewModel.FillScheduledQtyCommand"] = "a row or panel command that its screen's view places no control for",
        ["ShipOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ShipOrderItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ShipOrderQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ShippingAllocationPanelViewModel.OpenConnectedObjectCommand"] = "a row or panel command that its screen's view places no control for",
        ["SplitPaymentViewModel.OpenBulkPaymentsCommand"] = "a row or panel command that its screen's view places no control for",
        ["SplitSaleOrderComparisonCustomerItemViewModel.ApplyRateCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["SplitSaleOrderComparisonCustomerItemViewModel.EditRateCommand"] = "an in-cell edit (open the cell's editor, apply its value) that no view draws",
        ["StoreAllocateSettingItemViewModel.DeleteStoreAllocateSettingRuleCommand"] = "a row or panel command that its screen's view places no control for",
        ["SuggestStockItemViewModel.ShowBreakdownsPopupCommand"] = "a row or panel command that its screen's view places no control for",
        ["TransferOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["TransferOrderItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["VendorContactGroupViewModel.AddGroupInfoCommand"] = "a row or panel command that its screen's view places no control for",
        ["VendorCreditGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["VendorCreditItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["VendorCreditItemViewModel.SearchUnitsOfMeasureCommand"] = "the search of a lookup (in a grid cell, a row editor or a panel) that no view places",
        ["VendorCreditQuickViewDetailedPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["VendorQuoteItemViewModel.OpenAmountCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["VendorQuoteItemViewModel.OpenRateCalculatorCommand"] = "a cell's calculator button: no view draws the cell",
        ["VendorQuotingManagementListItemViewModel.ShowRequestsCommand"] = "a row or panel command that its screen's view places no control for",
        ["WorkOrderBillOfMaterialViewModel.EditSettingsCommand"] = "a line's settings cell button that no view draws",
    };

    [Fact]
    public void Each_command_of_a_view_model_is_bound_or_run()
    {
        var root = MainMenuTests.RepositoryRoot();
        var bound = ViewJoinTests.XamlFiles(root).SelectMany(file => Regex.Matches(File.ReadAllText(file), @"\{Binding[^""]*?\b(\w+Command)\b")
            .Select(match => match.Groups[1].Value)).ToHashSet();
        using var context = ViewJoinTests.MetadataContext();
        var read = new HashSet<(string Type, string Command)>();
        foreach (var assemblyName in Assemblies)
        {
            using var calls = new MethodCalls(assemblyName);
            read.UnionWith(calls.Reader.MethodDefinitions.SelectMany(calls.Calls).Where(call => call.Name.StartsWith("get_") && call.Name.EndsWith("Command"))
                .Select(call => (calls.FullName(call.Parent), call.Name[4..])));
        }

        var failures = new SortedSet<string>();
        foreach (var assemblyName in Assemblies)
        {
            foreach (var type in ViewBindings.OmsTypes(context, assemblyName).Where(type => type.Name.EndsWith("ViewModel") || ViewBindings.Derives(type, "BaseViewModel")))
            {
                var commands = ViewBindings.Try(() => type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) ?? [];
                foreach (var command in commands.Where(property => property.Name.EndsWith("Command") && property.GetMethod?.IsPublic == true))
                {
                    var key = $"{type.Name}.{command.Name}";
                    if (!bound.Contains(command.Name) && !read.Contains((type.FullName!, command.Name)) && !RunElsewhere.ContainsKey(key) && !NotBoundYet.ContainsKey(key))
                    {
                        failures.Add($"{assemblyName}: {type.FullName}.{command.Name} is bound by no view and run by no code");
                    }
                }
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }
}
