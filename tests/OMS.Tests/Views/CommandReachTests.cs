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
