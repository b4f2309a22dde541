using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each public command of a view model of OMS, OMS.Quoting and OMS.ViewModels.Core (a class deriving from BaseViewModel
/// or named …ViewModel) can be run: a view whose data context is that view model, or a path to it, binds it (a binding
/// that ViewBindings resolves lands on it; a binding in a template, by its name, where its view's data contexts reach it;
/// a binding of a view whose data context is set in code, by its name, where that view or its code-behind names the view
/// model or is handed in by a view that reaches it; of a view model that no view read here takes, any binding of its
/// name), or code reads it (a call of its getter in the IL, as MethodCalls reads it: a code-behind's handler, another
/// view model). A command that a view model with a view of its own inherits and whose handler it overrides runs its own
/// job, and is placed only on a view of that view model (the commands of BaseViewModel, its host's, aside). A row command
/// that no view raises leaves its job unreachable; a command that another control runs is listed with that control, as the
/// README names it. The types are read from the built assemblies' metadata, since loading the view models needs WPF.
/// </summary>
public class CommandReachTests
{
    private static readonly string[] Assemblies = ["OMS.dll", "OMS.Quoting.dll", "OMS.ViewModels.Core.dll"];

    /// <summary>Commands that another control runs, as "ViewModel.Command", with that control (the README names them).</summary>
    private static readonly Dictionary<string, string> RunElsewhere = new()
    {
        ["CommissionSettingsRuleItemViewModel.OpenCommissionPenaltiesCommand"] = "the rules window's \"Open commission penalties\" shows the penalties panel for the selected rule, as the row's command does",
        ["OpenBillListItemViewModel.OpenLinkedDocumentQuickViewCommand"] = "the bulk bill payment's \"Show purchase order quick view\" shows the linked purchase order the same way",
        ["PointOfSaleItemViewModel.OpenDiscountCommand"] = "the point of sale tab's \"Item discount\" (OpenItemDiscountDialogCommand) opens the same discount dialog for the selected line, after the discount role check",
        ["PointOfSaleCustomerEditDialogViewModel.SaveCommand"] = "the point of sale customer dialog's \"Save\" (SaveDialogCommand, with the dialog content) saves the customer through SaveInternal and closes the dialog, as the overridden Save does in a container window",
    };

    /// <summary>
    /// Not bound yet, as "ViewModel.Command", by kind: the commands that no control of their screen raises at this point
    /// (README, "Known limitations"); each one bound leaves this list.
    /// </summary>
    internal static readonly Dictionary<string, string> NotBoundYet = new()
    {
        ["BillItemListItemViewModel.OpenBillCommand"] = "a row's open button that no grid of its list places (counted before only through a view read without its data context)",
        ["ContainerLoadTrackingExpenseViewModel.OpenBillCommand"] = "a row's open button that no grid of its list places (counted before only through a view read without its data context)",
        ["OrderAllocationInfoItemViewModel.OpenItemCommand"] = "a row's open button that no grid of its list places (counted before only through a view read without its data context)",
        ["UserTaskListItemViewModel.OpenItemCommand"] = "a row's open button that no grid of its list places (counted before only through a view read without its data context)",
        ["AddressItemViewModel.CheckIfPhoneNumber1IsUniqueCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["AddressItemViewModel.CheckIfPhoneNumber2IsUniqueCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["AssemblyOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["BillGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["BillItemViewModel.CheckVendorDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["BillItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["BillQuickViewDetailedPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["BulkPricingChipOptionViewModel.SelectCommand"] = "the chip's SelectCommand is the bulk pricing panel's own SelectStepChipCommand, SelectCharmChipCommand or SelectDirectionCommand, which the panel's \"Select step chip\", \"Select charm chip\" and \"Select direction\" buttons run with the selected chip's Value",
        ["BulkPricingMethodOptionViewModel.SelectCommand"] = "the option's SelectCommand is the bulk pricing panel's own SelectMethodCommand, which the panel's \"Select method\" button runs with the selected option's Method",
        ["BulkPricingRoundModeOptionViewModel.SelectCommand"] = "the option's SelectCommand is the bulk pricing panel's own SelectRoundModeCommand, which the panel's \"Select round mode\" button runs with the selected option's Mode",
        ["CommissionReportListViewModel.PrintCommand"] = "the commission report's Print is empty (Print(window) does nothing), so the window places no Print button",
        ["CompanySettingsEditViewModel.SearchChartOfAccountsCommand"] = "the Orders tab's chart of accounts picker fills a list that no saved setting takes a choice from, so the tab places no picker",
        ["ContactCardItemViewModel.CheckIfPhoneNumberIsUniqueCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ContactCardItemViewModel.OnLostFocusEmailCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ContactCardItemViewModel.OnLostFocusShipToMobileNumberCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ContainerLoadTrackingQuickViewPanelViewModel.SearchShipmentContainersCommand"] = "the container load quick view shows the vendor, warehouse, container size and ports read-only: its Save sends only the id and the three dates, so it places no lookup to change them",
        ["ContainerLoadTrackingQuickViewPanelViewModel.SearchShipmentExportPortCommand"] = "the container load quick view shows the vendor, warehouse, container size and ports read-only: its Save sends only the id and the three dates, so it places no lookup to change them",
        ["ContainerLoadTrackingQuickViewPanelViewModel.SearchShipmentImportPortCommand"] = "the container load quick view shows the vendor, warehouse, container size and ports read-only: its Save sends only the id and the three dates, so it places no lookup to change them",
        ["ContainerLoadTrackingQuickViewPanelViewModel.SearchVendorsByNameCommand"] = "the container load quick view shows the vendor, warehouse, container size and ports read-only: its Save sends only the id and the three dates, so it places no lookup to change them",
        ["ContainerLoadTrackingQuickViewPanelViewModel.SearchWarehouseByNameCommand"] = "the container load quick view shows the vendor, warehouse, container size and ports read-only: its Save sends only the id and the three dates, so it places no lookup to change them",
        ["CreateLtlLabelViewModel.SearchPackagesCommand"] = "the send-to-pick window places no package lookup: no property takes its pick and the send-to-pick request takes no package",
        ["CurrentUserViewModel.CheckUserRoleCommand"] = "the app-wide current user (the CurrentUserViewModel locator), which no view takes as its data context: the command shows the point of sale's no-access dialog for the role handed to it, and no point of sale control of this version hands it one",
        ["CustomerCreditGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["CustomerCreditItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["CustomerCreditItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["CustomerCreditQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["CustomerCreditViewModel.GoToItemsTabCommand"] = "it sets a SelectedTabMenu that nothing reads: the customer credit window has no tabs",
        ["CustomerLinkedItemViewModel.ViewItemPriceHistoryCommand"] = "the customer's Items tab's \"Open item history\" button (the list's OpenItemHistoryCommand with the selected row) shows the same customer price history of the row's item",
        ["EditableListViewModel`3.AddUserTaskCommand"] = "the editable list base's AddUserTask is an empty virtual that neither of its lists (invoice consignments, vendor consignments) overrides, so a control would run nothing",
        ["EditableListViewModel`3.EditCommand"] = "the editable list base's Edit runs ShowEditDialog, an empty virtual that neither of its lists (invoice consignments, vendor consignments) overrides, so a control would run nothing",
        ["EditableListViewModel`3.NewCommand"] = "the editable list base's New runs ShowEditDialog, an empty virtual that neither of its lists (invoice consignments, vendor consignments) overrides, so a control would run nothing",
        ["ICanAttachFileViewModel.AttachFilesCommand"] = "the interface's member, implemented by SaleOrderViewModel, whose own AttachFilesCommand the sale order buttons' \"Attach files\" runs",
        ["IAddFreightParentViewModel.AddFreightItemCommand"] = "the interface's member, implemented by SaleOrderViewModel, whose own AddFreightItemCommand the sale order items' \"Add freight item\" button runs",
        ["ImportCustomersDetailedPanelViewModel.UploadFileCommand"] = "the customer list's import panel, which nothing of this version shows (see its CreateCommand)",
        ["ImportCustomersDetailedPanelViewModel.CreateCommand"] = "the customer list's import panel (CustomerListViewModel.ImportCustomersDetailedPanel), which nothing of this version shows (no Show call, unlike the vendor list's import that shows ImportVendorsDetailedPanel), so the customer list places no view for it",
        ["InventoryAdjustmentItemViewModel.QTYDifferenceFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InventoryAdjustmentItemViewModel.ShowAddLotCommand"] = "the adjustment's \"Show add lot\" button (InventoryAdjustmentViewModel.ShowAddLotCommand) opens the add-lot dialog for the selected line, as the row's command does",
        ["InventoryAdjustmentViewModel.ClearLocationFilterCommand"] = "the location search it clears has no box: the adjustment window places no \"Search locations\" or \"Clear location filter\"",
        ["InventoryAdjustmentViewModel.OpenOrderCommand"] = "a row's \"Open order\" would hand the row's item as an order, so the window leaves it to the source panel's \"Open order\"",
        ["InventoryCountOrderEditViewModel.SearchUsersByNameCommand"] = "the count order keeps no users of its own (User and SelectedUsers are get-only): each line picks its users (the window's users box is the selected line's) from the list the start loads, which a line copies when it is made",
        ["InvoiceBulkPaymentsItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["InvoiceItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceListItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["InvoiceProfitAndLossItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["InvoiceQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["InvoiceViewModel.SearchChartOfAccountsCommand"] = "its lookup would choose an account that nothing keeps (the invoice's expense lines hold no account), so the Expenses tab places no Account box",
        ["InvoiceViewModel.UsePriceLevelCommand"] = "nothing assigns the command, so the invoice window places no \"Use price level\"",
        ["ItemLinkedCustomersListViewModel.OpenItemHistoryCommand"] = "its OpenItemHistory is empty, so the item's customers tab places no \"Open item history\"",
        ["ItemReceiptGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemReceiptItemQuickViewDetailedPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemReceiptItemViewModel.CheckVendorDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ItemReceiptItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ItemReceiptItemViewModel.ShowAddLotCommand"] = "the receipt's \"Show add lot\" button (ItemReceiptViewModel.ShowAddLotCommand) opens the add-lot dialog for the selected line, as the row's command does",
        ["ItemShippingOrderGroupItemViewModel.HideItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemShippingOrderGroupItemViewModel.ShowItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ItemShippingOrderItemViewModel.CheckVendorDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["LandedCostAddFromHeaderItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["LandedCostAddToOrderHeaderItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["LinkedItemVendorsEditViewModel.ClosePricesPanelCommand"] = "it hides the vendors tab's own price history, which nothing fills or shows: View item price history shows the nested price history panel, which closes itself",
        ["LinkedItemVendorsEditViewModel.OpenBillCommand"] = "it reads the vendors tab's own price history rows, which nothing fills; the nested price history panel opens the bill",
        ["LinkedItemVendorsEditViewModel.OpenPoCommand"] = "it reads the vendors tab's own price history rows, which nothing fills; the nested price history panel opens the order",
        ["LinkedVendorItemsViewModel.ClosePricesPanelCommand"] = "the vendor items tab's own price history, which nothing fills: its nested item history panel opens the bill, po and vendor quote",
        ["LinkedVendorItemsViewModel.OpenBillCommand"] = "the vendor items tab's own price history, which nothing fills: its nested item history panel opens the bill, po and vendor quote",
        ["LinkedVendorItemsViewModel.OpenPoCommand"] = "the vendor items tab's own price history, which nothing fills: its nested item history panel opens the bill, po and vendor quote",
        ["LinkedVendorItemsViewModel.OpenVendorQuoteCommand"] = "the vendor items tab's own price history, which nothing fills: its nested item history panel opens the bill, po and vendor quote",
        ["LinkedVendorItemsViewModel.SearchLinkedItemsByNameCommand"] = "its lookup would choose a linked item that nothing keeps (SelectedLinkedItem is set by View item price history only), so the items tab places no Linked item box; the name of the item whose price history shows is placed",
        ["ListViewModel`3.SortCommand"] = "the list base's column-header sort (SortItems), which no list grid raises: only the vendor consignments grid, an editable list, attaches DataGridExtensions.SortCommand",
        ["LtlPackageViewModel.UserEnteredWeightLbCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["LtlPackageViewModel.UserEnteredWeightOzCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["OpenBillListItemViewModel.PaymentFocusOutCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["OrderCurrencyItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["OrderTagsViewModel.CheckEmptyCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PointOfSaleItemViewModel.SetCursorToScanItemFieldCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["PurchaseOrderItemViewModel.CheckVendorDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderItemViewModel.LostFocusRateCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["PurchaseOrderQuickItemViewPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderItemExpenseItemViewModel.LostFocusQtyCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderItemViewModel.ValidateSplitShipQTYCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderProfitAndLossItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["SaleOrderQuickItemViewPanelViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["SaleOrderQuickItemViewPanelViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ShipOrderGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ShipOrderItemViewModel.CheckCustomerDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["ShipOrderQuickViewPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["ShippingAllocationPanelViewModel.OpenConnectedObjectCommand"] = "the drop ship's shipping allocation panel, which nothing shows",
        ["SltDetailReportViewModel.SearchWarehouseByNameCommand"] = "its search would replace the list that the Warehouses multi-select shows and takes no pick, so the window places no Warehouse box beside it",
        ["TransferOrderItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["VendorCreditGroupItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
        ["VendorCreditItemViewModel.CheckVendorDescriptionCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["VendorCreditItemViewModel.ResolveItemExactMatchCommand"] = "a cell editor's event (focus leave, typed-text check) that no view raises",
        ["VendorCreditQuickViewDetailedPanelItemViewModel.CollapseItemsCommand"] = "a group row's expander: the grids draw no group rows",
    };

    /// <summary>
    /// Commands of nested panels, as "ViewModel.Command", that their panel view does not place, or that a view the rule does
    /// not read places, with the reason.
    /// </summary>
    private static readonly Dictionary<string, string> PlacedElsewhere = new()
    {
        ["PickOrderQuickViewDetailedPanelViewModel.SaveCommand"] = "its Save writes nothing (pickers, checkers, QC and date are saved as they change), so its panel view offers no Save button",
    };

    [Fact]
    public void Each_command_of_a_view_model_is_bound_or_run()
    {
        using var views = new ViewBindings(true);
        // A binding that ViewBindings resolves places the command on the type it lands on (and on that type's bases); one in a
        // template (or with another source) places each command of its name on the types that its view's data contexts reach
        // (themselves, a property, a collection's rows, two steps deep).
        var bound = views.Bound.SelectMany(entry => entry.Value.Select(binding => Landing(views, binding.File, binding.Element, entry.Key, binding.Path))).OfType<(Type Owner, string Command)>()
            .SelectMany(landing => ViewBindings.Chain(landing.Owner).Select(type => (ViewBindings.Definition(type), landing.Command))).ToHashSet();
        var contexts = views.Bound.SelectMany(entry => entry.Value.Select(binding => (binding.File, Context: entry.Key))).ToLookup(binding => binding.File, binding => binding.Context);
        // A type that a view takes as its data context (a panel nested with its own view) is reached only where it is a context.
        var nested = views.Nests.Keys.Select(ViewBindings.Definition).ToHashSet();
        var reach = contexts.ToDictionary(file => file.Key, file => file.SelectMany(ViewBindings.Chain).Select(ViewBindings.Definition).ToHashSet() is var own
            ? Reach(file.Distinct()).Where(type => own.Contains(type) || !nested.Contains(type)).ToHashSet() : []);
        bound.UnionWith(views.Unresolved.SelectMany(binding => reach.GetValueOrDefault(binding.File, []).SelectMany(type => Regex.Matches(binding.Binding, @"\b(\w+Command)\b").Select(match => (type, match.Groups[1].Value)))));
        // A view whose data context is set in code places the commands it names on the view models its XAML or code-behind
        // names (x:TypeArguments, a cast), and on those that the views whose code-behind hands it in (AddContent<View>) reach.
        var root = MainMenuTests.RepositoryRoot();
        string CodeBehind(string file) => File.Exists(Path.Combine(root, file + ".cs")) ? File.ReadAllText(Path.Combine(root, file + ".cs")) : "";
        var handers = reach.Keys.Select(file => (File: file, Code: CodeBehind(file))).ToList();
        foreach (var (file, bindings) in views.Unread.GroupBy(binding => binding.File).Select(group => (group.Key, group.ToList())))
        {
            var text = File.ReadAllText(Path.Combine(root, file)) + CodeBehind(file);
            var view = Regex.Match(text, "x:Class=\"[\\w.]*?(\\w+)\"").Groups[1].Value;
            var on = Regex.Matches(text, @"\b\w+ViewModel\b").Select(match => match.Value).Concat(handers.Where(hander => view.Length > 0 && Regex.IsMatch(hander.Code, $@"\b{view}\b"))
                .SelectMany(hander => reach[hander.File]).Select(type => type.Split('.')[^1])).ToHashSet();
            // A view that a code-behind hands into its element (AddContent<View>(Element, …)) takes that element's data context.
            on.UnionWith(views.Placed.Where(placed => view.Length > 0 && placed.Element.Attribute(XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml"))?.Value is { } name
                    && handers.Any(hander => hander.File == placed.File && Regex.IsMatch(hander.Code, $@"AddContent<[\w.]*\b{view}>\({name}\b")))
                .SelectMany(placed => ViewBindings.Chain(placed.ViewModel)).Select(type => type.Name));
            bound.UnionWith(bindings.SelectMany(binding => Regex.Matches(binding.Binding, @"\b(\w+Command)\b")).SelectMany(match => on.Select(type => ("." + type, match.Groups[1].Value))));
        }

        // A command of a view model that a view takes as its data context is placed only on a view whose data context is that
        // view model or a path to it; of one that no view read here takes, a binding whose data context is not known places
        // each command of its name.
        var taken = views.Nests.Keys.Select(ViewBindings.Definition).ToHashSet();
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
                        && !bound.Contains((name, command)) && !bound.Contains(("." + calls.Reader.GetString(type.Name), command)) && !read.Contains((name, command)) && !(named.Contains(command) && !taken.Contains(name)))
                    {
                        failing.TryAdd($"{assemblyName}: {name}.{command}", key);
                    }
                }
            }
        }

        // A command that a view model inherits and whose handler it overrides itself (the method that its base's getter hands
        // to the command as its execute) runs that view model's own job, so where the view model has a view of its own (a
        // view whose root takes it from a locator), that command is placed only on a view of that view model (or a path to
        // it) or read by code; so does a panel that a view nests with DataContext="{Binding Panel}". The commands of BaseViewModel,
        // the base of every screen (Close, CloseMdi, Cancel, Refresh, ShowDetailedPanel), are its host's (the dialog window's or
        // the tab's close) and count where any view binds them.
        var own = views.Roots.Select(root => root.ViewModel).Concat(views.Nests.Keys.Where(type => ViewBindings.Derives(type, "BaseViewModel"))).Distinct().ToList();
        var readers = Assemblies.ToDictionary(assemblyName => assemblyName, assemblyName => new MethodCalls(assemblyName));
        try
        {
            foreach (var viewModel in own)
            {
                var name = ViewBindings.Definition(viewModel);
                foreach (var property in ViewBindings.Try(() => viewModel.GetProperties(BindingFlags.Public | BindingFlags.Instance)) ?? [])
                {
                    var declaring = property.DeclaringType!;
                    if (!property.Name.EndsWith("Command") || declaring == viewModel || declaring.Name == "BaseViewModel" || !readers.TryGetValue(declaring.Assembly.GetName().Name + ".dll", out var calls)
                        || bound.Contains((name, property.Name)) || bound.Contains(("." + viewModel.Name, property.Name)) || read.Contains((name, property.Name)))
                    {
                        continue;
                    }

                    var handlers = calls.Delegates(calls.Type(ViewBindings.Definition(declaring)), "get_" + property.Name).Take(1).Select(calls.Name).ToHashSet();
                    var overrides = (ViewBindings.Try(() => viewModel.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) ?? [])
                        .Any(method => handlers.Contains(method.Name) && method.IsVirtual && !method.Attributes.HasFlag(MethodAttributes.NewSlot));
                    if (overrides)
                    {
                        failing.TryAdd($"{viewModel.Assembly.GetName().Name}.dll: {name}.{property.Name} (inherited from {declaring.Name})", $"{viewModel.Name}.{property.Name}");
                    }
                }
            }
        }
        finally
        {
            foreach (var calls in readers.Values)
            {
                calls.Dispose();
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = failing.Where(fault => !RunElsewhere.ContainsKey(fault.Value) && !NotBoundYet.ContainsKey(fault.Value) && !PlacedElsewhere.ContainsKey(fault.Value))
            .Select(fault => $"{fault.Key} is bound by no view of its type and run by no code")
            .Concat(RunElsewhere.Keys.Concat(NotBoundYet.Keys).Concat(PlacedElsewhere.Keys).Except(failing.Values).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Commands that a view places and whose execute is the base's throw, as "ViewModel.Command", with the reason.</summary>
    private static readonly Dictionary<string, string> EndsInThrow = new()
    {
    };

    /// <summary>
    /// A command that a view places runs a job: the method that its getter hands the command as its execute, as the view
    /// model's class chain resolves it (its own override, else the nearest base's), is not one that only throws
    /// NotImplementedException, as the base EditViewModel.Save does, nor one that only raises an event that nothing attaches to.
    /// </summary>
    [Fact]
    public void A_command_a_view_places_does_not_end_in_the_base_throw()
    {
        using var views = new ViewBindings(true);
        var readers = new Dictionary<string, MethodCalls>();
        MethodCalls Of(Type type) => readers.TryGetValue(Path.GetFileName(type.Assembly.Location), out var calls) ? calls : readers[Path.GetFileName(type.Assembly.Location)] = new MethodCalls(Path.GetFileName(type.Assembly.Location));
        var failing = new SortedSet<string>();
        try
        {
            foreach (var (owner, command) in views.Bound.SelectMany(entry => entry.Value.Select(binding => Landing(views, binding.File, binding.Element, entry.Key, binding.Path))).OfType<(Type Owner, string Command)>().Distinct())
            {
                var declaring = ViewBindings.Property(owner, command)?.DeclaringType;
                if (declaring == null || !Path.GetFileName(declaring.Assembly.Location).StartsWith("OMS"))
                {
                    continue;
                }

                var calls = Of(declaring);
                var execute = calls.Delegates(calls.Type(ViewBindings.Definition(declaring)), "get_" + command).Take(1).Select(calls.Name).FirstOrDefault();
                var runs = ViewBindings.Chain(owner).FirstOrDefault(type => ViewBindings.Try(() => type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Any(method => method.Name == execute)) == true);
                if (execute == null || runs == null || !Path.GetFileName(runs.Assembly.Location).StartsWith("OMS"))
                {
                    continue;
                }

                var own = Of(runs);
                var il = own.Named(own.Type(ViewBindings.Definition(runs)), execute).Take(1).SelectMany(own.Instructions).Where(i => i.Code != OpCodes.Nop).ToList();
                if (il.Count is > 0 and <= 3 && il[^1].Code == OpCodes.Throw && il.Any(i => i.Code == OpCodes.Newobj && own.FullName(own.Callee(i.Token).Parent) == "System.NotImplementedException"))
                {
                    failing.Add($"{owner.Name}.{command}");
                }

                // An execute that raises the one event field it reads, which no other method of the assembly reads (so nothing attaches to it), does nothing.
                var fields = il.Where(i => i.Code == OpCodes.Ldfld && MetadataTokens.EntityHandle(i.Token).Kind == HandleKind.FieldDefinition).Select(i => i.Token).Distinct().ToList();
                var body = own.Named(own.Type(ViewBindings.Definition(runs)), execute).First();
                if (fields.Count == 1 && il.Any(i => i.Code.FlowControl == FlowControl.Call && own.Callee(i.Token).Name == "Raise")
                    && !own.Reader.MethodDefinitions.Any(method => method != body && own.Instructions(method).Any(i => i.Code == OpCodes.Ldfld && i.Token == fields[0])))
                {
                    failing.Add($"{owner.Name}.{command}");
                }
            }
        }
        finally
        {
            foreach (var calls in readers.Values)
            {
                calls.Dispose();
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = failing.Except(EndsInThrow.Keys).Select(key => $"{key} is placed by a view and runs only the base's throw or an event nothing hears")
            .Concat(EndsInThrow.Keys.Except(failing).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Command getters of the first commit that file their command under another's name, as "ViewModel.Command", with the reason.</summary>
    private static readonly Dictionary<string, string> FiledElsewhere = new()
    {
        ["ComparePricingViewModel.AddVendorCommand"] = "the first commit's: it hands ShowSelectVendorsCommand's own execute (ShowSelectVendors), so both names run the same command",
    };

    /// <summary>
    /// A command getter files its command under its own name: each get_XCommand that hands GetCommand or GetAsyncCommand an
    /// expression of a property (() =&gt; XCommand) names X itself, since the command is kept and found by that name.
    /// </summary>
    [Fact]
    public void A_command_getter_files_its_command_under_its_own_name()
    {
        var failing = new SortedDictionary<string, string>();
        foreach (var assemblyName in Assemblies)
        {
            using var calls = new MethodCalls(assemblyName);
            foreach (var getter in calls.Reader.MethodDefinitions.Where(method => calls.Name(method) is var name && name.StartsWith("get_") && name.EndsWith("Command")
                && calls.Calls(method).Any(call => call.Name is "GetCommand" or "GetAsyncCommand")))
            {
                var (type, command) = (calls.FullName(calls.Reader.GetMethodDefinition(getter).GetDeclaringType()), calls.Name(getter)[4..]);
                foreach (var named in calls.Instructions(getter).Where(i => i.Code == OpCodes.Ldtoken && MetadataTokens.EntityHandle(i.Token).Kind is HandleKind.MethodDefinition or HandleKind.MemberReference)
                    .Select(i => calls.Callee(i.Token).Name).Where(named => named.StartsWith("get_") && named != "get_" + command))
                {
                    failing[$"{type.Split('.')[^1]}.{command}"] = $"{assemblyName}: {type}.{command} files its command as {named[4..]}";
                }
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = failing.Where(fault => !FiledElsewhere.ContainsKey(fault.Key)).Select(fault => fault.Value)
            .Concat(FiledElsewhere.Keys.Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Handlers that a class detaches and nothing of its chain attaches, as "Type: Receiver.Event -= Handler", with the reason.</summary>
    private static readonly Dictionary<string, string> DetachedOnly = new()
    {
        ["ArchiveItemEditViewModel: UploadImageViewModel.ImageIdChanged -= ImageIdChanged"] = "the editor never hands the upload view model the item's image id either, so an attach alone would never fire; the image follows the model once the screen sets the upload's ImageId from Model.ImageId and attaches, as ItemClassEditViewModel does",
        ["BrandEditViewModel: UploadImageViewModel.ImageIdChanged -= ImageIdChanged"] = "the brand editor never hands the upload view model the brand's image id, and its view shows no upload control, so an attach alone would never fire",
        ["WarehouseEditViewModel: UploadImageViewModel.ImageIdChanged -= ImageIdChanged"] = "the warehouse editor never hands the upload view model the warehouse's image id, and its view shows no upload control, so an attach alone would never fire",
    };

    /// <summary>
    /// A handler that the code detaches (-= with a method, not a lambda: an event's remove accessor, or the - or Remove of
    /// a property whose type keeps handlers, as the panels' FastSmartWeakEvent Saved does, or Delegate.Remove on a delegate field) is attached (+=) somewhere in
    /// OMS, OMS.Quoting, OMS.Measurements, OMS.ViewModels.Core or OMS.View: a method of that name to an event of that name,
    /// read from a property or field of the same name (the receiver, as the IL's stack shows it; any where it is this or
    /// not known), by the class that detaches it, a class of its chain or one deriving from it (another class that attaches
    /// a handler of the same names does not run this one).
    /// </summary>
    [Fact]
    public void A_handler_detached_is_attached()
    {
        var handlers = new Dictionary<bool, HashSet<(string Class, string? Receiver, string Event, string Handler)>> { [true] = [], [false] = [] };
        var detached = new Dictionary<(string, string?, string, string), string>();
        var bases = new Dictionary<string, string>();
        foreach (var assemblyName in new[] { "OMS.dll", "OMS.Quoting.dll", "OMS.Measurements.dll", "OMS.ViewModels.Core.dll", "OMS.View.dll" })
        {
            using var calls = new MethodCalls(assemblyName);
            foreach (var type in calls.Reader.TypeDefinitions.Where(type => !calls.Reader.GetTypeDefinition(type).BaseType.IsNil))
            {
                bases[calls.FullName(type)] = calls.FullName(calls.Reader.GetTypeDefinition(type).BaseType);
            }

            foreach (var method in calls.Reader.MethodDefinitions.Where(method => calls.Calls(method).Any(call => Regex.IsMatch(call.Name, "^(add_|remove_|op_Addition$|op_Subtraction$|Add$|Remove$|Combine$)"))))
            {
                var declaring = calls.FullName(calls.OuterType(calls.Reader.GetMethodDefinition(method).GetDeclaringType()));
                // A value read is the path of the properties and fields it is read from ("Panel.Saved"; this and a compiler-made
                // field are not named); a delegate, its method's name.
                string? Path(string name, List<object?> popped) => name.StartsWith('<') ? null : popped is [string owner] ? $"{owner}.{name}" : name;
                object? Push(OpCode code, int token, List<object?> popped) =>
                    code == OpCodes.Ldftn || code == OpCodes.Ldvirtftn ? new[] { calls.Callee(token).Name }
                    : code == OpCodes.Newobj ? popped.LastOrDefault() as string[]
                    : code == OpCodes.Dup ? popped[0]
                    : code == OpCodes.Ldfld && MetadataTokens.EntityHandle(token) is var field ? Path(calls.Reader.GetString(field.Kind == HandleKind.FieldDefinition
                        ? calls.Reader.GetFieldDefinition((FieldDefinitionHandle)field).Name : calls.Reader.GetMemberReference((MemberReferenceHandle)field).Name), popped)
                    : code.FlowControl == FlowControl.Call && calls.Callee(token).Name is var getter && getter.StartsWith("get_") ? Path(getter[4..], popped) : null;
                foreach (var (code, token, popped) in calls.Walk(method, Push, []))
                {
                    var callee = code.FlowControl == FlowControl.Call ? calls.Callee(token).Name : "";
                    var access = Regex.Match(callee, "^(add|remove)_(.+)");
                    if (popped.LastOrDefault() is not string[] { Length: 1 } delegated || delegated[0].StartsWith('<')
                        || !(access.Success || callee is "op_Addition" or "op_Subtraction" or "Add" or "Remove" or "Combine" && popped[0] is string))
                    {
                        continue;
                    }

                    var handler = delegated[0];
                    // An accessor's receiver is its first value; an operator's or its Add's and Remove's first value is the event's path.
                    var path = access.Success ? $"{(popped.Count > 1 ? popped[0] as string : null)}.{access.Groups[2].Value}" : (string)popped[0]!;
                    var (found, adds) = ((declaring, path.Split('.')[..^1].LastOrDefault(part => part.Length > 0), path.Split('.')[^1], handler), access.Success ? access.Groups[1].Value == "add" : callee is "op_Addition" or "Add" or "Combine");
                    if (handlers[adds].Add(found) && !adds)
                    {
                        detached[found] = $"{declaring.Split('.')[^1]}: {found.Item2}.{found.Item3} -= {handler}";
                    }
                }
            }
        }

        // A class's chain: the class and its bases, across the assemblies read.
        IEnumerable<string> Chain(string type)
        {
            for (var next = type; next != null; next = bases.GetValueOrDefault(next))
            {
                yield return next;
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failing = handlers[false].Where(removed => !handlers[true].Any(added => added.Event == removed.Event && added.Handler == removed.Handler
            && (added.Receiver == null || removed.Receiver == null || added.Receiver == removed.Receiver) && (Chain(removed.Class).Contains(added.Class) || Chain(added.Class).Contains(removed.Class))))
            .Select(removed => detached[removed]).ToHashSet();
        var failures = failing.Except(DetachedOnly.Keys).Order().Select(key => $"{key} is attached nowhere in its class's chain")
            .Concat(DetachedOnly.Keys.Except(failing).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Handlers that nothing attaches, as "Class.Method" (".Method" for each class), with the reason they stay so (README, "Views and their view models").</summary>
    private static readonly Dictionary<string, string> AttachedNowhere = new()
    {
        [".TextEdit_Loaded"] = "the point of sale dialogs' editors' caret and selection painted white for a dark background that the plain views do not have",
        ["UserTasksDashboardControl.Scheduler_OnPopupMenuShowing"] = "the scheduler stand-in has no PopupMenuShowing event",
        ["PosNotesDialog.textBoxToSubmit_KeyDown"] = "a Windows Forms key handler",
        ["OrderSettingsTab.OnlyLettersPreviewTextInput"] = "the order settings' letters-only filter, which no field of that tab takes",
        ["ScheduleReserveInventoryViewModel.OnTimerTick"] = "the first commit starts no timer in the reserve inventory panel, so its mark-as-read tick has nothing to fire it",
    };

    /// <summary>
    /// A method with an event handler's shape (void, an object sender and event arguments) that a line of the first commit
    /// attaches somewhere by its name (+=, Add(…)), or that a view's code-behind declares, is attached where its class runs:
    /// its delegate is made (ldftn) and handed on to anything but a detach (remove_, -, Remove) in its assembly, where a
    /// view's XAML event attribute is attached by the view's generated Connect.
    /// </summary>
    [Fact]
    public void A_handler_is_attached()
    {
        var first = EnumAliasTests.Git(MainMenuTests.RepositoryRoot(), "grep -h -E \"\\+=|Add\\(\" b40cc05 -- *.cs");
        var named = Regex.Matches(first, @"(?:\+=|Add\()\s*(?:new\s+[\w.<>]+\()?(?:this\.)?(\w+)\s*\)*\s*;").Select(m => m.Groups[1].Value).ToHashSet();
        var failing = new SortedSet<string>();
        foreach (var assemblyName in new[] { "OMS.dll", "OMS.Quoting.dll", "OMS.Measurements.dll", "OMS.ViewModels.Core.dll", "OMS.View.dll" })
        {
            using var calls = new MethodCalls(assemblyName);
            var attached = new HashSet<string>();
            foreach (var il in calls.Reader.MethodDefinitions.Select(method => calls.Instructions(method).ToList()))
            {
                foreach (var (made, index) in il.Select((i, index) => (i, index)).Where(x => x.i.Code.FlowControl == FlowControl.Call && x.i.Code != OpCodes.Calli || x.i.Code == OpCodes.Ldftn || x.i.Code == OpCodes.Ldvirtftn))
                {
                    var then = made.Code.FlowControl == FlowControl.Call ? default : il.Skip(index + 1).FirstOrDefault(i => i.Code.FlowControl == FlowControl.Call && i.Code != OpCodes.Newobj);
                    if (then.Token == 0 || !Regex.IsMatch(calls.Callee(then.Token).Name, "^(remove_|Remove$|op_Subtraction$)"))
                    {
                        attached.Add(calls.FullName(calls.Callee(made.Token).Parent) + "." + calls.Callee(made.Token).Name);
                    }
                }
            }

            foreach (var type in calls.Reader.TypeDefinitions)
            {
                var methods = calls.Reader.GetTypeDefinition(type).GetMethods().Select(method => (method, Name: calls.Name(method)))
                    .Where(method => (calls.Reader.GetMethodDefinition(method.method).Attributes & (MethodAttributes.Virtual | MethodAttributes.NewSlot)) != MethodAttributes.Virtual).ToList();
                var view = methods.Any(method => method.Name == "InitializeComponent");
                failing.UnionWith(methods.Where(method => (view || named.Contains(method.Name)) && !method.Name.StartsWith('<')
                        && calls.Signature(method.method) is { ReturnType: "Void", ParameterTypes: ["Object", var args] } && args.Contains("Args"))
                    .Select(method => calls.FullName(type) + "." + method.Name).Where(key => !attached.Contains(key)));
            }
        }

        var keys = failing.Select(key => key.Split('.')[^2] + "." + key.Split('.')[^1]).ToList();
        bool Listed(string key, string entry) => key == entry || entry.StartsWith('.') && key.EndsWith(entry);
        var failures = keys.Where(key => !AttachedNowhere.Keys.Any(entry => Listed(key, entry))).Select(key => $"{key} is attached nowhere")
            .Concat(AttachedNowhere.Keys.Where(entry => !keys.Any(key => Listed(key, entry))).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Lists that a command refills in place and nothing makes yet, as "ViewModel.List", with the reason.</summary>
    private static readonly Dictionary<string, string> MadeByNothingYet = new()
    {
    };

    /// <summary>
    /// A list that a command's handler refills in place (Clear, then AddRange, as the allocation rows' "Show PO list" do) is
    /// made by its view model: its setter is called, or its field written, by a method of the class other than the setter,
    /// or the handler throws on the list nothing made.
    /// </summary>
    [Fact]
    public void A_list_that_a_command_refills_in_place_is_made_by_its_view_model()
    {
        var (failing, judged) = (new SortedSet<string>(), 0);
        foreach (var assemblyName in Assemblies)
        {
            using var calls = new MethodCalls(assemblyName);
            foreach (var type in calls.Reader.TypeDefinitions)
            {
                var chain = calls.ClassChain(type).Select(t => (EntityHandle)t).ToHashSet();
                var commands = calls.Reader.GetTypeDefinition(type).GetMethods().Select(calls.Name).Where(n => n.StartsWith("get_") && n.EndsWith("Command"));
                var refills = commands.SelectMany(getter => calls.Delegates(type, getter).Take(1).SelectMany(handler => calls.Bodies(type, calls.Name(handler))))
                    .Select(body => calls.Instructions(body).Where(i => i.Code.FlowControl == FlowControl.Call && i.Code != OpCodes.Calli).ToList())
                    .SelectMany(body => body.Zip(body.Skip(1)))
                    .Where(pair => calls.Callee(pair.First.Token) is { Name: var get } list && get.StartsWith("get_") && chain.Contains(list.Parent))
                    .Select(pair => (List: calls.Callee(pair.First.Token).Name[4..], Then: calls.Callee(pair.Second.Token).Name)).ToList();
                foreach (var list in refills.Where(r => r.Then == "Clear").Select(r => r.List).Intersect(refills.Where(r => r.Then == "AddRange").Select(r => r.List)))
                {
                    judged++;
                    // The field its getter reads (as => _field or as a block: a debug build's getter stores it in a local first).
                    var field = calls.Named(type, "get_" + list).SelectMany(calls.Instructions).Where(i => i.Code == OpCodes.Ldfld)
                        .Select(i => MetadataTokens.EntityHandle(i.Token)).Where(h => h.Kind == HandleKind.FieldDefinition).Select(h => (FieldDefinitionHandle)h).FirstOrDefault();
                    if (calls.Callers(type, "set_" + list).Count == 0 && (field.IsNil || !calls.Writers(field).Except(["set_" + list]).Any()))
                    {
                        failing.Add($"{calls.Reader.GetString(calls.Reader.GetTypeDefinition(type).Name)}.{list}");
                    }
                }
            }
        }

        var failures = failing.Except(MadeByNothingYet.Keys).Select(key => $"{key} is refilled in place by a command and made by nothing")
            .Concat(MadeByNothingYet.Keys.Except(failing).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.True(judged > 0);
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// The order screens' "Qty lost focus" buttons (which take no focus) round the selected line only where the first
    /// commit's check lets them: while a grid's cell holds the focus, as after leaving the Qty cell for another cell or row.
    /// The grids here hold it on a DataGridCell (the plain DataGrids, and the grid stand-in, which draws its rows as one), so
    /// the check takes that cell as it takes the DevExpress grid's lightweight cell editor; after Tab the next cell's editor
    /// holds it, so the check climbs from the focused element to the cell around it.
    /// </summary>
    [Fact]
    public void Qty_lost_focus_rounds_while_a_grid_cell_holds_the_focus()
    {
        using var calls = new MethodCalls("OMS.Controls.dll");
        var check = Assert.Single(calls.Named(calls.Type("OMS.Controls.Helpers.LostFocusHelper"), "IsNotCorrectTextEditLostFocus"));

        Assert.Contains("System.Windows.Controls.DataGridCell", calls.Instructions(check).Where(i => i.Code == OpCodes.Isinst).Select(i => calls.FullName(MetadataTokens.EntityHandle(i.Token))));
        Assert.Contains(calls.Calls(check), call => call.Name == "GetParent");
    }

    /// <summary>The full names of the data contexts, of the types their properties read and the rows of the collections they read, two steps deep, and of their bases.</summary>
    private static HashSet<string> Reach(IEnumerable<Type> contexts)
    {
        var types = contexts.ToList();
        for (var (depth, from) = (0, 0); depth < 2; depth++)
        {
            var to = types.Count;
            types.AddRange(types.Skip(from).Take(to - from).Where(type => type.Assembly.GetName().Name!.StartsWith("OMS"))
                .SelectMany(type => ViewBindings.Try(() => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) ?? [])
                .Select(property => ViewBindings.Try(() => property.PropertyType)).OfType<Type>().SelectMany(read => new[] { read, ViewBindings.ElementType(read) }).OfType<Type>().ToList());
            from = to;
        }

        return types.SelectMany(ViewBindings.Chain).Select(ViewBindings.Definition).ToHashSet();
    }

    /// <summary>
    /// The type a resolved binding's path lands on a command of, and the command's name; a path that names its type
    /// ("(prefix:PaymentViewModel.SearchCommand)") lands on that type.
    /// </summary>
    private static (Type Owner, string Command)? Landing(ViewBindings views, string file, XElement element, Type context, string path)
    {
        var (typed, dot) = (Regex.Match(path, @"^\((\w+):(\w+)\.(\w+Command)\)$"), path.LastIndexOf('.'));
        var name = typed.Success ? typed.Groups[3].Value : path[(dot + 1)..];
        var owner = typed.Success ? views.ClrType(file, element.GetNamespaceOfPrefix(typed.Groups[1].Value)?.NamespaceName ?? "", typed.Groups[2].Value)
            : dot < 0 ? context : ViewBindings.PathType(context, path[..dot]);
        return name.EndsWith("Command") && owner != null && ViewBindings.Property(owner, name) != null ? (owner, name) : null;
    }
}
