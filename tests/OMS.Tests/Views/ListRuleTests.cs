using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Runtime.CompilerServices;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// What a list screen offers does what it says, over the views whose data context is a ListViewModel subclass (read as
/// ViewBindings reads them) and the IL of their view models (read as MethodCalls reads it), since loading the view models
/// needs WPF.
/// </summary>
public class ListRuleTests
{
    /// <summary>
    /// A Delete deletes: a list view model whose view binds DeleteCommand reaches, from what the command runs (its own
    /// DeleteCommand's handler, or Delete), a delete of a service (a method of a …Service class named …Delete… or
    /// …Remove…). The base Delete only reloads the list; a list whose service has no delete shows no Delete button.
    /// </summary>
    [Fact]
    public void A_list_whose_view_binds_Delete_reaches_a_delete_of_its_service()
    {
        using var views = new ViewBindings(true);
        using var assemblies = new Assemblies();
        var failures = new List<string>();
        foreach (var (list, bound) in views.Bound.Where(entry => ViewBindings.Derives(entry.Key, "ListViewModel`3")))
        {
            if (!bound.Any(binding => binding.Path == "DeleteCommand"))
            {
                continue;
            }

            var calls = assemblies.Of(list);
            var type = calls.Type(list.FullName!);
            var command = calls.Delegates(type, "get_DeleteCommand");
            var reached = calls.Reached(type, command.Count > 0 ? calls.Name(command[0]) : "Delete");
            if (!reached.Any(call => call.Type.EndsWith("Service") && (call.Name.Contains("Delete") || call.Name.Contains("Remove"))))
            {
                failures.Add($"{bound.First(binding => binding.Path == "DeleteCommand").File}: {list.Name} deletes nothing");
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A list a picker shows is filled where the view sees it: a list that a lookup fills (a method taking the
    /// SearchFilterModel of an AutoComplete's search, or the lookup's paging) and whose getter returns its field as it is,
    /// is assigned by that lookup through a notifying setter or followed by its change (the lookup names the property to
    /// SetProperty or RaisePropertyChanged); an assignment to the field, or through a setter that raises nothing, leaves
    /// the picker empty.
    /// </summary>
    [Fact]
    public void A_list_that_a_lookup_fills_raises_its_change_when_assigned()
    {
        using var views = new ViewBindings(true);
        using var calls = new MethodCalls();
        var failures = new List<string>();
        const BindingFlags declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var type in views.OmsTypes().Where(type => !type.IsInterface))
        {
            var lookups = (ViewBindings.Try(() => type.GetMethods(declared)) ?? [])
                .Where(method => ViewBindings.Try(() => method.GetParameters().Any(parameter => parameter.ParameterType.Name == "SearchFilterModel")) == true)
                .Select(method => method.Name).ToHashSet();
            if (lookups.Count == 0)
            {
                continue;
            }

            var handle = calls.Type(type.FullName!);
            foreach (var property in ViewBindings.Try(() => type.GetProperties(declared)) ?? [])
            {
                var field = calls.GetterField(handle, property.Name);
                if (field.IsNil || ViewBindings.Try(() => property.PropertyType) is not { } shownType || shownType.FullName == "System.String"
                    || ViewBindings.Try(() => shownType.GetInterfaces().Any(i => i.FullName == "System.Collections.IEnumerable")) != true)
                {
                    continue;
                }

                bool Raises(string method) => calls.Raises(handle, method, property.Name);
                var writers = calls.Writers(field);
                if (!Raises("set_" + property.Name))
                {
                    writers.UnionWith(calls.Callers(handle, "set_" + property.Name));
                }

                failures.AddRange(writers.Where(writer => lookups.Contains(writer) && !Raises(writer))
                    .Select(writer => $"{type.Name}.{property.Name} ({calls.Field(field).Name}) is assigned in {writer} without its change"));
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Order()));
    }

    /// <summary>Elements and attributes through which the user enters a value.</summary>
    private static readonly Dictionary<string, string[]> Inputs = new()
    {
        ["TextBox"] = ["Text"],
        ["CheckBox"] = ["IsChecked"],
        ["ComboBox"] = ["SelectedItem", "SelectedValue", "Text"],
        ["AutoComplete"] = ["SelectedItem"],
        ["MultiSelectComboBox"] = ["SelectedItems"],
        ["DatePicker"] = ["SelectedDate"],
        ["DateRangePickerControl"] = ["DateRange"],
        ["DateEdit"] = ["EditValue"],
        ["TextEdit"] = ["EditValue"],
        ["SpinEdit"] = ["EditValue"],
        ["ComboBoxEdit"] = ["EditValue", "SelectedItem"],
        ["RadioButton"] = ["IsChecked"],
    };

    /// <summary>The methods of a list through which its search reads its inputs.</summary>
    private static readonly string[] SearchReaders = ["ApplySearchParams", "ApplyLinkedInfoFilterParams", "LoadInternal", "LoadInternalAsync", "ActionBeforeLoad", "RefreshDataInternal", "Search"];

    /// <summary>Lists that by design offer no New: their editor opens only the selected record, or another command makes a new one.</summary>
    private static readonly Dictionary<string, string> NoNew = new()
    {
        ["ChartOfAccountListViewModel"] = "ShowEditDialog opens the selected account; a new one is made from the menu (Make new chart of account)",
        ["SavedCatalogsTabViewModel"] = "opens the selected catalog's detail; catalogs are made from the items tab (Create catalog)",
        ["InvoiceListViewModel"] = "opens the one ticked invoice; invoices are made from sale orders",
        ["ItemLocationsListViewModel"] = "opens the selected row's item; items are made in the item list",
        ["ItemLocationSearchListViewModel"] = "opens the selected row's item; items are made in the item list",
        ["ItemQuickSearchListViewModel"] = "opens the selected item's quick editor; items are made in the item list",
        ["ShipOrdersListViewModel"] = "opens the selected ship order; ship orders are made from sale orders",
        ["ShipOrderScheduleListViewModel"] = "opens the selected ship order; ship orders are made from sale orders",
        ["ItemShippingOrderListViewModel"] = "opens the selected drop ship; drop ships are made from a purchase order",
        ["PickOrderListViewModel"] = "opens the selected pick order; pick orders are made by send-to-pick or merge",
        ["CustomerQuotingManagementListViewModel"] = "opens the selected customer tender order",
        ["VendorQuotingManagementListViewModel"] = "opens the selected request or quote; AddNewCommand makes a new request",
        ["TransferOrderListViewModel"] = "CreateTransferCommand makes a new transfer order",
        ["TransferItemListViewModel"] = "a panel whose items are picked for a transfer order",
        ["CrmInventoryOverviewItemsTabViewModel"] = "an overview of the items offered; items are made in the item list",
        ["SavedCatalogItemsTabViewModel"] = "a catalog's items; items are made in the item list",
        ["BillListViewModel"] = "opens the selected bill; its own AddNewCommand (Add new) opens a blank bill",
    };

    /// <summary>Lists that by design load every row at once.</summary>
    private static readonly Dictionary<string, string> OnePage = new()
    {
        ["CommissionSettingsRuleEditViewModel"] = "its LoadInternalAsync sends no Skip or Take, so the server returns every rule",
    };

    /// <summary>
    /// A list can search, page and open its records: a list view that binds an input its search reads (a filter input, read
    /// through its getter or the field behind it)
    /// offers a search (RefreshCommand, or its filter's SearchCommand), as the Driver and Zone list views do; one whose
    /// view model overrides ShowEditDialog offers NewCommand and EditCommand, and one that offers the base's NewCommand or
    /// EditCommand overrides ShowEditDialog (or the command's NewModel or EditModel), and for the base's EditModel lists
    /// IBaseListItemModel rows, whose Id it hands the editor; one that shows its Items, which load a page at a time,
    /// offers LoadMoreCommand, as its siblings do.
    /// </summary>
    [Fact]
    public void A_list_view_offers_its_search_its_editor_and_its_next_page()
    {
        using var views = new ViewBindings(true);
        using var assemblies = new Assemblies();
        var (failures, listed, paged) = (new List<string>(), new HashSet<string>(), new HashSet<string>());
        foreach (var (list, bound) in views.Bound.Where(entry => ViewBindings.Derives(entry.Key, "ListViewModel`3")))
        {
            var calls = assemblies.Of(list);
            var type = calls.Type(list.FullName!);
            var paths = bound.Select(binding => binding.Path).ToHashSet();
            var file = bound[0].File;
            bool Offers(string command) => paths.Any(path => path == command || path.EndsWith("." + command));

            var read = SearchReaders.SelectMany(reader => calls.Reached(type, reader)).Select(call => call.Name).ToHashSet();
            // Read through its getter, or from the field its getter returns where the input writes it (Filter.Name = _searchQuery).
            var fields = SearchReaders.SelectMany(search => calls.Bodies(type, search)).SelectMany(calls.Instructions).Where(i => i.Code == OpCodes.Ldfld).Select(i => i.Token).ToHashSet();
            var filters = bound.Where(binding => Inputs.TryGetValue(binding.Element.Name.LocalName, out var attributes) && attributes.Contains(binding.Attribute)
                && !System.Text.RegularExpressions.Regex.IsMatch((string?)binding.Element.Attribute(binding.Attribute) ?? "", @"Mode=One(Way|Time)\b")
                && (read.Contains("get_" + binding.Path.Split('.', '[')[0]) || !binding.Path.Contains('.')
                    && calls.GetterField(type, binding.Path) is { IsNil: false } field && fields.Contains(MetadataTokens.GetToken(field)))).Select(binding => binding.Path).Distinct().ToList();
            if (filters.Count > 0 && !Offers("RefreshCommand") && !Offers("SearchCommand"))
            {
                failures.Add($"{file}: {list.Name} filters by {string.Join(", ", filters)} but offers no search");
            }

            var chain = calls.ClassChain(type).Select(own => calls.FullName(own)).ToHashSet();
            bool Own(string method) => calls.ClassChain(type).Any(own => calls.Declares(own, method));
            if (Own("ShowEditDialog"))
            {
                listed.UnionWith(Offers("NewCommand") ? [] : [list.Name]);
                failures.AddRange(new[] { "NewCommand", "EditCommand" }.Where(command => !Offers(command) && !(command == "NewCommand" && NoNew.ContainsKey(list.Name)))
                    .Select(command => $"{file}: {list.Name} opens its editor but offers no {command}"));
            }

            // The base's Edit and New run the base's empty ShowEditDialog; its Edit sets "Id" from an IBaseListItemModel
            // (or IBaseUListItemModel) row only, where ShowEditDialog does not set it.
            foreach (var (command, handler) in new[] { ("EditCommand", "EditModel"), ("NewCommand", "NewModel") }.Where(run => paths.Contains(run.Item1) && !Own("get_" + run.Item1)))
            {
                if (!Own("ShowEditDialog") && (!Own(handler) || calls.Reached(type, handler).Any(call => call.Name == "ShowEditDialog" || call.Name == handler && !chain.Contains(call.Type))))
                {
                    failures.Add($"{file}: {list.Name}'s {command} runs the base's empty ShowEditDialog");
                }
                else if (command == "EditCommand" && !Own(handler) && !calls.Reached(type, "ShowEditDialog").Contains((MethodCalls.Token, "Id")) && ViewBindings.Property(list, "SelectedModel") is { } selected && ViewBindings.Try(() => selected.PropertyType) is { } row
                    && ViewBindings.Try(() => row.GetInterfaces().Append(row).Select(face => face.Name).ToList()) is { } kinds && !kinds.Intersect(["IBaseListItemModel", "IBaseUListItemModel"]).Any())
                {
                    failures.Add($"{file}: {list.Name}'s EditCommand sets no \"Id\": its row {row.Name} is no IBaseListItemModel");
                }
            }

            if (bound.Any(binding => binding.Attribute == "ItemsSource" && binding.Path == "Items") && !Offers("LoadMoreCommand"))
            {
                paged.Add(list.Name);
                failures.AddRange(OnePage.ContainsKey(list.Name) ? [] : [$"{file}: {list.Name} shows its first page only"]);
            }
        }

        // A listed list that no longer fails is reported, so that each one met leaves its list.
        failures.AddRange(NoNew.Keys.Except(listed).Concat(OnePage.Keys.Except(paged)).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Order()));
    }

    /// <summary>
    /// The first commit's own search filters that no input sets, as "Type.Property", with the reason: a property that the
    /// first commit's search read and no view of it bound.
    /// </summary>
    private static readonly Dictionary<string, string> FirstCommitFilters = new()
    {
        ["BillItemListViewModel.UnitOfMeasureId"] = "the first commit's search sends it, and neither a view nor the bill item panel's opener of the first commit sets it; the list holds no units of measure to pick from",
        ["CustomerCreditListViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["PaymentsByCustomerSummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["PaymentsSummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["PointOfSaleOrdersListViewModel.SelectedSaleOrderStatus"] = "the first commit's search reads it on the Unapproved tab only (PointOfSaleTabMenu.Unapproved), which nothing selects, so the load orders tab places no status box",
        ["PosSpecialOrderRequestsListViewModel.SourceOrderNumber"] = "SpecialOrdersRequestsTabControl binds it, and nothing of the first commit creates this list or places that view (the special orders panel shows its sale orders only)",
        ["PosSpecialOrderRequestsListViewModel.SelectedUser"] = "SpecialOrdersRequestsTabControl binds it, and nothing of the first commit creates this list or places that view (the special orders panel shows its sale orders only)",
        ["SalesByBrandSummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["SalesByCategorySummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["SalesByColorSummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["SalesByCustomerDetailReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["SalesByCustomerSummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["SalesByDepartmentSummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["SalesByItemClassSummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["SalesByItemDetailReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["SalesByItemSummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["SalesBySizeSummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["SalesSummaryReportViewModel.CustomerIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["ScanLogHistoryListViewModel.EntityIds"] = "the first commit's search sends it, and no view of the first commit sets it",
        ["ScanLogHistoryListViewModel.EntityType"] = "the first commit's search sends it, and no view of the first commit sets it",
    };

    /// <summary>
    /// A filter that the search sends can be set: a property of a list's or report's class chain that its search reads
    /// (ApplySearchParams, or a Build…Filter, with what they run of the chain) and that has a public setter is bound by a
    /// view (a binding that ViewBindings resolves lands on the type that declares it; one in a template of a view of the
    /// list, where a step of its path names it) or
    /// written by some code of the program (its setter called, or its field stored outside its setter and constructor,
    /// with a value other than null, 0 or false, as a clear of the filters writes).
    /// </summary>
    [Fact]
    public void A_filter_that_the_search_sends_is_bound_or_written()
    {
        using var views = new ViewBindings(true);
        var bound = views.Bound.SelectMany(entry => entry.Value.Select(binding => binding.Path.Split('.', '[', '/')[0]).Distinct()
            .Select(step => ViewBindings.Property(entry.Key, step)?.DeclaringType is { } declaring ? (ViewBindings.Definition(declaring), step) : default)).ToHashSet();
        // A binding whose data context is not known places a filter in its view where a step of its path names it (another source's path too).
        var named = views.Unresolved.Select(binding => (binding.File, Path: ViewBindings.PathOf(System.Text.RegularExpressions.Regex.Replace(binding.Binding, @"\b(ElementName|RelativeSource|Source)\s*=\s*(\{[^}]*\}|[^,}]*)", ""))))
            .SelectMany(binding => System.Text.RegularExpressions.Regex.Matches(binding.Path ?? "", @"\w+").Select(match => (binding.File, match.Value))).ToHashSet();
        var files = views.Bound.GroupBy(entry => ViewBindings.Definition(entry.Key)).ToDictionary(group => group.Key, group => group.SelectMany(entry => entry.Value.Select(binding => binding.File)).ToHashSet());
        var (read, written) = (new List<(string Assembly, Type Type, PropertyInfo Property)>(), new HashSet<(string Type, string Name)>());
        foreach (var assembly in new[] { "OMS.dll", "OMS.Quoting.dll" })
        {
            using var calls = new MethodCalls(assembly);
            foreach (var method in calls.Reader.MethodDefinitions)
            {
                var il = calls.Instructions(method).ToList();
                written.UnionWith(il.Select((i, at) => (i, at)).Where(step => step.i.Code.FlowControl == FlowControl.Call && calls.Callee(step.i.Token).Name.StartsWith("set_")
                        && (step.at == 0 || il[step.at - 1].Code.Name is not ("ldnull" or "ldc.i4.0")))
                    .Select(step => calls.Callee(step.i.Token)).Select(callee => (calls.FullName(callee.Parent), callee.Name[4..])));
            }

            foreach (var type in ViewBindings.OmsTypes(views.Context, assembly).Where(type => !type.IsInterface))
            {
                var handle = calls.Type(type.FullName!);
                var chain = calls.ClassChain(handle).Select(own => calls.FullName(own)).ToHashSet();
                var searches = calls.ClassChain(handle).Take(1).SelectMany(own => calls.Reader.GetTypeDefinition(own).GetMethods()).Select(calls.Name)
                    .Where(name => name == "ApplySearchParams" || name.StartsWith("Build") && name.EndsWith("Filter")).ToList();
                foreach (var call in searches.SelectMany(search => calls.Reached(handle, search)).Where(call => call.Name.StartsWith("get_") && chain.Contains(call.Type)).Distinct())
                {
                    if (ViewBindings.Property(type, call.Name[4..]) is { SetMethod.IsPublic: true } property && property.DeclaringType!.Assembly == type.Assembly)
                    {
                        var field = calls.GetterField(handle, property.Name);
                        if (!field.IsNil && calls.Writers(field).Except([".ctor", "set_" + property.Name]).Any())
                        {
                            written.Add((property.DeclaringType.FullName!, property.Name));
                        }

                        read.Add((assembly, type, property));
                    }
                }
            }
        }

        var failing = read.Select(filter => (filter.Assembly, Key: $"{filter.Property.DeclaringType!.Name}.{filter.Property.Name}", Declaring: ViewBindings.Definition(filter.Property.DeclaringType), filter.Property.Name,
                Files: files.GetValueOrDefault(ViewBindings.Definition(filter.Type)) ?? []))
            .Where(filter => !bound.Contains((filter.Declaring, filter.Name)) && !filter.Files.Any(file => named.Contains((file, filter.Name))) && !written.Contains((filter.Declaring, filter.Name))).ToList();
        var failures = failing.Where(filter => !FirstCommitFilters.ContainsKey(filter.Key))
            .Select(filter => $"{filter.Assembly}: {filter.Key} is sent by the search, and no view binds it and no code writes it")
            .Concat(FirstCommitFilters.Keys.Except(failing.Select(filter => filter.Key)).Select(key => $"{key} is listed but no longer fails: drop it")).Distinct().Order().ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Inputs of the first commit that a search sends as they are (or the Id of the record they choose, as "List.Input.Id into Member") into another member of its Filter, which has one of their name, as "List.Input into Member", with the reason.</summary>
    private static readonly Dictionary<string, string> SentElsewhere = new()
    {
        ["ShipOrderScheduleListViewModel.HoldOrder into HoldOrderForTabAll"] = "the All tab's own flag; the Summary bucket sends HoldOrder as HoldOrder for a ManagerCsr, the other buckets a fixed value",
        ["ShipOrderScheduleListViewModel.UnholdOrder into UnholdOrderForTabAll"] = "the All tab's own flag; the Summary bucket sends UnholdOrder as UnholdOrder, the other buckets a fixed value",
        ["CustomerListViewModel.SelectedSalesRep.Id into SalesRepresentativeId"] = "the customer filter's one-rep member; its SalesRepIds is ISaleRepListFilter's list of several reps",
        ["SaleOrdersListViewModel.SelectedUser.Id into CreatedBy"] = "the \"Created by\" picker; the filter's UserId is [JsonIgnore], for the server to set",
    };

    /// <summary>
    /// The other way round: a filter that a list's (or report's) view binds is sent by its search. A property of its own
    /// assembly's class chain, with a public setter, that an input of its view binds (as Inputs names them) and whose name
    /// its Filter's type has too is read by its search (SearchReaders, or a Build…Filter, with what they run of the chain),
    /// and where the search stores it as it is into the Filter, it goes into the Filter's member of its own name. The Id of a
    /// record an input chooses (SelectedX, as SelectedX?.Id or SelectedX.Id.Value, alone or in a new list) that the search
    /// stores into the Filter goes into its XId or XIds, where the Filter has one of them.
    /// A view model's filter input (its property that an input of its view binds) that the Filter of a child list its search
    /// runs has as X, XId or XIds (a list its search reaches the getter of, where it reaches a search of another class) is
    /// read by its own search or the child's, as SimpleWorkOrderTemplateListViewModel reads its parent's Name and AssemblyJob.
    /// </summary>
    [Fact]
    public void A_filter_that_a_list_view_binds_is_sent_by_its_search()
    {
        using var views = new ViewBindings(true);
        using var assemblies = new Assemblies();
        var (failing, misplaced) = (new SortedSet<string>(), new SortedDictionary<string, string>());
        static List<string> Searches(MethodCalls calls, TypeDefinitionHandle type) => SearchReaders.Concat(calls.ClassChain(type)
            .SelectMany(own => calls.Reader.GetTypeDefinition(own).GetMethods()).Select(calls.Name).Where(name => name.StartsWith("Build") && name.EndsWith("Filter"))).ToList();
        foreach (var (list, bound) in views.Bound.Where(entry => ViewBindings.Derives(entry.Key, "ListViewModel`3") || entry.Key.Name.EndsWith("ReportViewModel")))
        {
            var (calls, filter) = (assemblies.Of(list), ViewBindings.Try(() => ViewBindings.Property(list, "Filter")?.PropertyType));
            var type = calls.Type(ViewBindings.Definition(list));
            var searches = Searches(calls, type);
            // Read through its getter, or from the field its getter returns (Filter.CheckNumber = _checkNumber).
            var read = searches.SelectMany(search => calls.Reached(type, search)).Select(call => call.Name).ToHashSet();
            var fields = searches.SelectMany(search => calls.Bodies(type, search)).SelectMany(calls.Instructions).Where(i => i.Code == OpCodes.Ldfld).Select(i => i.Token).ToHashSet();
            bool Reads(string property) => read.Contains("get_" + property) || calls.GetterField(type, property) is { IsNil: false } field && fields.Contains(MetadataTokens.GetToken(field));
            failing.UnionWith(bound.Where(binding => Inputs.TryGetValue(binding.Element.Name.LocalName, out var attributes) && attributes.Contains(binding.Attribute) && !binding.Path.Contains('.')
                    && ViewBindings.Property(list, binding.Path) is { SetMethod.IsPublic: true } property && property.DeclaringType!.Assembly == list.Assembly
                    && filter != null && ViewBindings.Property(filter, binding.Path) != null && !Reads(binding.Path))
                .Select(binding => $"{list.Name}.{binding.Path}"));

            // The value of an input, read through its getter or its field, that the search stores into another member of the Filter;
            // the Id of a chosen record (SelectedX, whose name the Filter lacks, as SelectedX?.Id or .Id.Value, alone or in a new
            // list) that it stores into a member other than XId or XIds, where the Filter has one of them.
            var inputs = bound.Where(binding => Inputs.TryGetValue(binding.Element.Name.LocalName, out var attributes) && attributes.Contains(binding.Attribute) && !binding.Path.Contains('.')
                && filter != null).Select(binding => binding.Path).Distinct().Select(path => (Path: path, Members: ViewBindings.Property(filter!, path) != null ? [path]
                    : path.StartsWith("Selected") ? new[] { path[8..] + "Id", path[8..] + "Ids" }.Where(member => ViewBindings.Property(filter!, member) != null).ToArray() : []))
                .Where(input => input.Members.Length > 0).ToDictionary(input => input.Path, input => input.Members);
            var (chain, filters) = (calls.ClassChain(type).Select(own => calls.FullName(own)).ToHashSet(), filter == null ? new HashSet<string>() : ViewBindings.Chain(filter).Select(ViewBindings.Definition).ToHashSet());
            var inputFields = inputs.Keys.Select(input => (input, Field: calls.GetterField(type, input))).Where(input => !input.Field.IsNil).ToDictionary(input => MetadataTokens.GetToken(input.Field), input => input.input);
            // An input as it is is a Tuple of its name; a chosen record a Tuple of its name and "Id"; its Id a StrongBox of its name, emptied
            // where the local that holds it is reset (initobj), since the walk keeps a local's last stored value.
            object Tagged(string input) => inputs[input][0] == input ? Tuple.Create(input) : Tuple.Create(input, "Id");
            object? Input(OpCode code, int token) => code.FlowControl == FlowControl.Call && code != OpCodes.Calli && calls.Callee(token) is var callee && callee.Name.StartsWith("get_")
                && inputs.ContainsKey(callee.Name[4..]) && chain.Contains(calls.FullName(callee.Parent)) ? Tagged(callee.Name[4..])
                : code == OpCodes.Ldfld && inputFields.TryGetValue(token, out var input) ? Tagged(input) : null;
            static int Slot(OpCode code, int token) => char.IsDigit(code.Name![^1]) ? code.Name[^1] - '0' : token & (code.Name.EndsWith(".s") ? 0xFF : 0xFFFF);
            var locals = new Dictionary<int, object?>();
            object? Push(OpCode code, int token, List<object?> popped)
            {
                var values = popped.SelectMany(MethodCalls.Values).ToList();
                var (record, id, name) = (values.OfType<Tuple<string, string>>().FirstOrDefault(), values.OfType<StrongBox<string>>().FirstOrDefault(box => box.Value != null),
                    code.FlowControl == FlowControl.Call && code != OpCodes.Calli ? calls.Callee(token).Name : "");
                return Input(code, token) ?? (code == OpCodes.Dup ? popped[0] : code.Name!.StartsWith("ldloca") ? locals.GetValueOrDefault(Slot(code, token))
                    : name == "get_Id" && record != null ? new StrongBox<string>(record.Item1)
                    : (name is "get_Value" or "GetValueOrDefault" || code == OpCodes.Newobj) && id != null ? new StrongBox<string>(id.Value)
                    : code == OpCodes.Newobj ? new List<object?>() : null);
            }

            foreach (var body in searches.SelectMany(search => calls.Bodies(type, search)).Distinct())
            {
                locals.Clear();
                foreach (var (code, token, popped) in calls.Walk(body, Push, []))
                {
                    var callee = code.FlowControl == FlowControl.Call && code != OpCodes.Calli ? calls.Callee(token) : default;
                    if (code.Name!.StartsWith("stloc"))
                    {
                        locals[Slot(code, token)] = popped[0];
                    }
                    else if (code == OpCodes.Initobj && popped[0] is StrongBox<string> reset)
                    {
                        reset.Value = null;
                    }
                    else if (callee.Name == "Add" && popped.Count == 2 && popped[0] is List<object?> held)
                    {
                        held.AddRange(MethodCalls.Values(popped[1]));
                    }
                    else if (callee.Name?.StartsWith("set_") == true && popped.Count > 0 && filters.Contains(calls.FullName(callee.Parent)))
                    {
                        var member = callee.Name[4..];
                        foreach (var value in MethodCalls.Values(popped[^1]).SelectMany(value => value as List<object?> ?? [value]))
                        {
                            if (value is Tuple<string> same && same.Item1 != member)
                            {
                                misplaced[$"{list.Name}.{same.Item1} into {member}"] = $"{bound[0].File}: {list.Name}.{same.Item1} goes into its Filter's {member}, while its Filter has {same.Item1}";
                            }
                            else if (value is StrongBox<string> { Value: { } chosen } && !inputs[chosen].Contains(member))
                            {
                                misplaced[$"{list.Name}.{chosen}.Id into {member}"] = $"{bound[0].File}: {list.Name}.{chosen}'s Id goes into its Filter's {member}, while its Filter has {string.Join(" and ", inputs[chosen])}";
                            }
                        }
                    }
                }
            }
        }

        // Each filter input of a view model that the filter of a child list its search runs has (X as X, XId or XIds) is read by its
        // own search (the filter it hands the child: ItemReceiptTabListViewModel) or the child's (the work order template screen's lists).
        foreach (var (parent, bound) in views.Bound.Where(entry => ViewBindings.Derives(entry.Key, "BaseViewModel")))
        {
            var (calls, owners) = (assemblies.Of(parent), ViewBindings.Chain(parent).Select(ViewBindings.Definition).ToHashSet());
            var type = calls.Type(ViewBindings.Definition(parent));
            var reached = Searches(calls, type).SelectMany(search => calls.Reached(type, search)).ToHashSet();
            var children = reached.Any(call => SearchReaders.Contains(call.Name) && !owners.Contains(call.Type))
                ? reached.Where(call => call.Name.StartsWith("get_") && owners.Contains(call.Type)).Select(call => ViewBindings.Property(parent, call.Name[4..]))
                    .Select(property => ViewBindings.Try(() => property?.PropertyType)).OfType<Type>().Where(child => ViewBindings.Derives(child, "ListViewModel`3")).Distinct() : [];
            foreach (var child in children)
            {
                var (childCalls, filter) = (assemblies.Of(child), ViewBindings.Try(() => ViewBindings.Property(child, "Filter")?.PropertyType));
                var read = SearchReaders.SelectMany(search => childCalls.Reached(childCalls.Type(ViewBindings.Definition(child)), search)).Concat(reached).ToHashSet();
                failing.UnionWith(bound.Where(binding => Inputs.TryGetValue(binding.Element.Name.LocalName, out var attributes) && attributes.Contains(binding.Attribute) && !binding.Path.Contains('.')
                        && filter != null && new[] { "", "Id", "Ids" }.Any(end => ViewBindings.Property(filter, binding.Path + end) != null)
                        && !read.Any(call => call.Name == "get_" + binding.Path && owners.Contains(call.Type)))
                    .Select(binding => $"{parent.Name}.{binding.Path} for {child.Name}"));
            }
        }

        var failures = failing.Select(key => $"{key} is bound by a filter input of its view, and {(key.Contains(" for ") ? "that list's" : "its")} search does not read it")
            .Concat(misplaced.Where(entry => !SentElsewhere.ContainsKey(entry.Key)).Select(entry => entry.Value))
            .Concat(SentElsewhere.Keys.Except(misplaced.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A sales rep report limits a user who may not change its rep to their own (its start sets CanChangeSalesRep and
    /// CanChangeAltSalesRep from the user's roles): its sales rep and alt sales rep pickers are enabled by them.
    /// </summary>
    [Fact]
    public void A_sales_rep_report_enables_its_rep_pickers_as_the_user_may_change_them()
    {
        using var views = new ViewBindings(true);
        var pickers = new Dictionary<string, string> { ["SelectedSalesReps"] = "CanChangeSalesRep", ["SelectedAltSalesReps"] = "CanChangeAltSalesRep" };
        var failing = views.Bound.Where(entry => ViewBindings.Derives(entry.Key, "BaseSalesRepReportViewModel`3")).SelectMany(entry => entry.Value)
            .Where(binding => pickers.TryGetValue(binding.Path, out var allowed) && ViewBindings.PathOf((string?)binding.Element.Attribute("IsEnabled") ?? "") != allowed)
            .Select(binding => $"{binding.File}: the picker of {binding.Path} is not enabled by {pickers[binding.Path]}").Distinct().ToList();
        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing));
    }

    /// <summary>Date pairs of the first commit set from the other end of a range by design, as "Type.Member", with the reason.</summary>
    private static readonly Dictionary<string, string> OneDayRanges = new()
    {
        ["InventoryCountOrderAddItemsPanelViewModel.AdjustmentDateTo"] = "the first commit's: a range with no end searches the start's day alone (AdjustmentDateTo = StartDate where EndDate is null)",
    };

    /// <summary>
    /// A date range goes into a filter's pair as its start and end: a member …From (or From…) that a method of OMS.dll or
    /// OMS.Quoting.dll sets takes no range's EndDate, and a member …To (or To…) no StartDate, by the IL's stack (through the
    /// calls and conversions the value passes).
    /// </summary>
    [Fact]
    public void A_date_range_goes_into_a_filters_From_and_To_as_its_start_and_end()
    {
        var failing = new SortedDictionary<string, string>();
        foreach (var assembly in new[] { "OMS.dll", "OMS.Quoting.dll" })
        {
            using var calls = new MethodCalls(assembly);
            object? Push(OpCode code, int token, List<object?> popped) => code.FlowControl == FlowControl.Call && code != OpCodes.Calli && calls.Callee(token).Name is "get_StartDate" or "get_EndDate"
                ? calls.Callee(token).Name[4..] : code.FlowControl == FlowControl.Call || code == OpCodes.Newobj || code == OpCodes.Dup ? popped.SelectMany(MethodCalls.Values).OfType<string>().FirstOrDefault() : null;
            foreach (var method in calls.Reader.MethodDefinitions.Where(method => calls.Calls(method).Any(call => call.Name is "get_StartDate" or "get_EndDate")))
            {
                foreach (var (code, token, popped) in calls.Walk(method, Push, []))
                {
                    var member = code.FlowControl == FlowControl.Call && code != OpCodes.Calli && calls.Callee(token).Name is var name && name.StartsWith("set_") ? name[4..] : "";
                    var taken = System.Text.RegularExpressions.Regex.IsMatch(member, "To$|^To[A-Z]") ? "EndDate" : System.Text.RegularExpressions.Regex.IsMatch(member, "From$|^From[A-Z]") ? "StartDate" : null;
                    if (taken != null && popped.Count > 0 && MethodCalls.Values(popped[^1]).OfType<string>().FirstOrDefault(value => value != taken) is { } other)
                    {
                        var owner = calls.FullName(calls.OuterType(calls.Reader.GetMethodDefinition(method).GetDeclaringType()));
                        failing[$"{owner.Split('.')[^1]}.{member}"] = $"{assembly}: {owner} sets {calls.FullName(calls.Callee(token).Parent).Split('.')[^1]}.{member} to a range's {other}";
                    }
                }
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = failing.Where(fault => !OneDayRanges.ContainsKey(fault.Key)).Select(fault => fault.Value)
            .Concat(OneDayRanges.Keys.Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Keys of the first commit that a list hands an editor which does not read them, as "List.Opener \"Key\"", with the reason.</summary>
    private static readonly Dictionary<string, string> FirstCommitKeys = new()
    {
        ["ExpenseTemplateListViewModel.ShowEditDialog \"ItemId\""] = "the first commit's template editor never reads it, so a new template made from an item's template list is tied to no item; reading it needs the menu's new template to clear it too, as the session holds one ViewParams",
        ["EmailTemplateListViewModel.NewModel \"InputModel\""] = "the first commit's template editor never reads the one checked type handed for a new template, so the new template starts with no type preset; reading it needs the other openers of the editor to clear it, as the session holds one ViewParams",
        ["DailyPaymentSummaryReportViewModel.OpenDetailReport \"InputModel\""] = "the first commit's payments by customer summary takes its filter from \"InputFilterParams\" and reads the warehouses handed under \"InputModel\" nowhere",
        ["DailySoldByVendorReportViewModel.OpenDetailReport \"InputModel\""] = "the first commit's detail report takes the vendor from \"InputFilterParams\" (its VendorId, -1 for no vendor), and reads the vendor model handed under \"InputModel\" nowhere",
    };

    /// <summary>
    /// Screens that read no "InputParameter" or "InputModel" that code hands them before it opens them, and keys handed to a
    /// screen that no code of the program reads, as "Screen \"Key\"" (the view models of the views opened), with the reason.
    /// </summary>
    private static readonly Dictionary<string, string> ScreenUnread = new()
    {
        ["AccountLockWarningViewModel \"InputParameter\""] = "the first commit's screen reads no such key, so what its callers hand there is dropped",
        ["AdminOverrideViewModel \"AccountLockReason\""] = "the first commit writes it for the admin override, which reads it nowhere (no code of the program reads the key)",
        ["AttentionNeededReasonEditViewModel \"InputParameter\""] = "the first commit's screen reads no such key, so what its callers hand there is dropped",
        ["BulkDeletePurchaseOrderRequestsViewModel \"InputParameter\""] = "the first commit's screen reads no such key, so what its callers hand there is dropped",
        ["BulkShipShipOrdersViewModel \"Warehouses\""] = "added with the schedule's bulk ship event (BulkShipOrdersEventHost.Fire); no code of the program reads the key",
        ["DeletionReasonEditViewModel \"InputParameter\""] = "the first commit's screen reads no such key, so what its callers hand there is dropped",
        ["DynamicDictionaryEditViewModel \"InputParameter\""] = "the first commit's screen reads no such key, so what its callers hand there is dropped",
        ["EmailTemplateEditViewModel \"InputModel\""] = "the first commit's template editor reads no \"InputModel\" (as the email template list's New, in FirstCommitKeys), so the settings' template type is not preset",
        ["ItemReceiptScanLogsViewModel \"ItemReceiptId\""] = "added with the receipt scan's View logs, which also hands the receipt's id under ScanLogSelectedReceiptId, the key the log window reads; no code reads \"ItemReceiptId\"",
        ["LinkedExpensesViewModel \"LinkedExpenses\""] = "the first commit writes it for the linked expenses window, which reads it nowhere (no code of the program reads the key)",
        ["PalletEditViewModel \"InputParameter\""] = "the first commit's screen reads no such key, so what its callers hand there is dropped",
        ["PalletEditViewModel, BulkAssignPalletMainViewModel \"InputParameter\""] = "the first commit's screen reads no such key, so what its callers hand there is dropped",
        ["PickOrderEditViewModel \"ReadOnly\""] = "added with the quick save's pick order dialog (NavigationExplorer.ShowSaleOrderPickEditDialogForQS); no code of the program reads the key",
        ["PickOrderEditViewModel \"SealedPickUps\""] = "the first commit writes it for the pick order, which reads it nowhere (no code of the program reads the key)",
        ["PickOrderEditViewModel, PickOrderListViewModel \"InputParameter\""] = "the first commit's screen reads no such key, so what its callers hand there is dropped",
        ["PurchaseOrderRequestsReportViewModel \"VendorItemVendorIds\""] = "the first commit writes it for the purchase order requests report, which reads it nowhere (no code of the program reads the key)",
        ["QuickAddCustomerViewModel \"InputParameter\""] = "the first commit's quick add customer writes \"InputParameter\" itself (its steps) and reads none from its callers",
        ["QuickAddCustomerViewModel, CustomerListViewModel \"InputParameter\""] = "the first commit's quick add customer and customer list read no \"InputParameter\" from the CRM offer's Create SO",
        ["SaleOrderActionsManagerViewModel \"SaleOrderActionManagerIncreaseQty\""] = "the first commit writes it for the actions manager, which reads it nowhere (no code of the program reads the key)",
        ["SaleOrderItemVariationViewModel \"ItemVariationDescription\""] = "the first commit writes it for the item variation dialog, which reads it nowhere (no code of the program reads the key)",
        ["SaleOrderItemVariationViewModel \"SOItemDescription\""] = "the first commit writes it for the item variation dialog, which reads it nowhere (no code of the program reads the key)",
        ["SavedCatalogItemsTabViewModel, SavedCatalogsViewModel \"InputModel\""] = "the first commit's screen reads no such key, so what its callers hand there is dropped",
        ["VendorManagementViewModel \"InputParameter\""] = "the first commit's screen reads no such key, so what its callers hand there is dropped",
        ["VendorManagementViewModel \"VendorTypeId\""] = "the first commit writes it for the vendor editor, which reads it nowhere (no code of the program reads the key)",
    };

    /// <summary>
    /// The view parameters are one instance for the program, and the item editor opens on the tab that "TabIndex" names
    /// wherever it is opened from: so each method that writes "TabIndex" before it opens the editor removes it once the
    /// editor, a dialog, has closed; else every later item editor opens on that tab. Source text is read.
    /// </summary>
    [Fact]
    public void A_start_tab_handed_to_the_item_editor_is_removed_once_it_closes()
    {
        var failures = MainMenuTests.Parts(MainMenuTests.RepositoryRoot()).SelectMany(part => MainMenuTests.SourceFiles(part, "*.cs"))
            .SelectMany(file => System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(file), @"ViewParams\[""TabIndex""\]\s*=[^;]*;((?:(?!\n\s*(?:private|public|protected|internal)\b)[\s\S])*)")
                .Where(write => write.Groups[1].Value.Contains("ShowItemEditDialog();") && !System.Text.RegularExpressions.Regex.IsMatch(write.Groups[1].Value, @"ShowItemEditDialog\(\);[\s\S]*Remove\(""TabIndex""\)"))
                .Select(write => $"{Path.GetFileName(file)}: \"TabIndex\" is left behind after the item editor closes"))
            .ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A list hands its editor a key the editor reads: each view parameter that a list's open or edit writes with a value
    /// (its own EditModel, NewModel and ShowEditDialog, the "Id" of the base's Edit where its view binds EditCommand and
    /// ShowEditDialog is its own, and its own Open…, Edit… and New… commands its view binds, with what they run of the
    /// navigation explorers), and each literal key that any other method writes with a value before it opens a screen
    /// (itself, through its class's own methods or through the navigation explorers), is a key that the view model of a
    /// view it opens (one that takes its view model from a locator) names somewhere in its class chain, as the recurring
    /// order editor reads "InputModel";
    /// "InputParameter" and "InputModel" are read by that view model's class chain or the managers its start calls, through
    /// the view parameters' readers (ViewParams[key], Get, HasValue…).
    /// </summary>
    [Fact]
    public void A_key_that_a_list_hands_its_editor_is_one_its_editor_reads()
    {
        using var views = new ViewBindings(true);
        using var assemblies = new Assemblies();
        var root = MainMenuTests.RepositoryRoot();
        // The view model of each view that takes it from a locator, by the view's class name, and each such view model by its own name.
        var editors = views.Roots.Select(view => (Name: System.Text.RegularExpressions.Regex.Match(File.ReadAllText(Path.Combine(root, view.File)), "x:Class=\"(?:[^\"]*\\.)?([^\".]+)\"").Groups[1].Value, view.ViewModel))
            .Concat(views.Roots.Select(view => (view.ViewModel.Name, view.ViewModel))).GroupBy(view => view.Name).ToDictionary(group => group.Key, group => group.Select(view => view.ViewModel).Distinct().ToList());
        var (read, failures, listed, nothing) = (new Dictionary<Type, HashSet<string>>(), new List<string>(), new HashSet<string>(), new object());
        // The strings that the class chains of an editor and of the panels its public properties hold (their nested lambdas and
        // state machines too) name, in the assemblies of OMS: the keys it can read.
        HashSet<string> Reads(Type editor)
        {
            if (read.TryGetValue(editor, out var strings))
            {
                return strings;
            }

            read[editor] = strings = [];
            var panels = (ViewBindings.Try(() => editor.GetProperties()) ?? []).Select(property => ViewBindings.Try(() => property.PropertyType)).OfType<Type>()
                .Where(panel => ViewBindings.Derives(panel, "BaseViewModel")).Prepend(editor);
            foreach (var own in panels.SelectMany(ViewBindings.Chain).Where(own => Path.GetFileName(own.Assembly.Location).StartsWith("OMS")).DistinctBy(ViewBindings.Definition))
            {
                var calls = assemblies.Of(own);
                var types = new List<TypeDefinitionHandle> { calls.Type(ViewBindings.Definition(own)) };
                for (var index = 0; index < types.Count; index++)
                {
                    types.AddRange(calls.Reader.GetTypeDefinition(types[index]).GetNestedTypes());
                }

                strings.UnionWith(types.SelectMany(type => calls.Reader.GetTypeDefinition(type).GetMethods()).SelectMany(calls.Instructions)
                    .Where(i => i.Code == OpCodes.Ldstr).Select(i => calls.Reader.GetUserString(MetadataTokens.UserStringHandle(i.Token))));
            }

            return strings;
        }

        // The keys that an editor reads through the view parameters' readers (ViewParams[key], Get, HasValue…), in its class chain
        // and in the managers its start calls: "InputParameter" and "InputModel", which many screens write for the dialogs they
        // open, count only so.
        var strict = new Dictionary<Type, HashSet<string>>();
        string[] readers = ["get_Item", "Get", "GetParameter", "HasValue", "True", "TryGetValue", "ContainsKey"];
        HashSet<string> Strict(Type editor)
        {
            if (strict.TryGetValue(editor, out var keys))
            {
                return keys;
            }

            strict[editor] = keys = [];
            foreach (var own in ViewBindings.Chain(editor).Where(own => Path.GetFileName(own.Assembly.Location).StartsWith("OMS")))
            {
                var calls = assemblies.Of(own);
                var types = new List<TypeDefinitionHandle> { calls.Type(ViewBindings.Definition(own)) };
                var chain = calls.ClassChain(types[0]).ToHashSet();
                IEnumerable<MethodDefinitionHandle> start = own != editor ? [] : new[] { "Initialize", "InitializeInternal", "OnInitialized" }.SelectMany(name => calls.Bodies(types[0], name)).SelectMany(calls.Calls)
                    .Where(call => call.Parent.Kind == HandleKind.TypeDefinition && !chain.Contains(calls.OuterType((TypeDefinitionHandle)call.Parent)))
                    .SelectMany(call => calls.Bodies((TypeDefinitionHandle)call.Parent, call.Name));
                for (var index = 0; index < types.Count; index++)
                {
                    types.AddRange(calls.Reader.GetTypeDefinition(types[index]).GetNestedTypes());
                }

                keys.UnionWith(types.SelectMany(type => calls.Reader.GetTypeDefinition(type).GetMethods()).Concat(start).SelectMany(body => calls.FirstArguments(body, "String", readers)).OfType<string>());
            }

            return keys;
        }

        bool Reading(Type editor, string key) => key is "InputParameter" or "InputModel" ? Strict(editor).Contains(key) : Reads(editor).Contains(key);
        HashSet<string> Written(MethodCalls calls, IEnumerable<MethodDefinitionHandle> bodies) => bodies.SelectMany(body => calls.Walk(body, (code, token, _) => code == OpCodes.Ldnull ? nothing : calls.Constant(code, token), []))
            .Where(step => step.Code.FlowControl == FlowControl.Call && step.Popped.Count >= 2 && calls.Callee(step.Token) is { Name: "set_Item" or "Add" or "AddOrReplace" or "CreateItem" } callee
                && calls.FullName(callee.Parent) == "MireDex.Client.Utils.ViewParams" && MethodCalls.Values(step.Popped[^1]).Any(value => value != nothing))
            .SelectMany(step => MethodCalls.Values(step.Popped[^2]).OfType<string>()).ToHashSet();
        List<Type> Opened(MethodCalls calls, IEnumerable<MethodDefinitionHandle> bodies, string self) => bodies.SelectMany(calls.Instructions).Where(i => i.Code.FlowControl == FlowControl.Call || i.Code == OpCodes.Ldftn)
            .SelectMany(i => calls.TypeArguments(i.Token)).SelectMany(name => editors.GetValueOrDefault(name) ?? []).Where(editor => ViewBindings.Definition(editor) != self).Distinct().ToList();
        bool Explorer(MethodCalls calls, EntityHandle type) => type.Kind == HandleKind.TypeDefinition && calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.OuterType((TypeDefinitionHandle)type)).Name).EndsWith("NavigationExplorer");
        // Each key that a method of the program reads through the view parameters' readers.
        var readAnywhere = new[] { "OMS.dll", "OMS.Quoting.dll", "OMS.ViewModels.Core.dll" }.SelectMany(assembly =>
        {
            var calls = assemblies.Of(assembly);
            return calls.Reader.MethodDefinitions.Where(method => calls.Calls(method).Any(call => readers.Contains(call.Name))).SelectMany(body => calls.FirstArguments(body, "String", readers)).OfType<string>().ToList();
        }).ToHashSet();
        void Check(string file, string owner, string opener, HashSet<string> keys, List<Type> opened, bool widened = false)
        {
            // Past the lists' openers, a key is checked where nothing of the program reads it, and "InputParameter" and "InputModel" by the screen, listed by screen.
            foreach (var key in keys.Where(key => opened.Count > 0 && !opened.Any(editor => Reading(editor, key)) && !(widened && key is not ("InputParameter" or "InputModel") && readAnywhere.Contains(key))))
            {
                var (entry, known) = ($"{owner}.{opener} \"{key}\"", $"{string.Join(", ", opened.Select(editor => editor.Name))} \"{key}\"");
                var kept = FirstCommitKeys.ContainsKey(entry) ? entry : widened && ScreenUnread.ContainsKey(known) ? known : null;
                listed.UnionWith(kept != null ? [kept] : []);
                failures.AddRange(kept != null ? [] : [$"{file}: {entry} is handed to {string.Join(", ", opened.Select(editor => editor.Name))}, which reads no \"{key}\""]);
            }
        }

        var checkedOpeners = new HashSet<string>();
        foreach (var (list, bound) in views.Bound.Where(entry => ViewBindings.Derives(entry.Key, "ListViewModel`3")))
        {
            var calls = assemblies.Of(list);
            var type = calls.Type(ViewBindings.Definition(list));
            var paths = bound.Select(binding => binding.Path).ToHashSet();
            bool Own(string method) => calls.ClassChain(type).Any(own => calls.Declares(own, method));
            var openers = new[] { "EditModel", "NewModel", "ShowEditDialog" }.Where(Own).Concat((ViewBindings.Try(() => list.GetProperties()) ?? [])
                .Where(property => System.Text.RegularExpressions.Regex.IsMatch(property.Name, "^(Open|Edit|New).*Command$") && paths.Contains(property.Name))
                .SelectMany(property => calls.Delegates(type, "get_" + property.Name).Take(1)).Select(calls.Name)).Distinct();
            foreach (var opener in openers)
            {
                // The bodies it runs, its own of the base's EditModel, NewModel and ShowEditDialog that it calls (a call names the
                // base's), and those of the navigation explorers it calls.
                var bodies = calls.Bodies(type, opener).ToList();
                for (var next = bodies.ToList(); next.Count > 0; bodies.AddRange(next))
                {
                    next = next.SelectMany(calls.Calls).SelectMany(call => call.Name is "EditModel" or "NewModel" or "ShowEditDialog" && Own(call.Name) ? calls.Bodies(type, call.Name)
                            : Explorer(calls, call.Parent) ? calls.Bodies((TypeDefinitionHandle)call.Parent, call.Name) : []).Distinct().Except(bodies).ToList();
                }

                var keys = Written(calls, bodies);
                if (opener == "ShowEditDialog" && paths.Contains("EditCommand") && !Own("EditModel") && !Own("get_EditCommand"))
                {
                    keys.Add("Id");
                }

                checkedOpeners.Add($"{list.FullName}.{opener}");
                Check(bound[0].File, list.Name, opener, keys, Opened(calls, bodies, ViewBindings.Definition(list)));
            }
        }

        // Every other method of OMS.dll and OMS.Quoting.dll (with its lambdas and state machines) that writes a key with a value and
        // opens a screen, itself or through its class's own methods and the navigation explorer's methods they call, hands that
        // screen a key it reads.
        foreach (var assembly in new[] { "OMS.dll", "OMS.Quoting.dll" })
        {
            using var calls = new MethodCalls(assembly);
            string Holder(MethodDefinitionHandle method) => System.Text.RegularExpressions.Regex.Match(calls.Name(method), "^<([^>]+)>") is { Success: true } lambda ? lambda.Groups[1].Value
                : System.Text.RegularExpressions.Regex.Match(calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.Reader.GetMethodDefinition(method).GetDeclaringType()).Name), "^<([^>]+)>d__") is { Success: true } machine
                    ? machine.Groups[1].Value : calls.Name(method);
            var writers = calls.Reader.MethodDefinitions.Where(method => calls.Calls(method).Any(call => call.Name is "set_Item" or "Add" or "AddOrReplace" or "CreateItem" && calls.FullName(call.Parent) == "MireDex.Client.Utils.ViewParams"))
                .Select(method => (Type: calls.OuterType(calls.Reader.GetMethodDefinition(method).GetDeclaringType()), Holder: Holder(method))).Distinct();
            foreach (var (type, holder) in writers.Where(writer => !checkedOpeners.Contains($"{calls.FullName(writer.Type)}.{writer.Holder}")))
            {
                var nested = new List<TypeDefinitionHandle> { type };
                for (var index = 0; index < nested.Count; index++)
                {
                    nested.AddRange(calls.Reader.GetTypeDefinition(nested[index]).GetNestedTypes());
                }

                var bodies = nested.SelectMany(own => calls.Reader.GetTypeDefinition(own).GetMethods()).Where(method => Holder(method) == holder).ToList();
                // Where they open nothing themselves (an explorer's method, a DialogControl, a view), the class's own methods they call,
                // however deep, as a private helper that calls the explorer (AssemblyOrderViewModel.OpenBoxLabelDialog).
                var chain = calls.ClassChain(type).ToHashSet();
                var opensItself = bodies.SelectMany(calls.Calls).Any(call => Explorer(calls, call.Parent) || call.Name == ".ctor" && calls.FullName(call.Parent).EndsWith("DialogControl`1"))
                    || Opened(calls, bodies, calls.FullName(type)).Count > 0;
                for (var next = opensItself ? [] : bodies.ToList(); next.Count > 0; bodies.AddRange(next))
                {
                    next = next.SelectMany(calls.Calls).SelectMany(call => calls.Targets(type, chain, call)).Distinct().Except(bodies).ToList();
                }

                bodies.AddRange(bodies.SelectMany(calls.Calls).Where(call => Explorer(calls, call.Parent)).SelectMany(call => calls.Bodies((TypeDefinitionHandle)call.Parent, call.Name)).Distinct().ToList());
                Check(assembly, calls.Reader.GetString(calls.Reader.GetTypeDefinition(type).Name), holder, Written(calls, bodies), Opened(calls, bodies, calls.FullName(type)), true);
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        failures.AddRange(FirstCommitKeys.Keys.Concat(ScreenUnread.Keys).Except(listed).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Distinct().Order()));
    }

    /// <summary>The can-execute methods of the base commands that a list overrides.</summary>
    private static readonly string[] BaseCanExecutes = ["CanDelete", "CanEditModel", "CanSave"];

    /// <summary>Rows whose setter tells its list in a way the IL does not show, with the reason.</summary>
    private static readonly Dictionary<string, string> TellsByDesign = new()
    {
        ["ItemListModel"] = "a model of OMS.Domain, which cannot reference its list: it raises Selected's change, which the item list follows on each row and ends in RaiseCanExecuteChanged",
    };

    /// <summary>
    /// Rows can be ticked where a command acts on the ticked rows: a row class whose Selected a view model's command or Save
    /// reads (a command of its class, or its Save or SaveModelAsync, however deep) has a Selected that can be set (its
    /// own setter, or ISelectableItemViewModel's; its own public one where a view binds {Binding Selected} on the row or a
    /// grid of the rows generates its columns). A row that a callback of a view model takes (SelectionChanged,
    /// OnItemSelectionChanged), or that a view can tick and whose tick such a callback that takes no row reads, has a
    /// tick (Selected, else IsSelected) whose setter calls it. Where a can-execute of a list reads it (a command of the
    /// ListViewModel subclass's own class, or its CanDelete, CanEditModel or CanSave), the setter tells its list (reads
    /// the list it belongs to) and re-checks
    /// the commands (RaiseCanExecuteChanged, directly or through the list's method), as
    /// InventoryLocationListItemViewModel.SetSelection does; and the list's view binds it: each grid that shows the rows
    /// has a column on Selected, or, not read-only, generates its columns (a DataGrid unless AutoGenerateColumns is False)
    /// from rows whose Selected has a public setter.
    /// </summary>
    [Fact]
    public void A_row_that_a_command_reads_the_tick_of_can_be_ticked_and_tells_its_list()
    {
        using var views = new ViewBindings(true);
        using var assemblies = new Assemblies();

        static HashSet<string> Kinds(Type type) => ViewBindings.Chain(type).Select(ViewBindings.Definition)
            .Concat(ViewBindings.Try(() => type.GetInterfaces().Select(ViewBindings.Definition)) ?? []).Where(name => name != "System.Object").ToHashSet();

        // The rows whose grid generates its columns, and the rows that a view can tick: a view binds their tick, or such a grid
        // shows them and their Selected has a public setter.
        var generated = Generated(views);
        var tickable = views.Bound.Where(entry => entry.Value.Any(binding => binding.Path is "Selected" or "IsSelected")).Select(entry => entry.Key)
            .Concat(generated.Where(row => ViewBindings.Property(row, "Selected")?.SetMethod is { IsPublic: true })).Select(ViewBindings.Definition).ToHashSet();
        var (failures, untold) = (new List<string>(), new HashSet<string>());
        var oms = assemblies.Of(views.Oms.GetType("OMS.Locators.DependencyLocator", true)!);
        foreach (var list in views.OmsTypes().Where(type => !type.IsInterface && ViewBindings.Derives(type, "BaseViewModel")))
        {
            var handle = oms.Type(list.FullName!);
            var commands = (ViewBindings.Try(() => list.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public)) ?? [])
                .Where(property => property.Name.EndsWith("Command")).Select(property => oms.Delegates(handle, "get_" + property.Name)).ToList();
            static HashSet<string> Ticked(IEnumerable<(string Type, string Name)> reached) => reached.Where(call => call.Name == "get_Selected").Select(call => call.Type).ToHashSet();
            var rows = !ViewBindings.Derives(list, "ListViewModel`3") ? [] : Ticked(commands.Where(handed => handed.Count >= 2).Select(handed => oms.Name(handed[1]))
                .Concat(BaseCanExecutes.Where(can => oms.ClassChain(handle).Any(own => oms.Declares(own, can)))).SelectMany(can => oms.Reached(handle, can)));
            var read = Ticked((ViewBindings.Try(() => list.GetProperties(BindingFlags.Instance | BindingFlags.Public)) ?? []).Where(property => property.Name.EndsWith("Command"))
                .SelectMany(property => oms.Delegates(handle, "get_" + property.Name)).SelectMany(run => oms.Reached(handle, run))
                .Concat(new[] { "Save", "SaveModelAsync" }.SelectMany(save => oms.Reached(handle, save))));
            // A callback of the list that a row calls when its tick changes (SelectionChanged, OnItemSelectionChanged) follows the tick of the row it
            // takes; one that takes no row, the ticks it reads of the rows that a view can tick.
            var callbacks = (ViewBindings.Try(() => list.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) ?? [])
                .Where(method => method.Name.EndsWith("SelectionChanged")).Select(method => (Method: method.Name, Parameters: ViewBindings.Try(() => method.GetParameters()))).ToList();
            var follows = callbacks.Where(callback => callback.Parameters?.Length == 1
                    && (ViewBindings.Property(callback.Parameters[0].ParameterType, "Selected") ?? ViewBindings.Property(callback.Parameters[0].ParameterType, "IsSelected")) != null)
                .Select(callback => (Row: ViewBindings.Definition(callback.Parameters![0].ParameterType), callback.Method))
                .Concat(callbacks.Where(callback => callback.Parameters?.Length == 0).SelectMany(callback => oms.Reached(handle, callback.Method)
                    .Where(call => call.Name is "get_Selected" or "get_IsSelected" && tickable.Contains(call.Type)).Select(call => (Row: call.Type, callback.Method))))
                .ToLookup(callback => callback.Row, callback => callback.Method);
            foreach (var rowName in read.Union(rows).Union(follows.Select(callback => callback.Key)))
            {
                var row = views.OmsTypes().FirstOrDefault(type => type.FullName == rowName)
                    ?? ViewBindings.Try(() => views.Context.GetAssemblies().Select(assembly => ViewBindings.Try(() => assembly.GetType(rowName))).FirstOrDefault(type => type != null));
                if (row == null || !Path.GetFileName(row.Assembly.Location).StartsWith("OMS"))
                {
                    continue;
                }

                // The tick: Selected, or IsSelected on a row that a callback takes and that has no Selected.
                var tick = ViewBindings.Property(row, "Selected") == null && follows.Contains(rowName) ? "IsSelected" : "Selected";
                var own = ViewBindings.Property(row, tick);
                var setter = own?.SetMethod is { IsPublic: true } ? own
                    : ViewBindings.Try(() => row.GetInterfaces())?.Select(face => ViewBindings.Property(face, tick)).FirstOrDefault(face => face?.SetMethod != null);
                var where = $"{list.Name}: row {row.Name}";
                if (setter == null)
                {
                    failures.Add($"{where}.{tick} cannot be set");
                    continue;
                }

                // A view's {Binding Selected} on the row, or a grid of the rows that generates its columns, reads its public Selected, which a get-only one refuses to set.
                if (setter != own && (views.Bound.GetValueOrDefault(row)?.Any(binding => binding.Path == tick) == true || generated.Contains(row)))
                {
                    failures.Add($"{where}.{tick} cannot be set from its view");
                }

                // The setter's body: the row's own setter, or its explicit implementation of the interface's.
                var body = row.IsInterface ? null : ViewBindings.Chain(row).TakeWhile(type => type.Assembly == row.Assembly)
                    .SelectMany(type => ViewBindings.Try(() => type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) ?? [])
                    .FirstOrDefault(method => method.Name == (setter == own ? "set_" + tick : setter.DeclaringType!.FullName + ".set_" + tick) || setter != own && method.Name == "set_" + tick && method.IsPublic);
                var rowCalls = assemblies.Of(row);
                var declaring = body == null ? default : rowCalls.Type(body.DeclaringType!.FullName!);
                if (body != null && follows[rowName].FirstOrDefault() is { } callback && !rowCalls.Reached(declaring, body.Name).Any(call => follows[rowName].Contains(call.Name)))
                {
                    failures.Add($"{where}.{tick}'s setter does not call {list.Name}.{callback}");
                }

                if (!rows.Contains(rowName))
                {
                    continue;
                }

                if (body != null)
                {
                    var listKinds = Kinds(list);
                    listKinds.ExceptWith(Kinds(row));
                    var reached = rowCalls.Reached(declaring, body.Name);
                    var tells = rowCalls.Read(declaring, body.Name).Any(listKinds.Contains);
                    var rechecks = reached.Any(call => call.Name == "RaiseCanExecuteChanged"
                        || listKinds.Contains(call.Type) && oms.Reached(handle, call.Name).Any(inner => inner.Name == "RaiseCanExecuteChanged"));
                    if ((!tells || !rechecks) && TellsByDesign.ContainsKey(row.Name))
                    {
                        untold.Add(row.Name);
                    }
                    else if (!tells || !rechecks)
                    {
                        failures.Add($"{where}.Selected's setter does not {(tells ? "re-check the list's commands" : "tell its list")}");
                    }
                }

                if (views.Bound.TryGetValue(list, out var bound))
                {
                    var grids = bound.Where(binding => binding.Attribute == "ItemsSource" && binding.Element.Name.LocalName is "GridControl" or "DataGrid" or "TreeListControl").ToList();
                    bool Ticks(System.Xml.Linq.XElement grid) =>
                        grid.Descendants().Any(element => element.Attributes().Any(attribute => attribute.Name.LocalName == "FieldName" && attribute.Value == "Selected"
                            || attribute.Value.StartsWith("{Binding") && System.Text.RegularExpressions.Regex.IsMatch(attribute.Value, @"[\s.(]Selected\)?\s*[,}]")))
                        || Generates(grid) && own?.SetMethod is { IsPublic: true };
                    // Each grid that shows the list's Items ticks them; where none shows Items, one of its grids does.
                    var shown = grids.Where(grid => grid.Path == "Items").ToList();
                    var unticked = shown.Count > 0 ? shown.Where(grid => !Ticks(grid.Element)).ToList() : grids.Any(grid => Ticks(grid.Element)) ? [] : grids.Take(1).ToList();
                    failures.AddRange(unticked.Select(grid => $"{grid.File}: {list.Name}'s grid has no column that ticks {row.Name}.Selected"));
                }
            }
        }

        // A listed row that no longer fails is reported, so that each one met leaves its list.
        failures.AddRange(TellsByDesign.Keys.Except(untold).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Distinct().Order()));
    }

    /// <summary>A grid, not read-only, that makes its own columns: a DataGrid unless AutoGenerateColumns is False, another grid with no column.</summary>
    private static bool Generates(System.Xml.Linq.XElement grid) => grid.Name.LocalName is "GridControl" or "DataGrid" or "TreeListControl" && (string?)grid.Attribute("IsReadOnly") != "True"
        && (grid.Name.LocalName == "DataGrid" ? (string?)grid.Attribute("AutoGenerateColumns") != "False" : !grid.Descendants().Any(element => element.Name.LocalName.EndsWith("Column")));

    /// <summary>The rows that a grid which generates its columns shows: each property of theirs is a column, an input where it can be set.</summary>
    internal static HashSet<Type> Generated(ViewBindings views) => views.Bound.SelectMany(entry => entry.Value.Where(binding => binding.Attribute == "ItemsSource" && Generates(binding.Element))
        .Select(binding => ViewBindings.Try(() => ViewBindings.ElementType(ViewBindings.PathType(entry.Key, binding.Path))))).OfType<Type>().ToHashSet();

    /// <summary>One MethodCalls for each assembly read.</summary>
    private sealed class Assemblies : IDisposable
    {
        private readonly Dictionary<string, MethodCalls> _read = [];

        /// <summary>The IL of the assembly that defines the type.</summary>
        public MethodCalls Of(Type type) => Of(Path.GetFileName(type.Assembly.Location));

        /// <summary>The IL of the assembly of that file name.</summary>
        public MethodCalls Of(string assembly)
        {
            return _read.TryGetValue(assembly, out var calls) ? calls : _read[assembly] = new MethodCalls(assembly);
        }

        public void Dispose()
        {
            foreach (var calls in _read.Values)
            {
                calls.Dispose();
            }
        }
    }

    /// <summary>
    /// Clear filter shows every row again: where a view model's lines are filtered by its own Filter(object) predicate (the
    /// transfer order's item search and line status), its ClearFilterCommand sets each settable property of its own that
    /// the predicate reads.
    /// </summary>
    [Fact]
    public void Clear_filter_resets_what_the_lines_filter_reads()
    {
        using var calls = new MethodCalls();
        var (failing, judged) = (new SortedSet<string>(), 0);
        foreach (var type in calls.Reader.TypeDefinitions.Where(t => calls.Declares(t, "get_ClearFilterCommand") && calls.Declares(t, "Filter")))
        {
            var own = calls.ClassChain(type).Select(t => calls.FullName(t)).ToHashSet();
            var cleared = calls.Reached(type, calls.Delegates(type, "get_ClearFilterCommand").Take(1).Single());
            foreach (var read in calls.Reached(type, "Filter").Where(call => own.Contains(call.Type) && call.Name.StartsWith("get_") && calls.Named(type, "set_" + call.Name[4..]).Any()))
            {
                judged++;
                if (!cleared.Contains((read.Type, "set_" + read.Name[4..])))
                {
                    failing.Add($"{calls.FullName(type)}: Clear filter leaves {read.Name[4..]}, which its lines' Filter reads");
                }
            }
        }

        Assert.True(judged > 0);
        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing));
    }
}
