using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Text.RegularExpressions;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// A picker shows the choices its screen loads: the items of a picker that a view binds are filled by a load that the
/// screen's start reaches, over the views read as ViewBindings reads them and the IL of their view models (read as
/// MethodCalls reads it), since loading the view models needs WPF.
/// </summary>
public class LookupLoadTests
{
    /// <summary>The pickers: the elements whose ItemsSource the user picks from (an AutoComplete with a SearchCommand is filled by its search).</summary>
    private static readonly string[] Pickers = ["ComboBox", "MultiSelectComboBox", "ComboBoxEdit", "AutoComplete"];

    /// <summary>
    /// A view model's start: its constructor, what DependencyLocatorBase runs when it makes it (Initialize and what it
    /// runs), the InitializeAsync that its opener runs where it makes it itself, and a panel's Show.
    /// </summary>
    private static readonly string[] Start = [".ctor", "InitViewParamsInternal", "Initialize", "InitializeInternal", "InitializeAsync", "OnInitialized", "Show", "ShowAsync"];

    /// <summary>The calls that fill a collection that stands.</summary>
    private static readonly string[] Fills = ["Add", "AddRange", "Insert", "InsertRange", "Reset", "ReplaceRange", "Load"];

    /// <summary>
    /// Met when this rule came, as "ViewModel.Property" (the view model's full name), with the reason: the first commit's own
    /// pickers that it fills nowhere, or only on a choice or a command, and the pickers that a view places as a ComboBox over
    /// a lookup that only an AutoComplete's SearchCommand runs (a join to mend in the view). Each one met leaves this list.
    /// </summary>
    private static readonly Dictionary<string, string> FirstCommit = new()
    {
        ["OMS.ViewModels.Core.SuggestStock.SuggestPurchaseOrderSettingsEditViewModel.WarehousesTo"] = "loaded on demand by LoadWarehousesToCommand or SetWarehouseTo, which leave out the source warehouse chosen",
        ["OMS.ViewModels.DiscountPriceViewModel.DefaultPercents"] = "the first commit declares the discount dialog's quick percents and sets them nowhere; the percent is typed into the editable box",
        ["OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderViewModel.ContactCards"] = "the chosen vendor's contact cards, loaded by SearchVendorContactCards when a vendor is chosen and when an order loads (through the init manager's command, which the IL reading does not follow)",
        ["OMS.ViewModels.EcommerceShippingSchedule.EcommerceShippingScheduleViewModel.PackageTypes"] = "loaded by LoadPackageTypes when a carrier is chosen, as the package types depend on it",
        ["OMS.ViewModels.SuggestPurchaseOrder.SuggestStockViewModel.OutboundWarehouses"] = "loaded on demand by LoadOutboundWarehousesCommand",
    };

    /// <summary>
    /// The items of a picker (a ComboBox, MultiSelectComboBox or ComboBoxEdit, or an AutoComplete without a SearchCommand)
    /// whose ItemsSource a view binds to a property of its view model, whose getter returns its field as it is, are filled
    /// by what the view model's start runs (Start, and the overrides that its base classes' start runs: LoadInternal,
    /// InitData…), with what that runs of its class chain, of its lambdas and state machines, of the methods of its assembly
    /// that take it, and the start of each view model that nests it: the property's setter, a store into its field, or an
    /// Add, AddRange, Insert, Reset or Load on it. Else the picker stays empty, as the inventory count list's Brands would
    /// without its brand lookup load.
    /// </summary>
    /// <summary>Collections that a start reads only behind a null check, as "Type._field", with the reason.</summary>
    private static readonly Dictionary<string, string> ReadOnlyIfMade = new()
    {
        ["PickOrderEditViewModel._selectedItemStatuses"] = "the pick order's line filter by pick status, which no input sets: the lines are not filtered by it",
        ["PickOrderEditViewModel._selectedVerifiedStatuses"] = "the pick order's line filter by verification, which no input sets: the lines are not filtered by it",
        ["PaymentsSummaryReportViewModel._initCustomerTypeIds"] = "the report's customer types handed by an opener, which no opener hands",
        ["PaymentsSummaryReportViewModel._initWarehoseIds"] = "the report's warehouses handed by an opener, which no opener hands",
    };

    /// <summary>
    /// A collection that a screen's start reads out of a field (its constructor, Initialize, a panel's InitData or Show and
    /// what they run) is made somewhere: some method of the program stores that field (by ref too); one that nothing stores
    /// stays null, and the start stops at its first count (the invoice quick view's expenses, which its start counts before
    /// the serial numbers, tags and attention load).
    /// </summary>
    [Fact]
    public void A_collection_that_a_start_reads_is_made_somewhere()
    {
        using var calls = new MethodCalls();
        var reader = calls.Reader;
        var (read, stored) = (new HashSet<FieldDefinitionHandle>(), new HashSet<FieldDefinitionHandle>());
        IEnumerable<(OpCode Code, FieldDefinitionHandle Field)> Fields(MethodDefinitionHandle method) => calls.Instructions(method)
            .Where(i => i.Code.OperandType == OperandType.InlineField && MetadataTokens.EntityHandle(i.Token).Kind == HandleKind.FieldDefinition)
            .Select(i => (i.Code, (FieldDefinitionHandle)MetadataTokens.EntityHandle(i.Token)));
        foreach (var (code, field) in reader.TypeDefinitions.SelectMany(type => reader.GetTypeDefinition(type).GetMethods()).Where(m => reader.GetMethodDefinition(m).RelativeVirtualAddress != 0).SelectMany(Fields))
        {
            (code == OpCodes.Ldfld ? read : stored).Add(field);
        }

        // A field that an expression names (SetProperty(() => X, () => _x, value)) is stored through it.
        stored.UnionWith(reader.TypeDefinitions.SelectMany(type => reader.GetTypeDefinition(type).GetMethods()).Where(m => reader.GetMethodDefinition(m).RelativeVirtualAddress != 0)
            .SelectMany(calls.Instructions).Where(i => i.Code == OpCodes.Ldtoken && MetadataTokens.EntityHandle(i.Token).Kind == HandleKind.FieldDefinition)
            .Select(i => (FieldDefinitionHandle)MetadataTokens.EntityHandle(i.Token)));
        var failures = read.Except(stored).Where(field => Regex.IsMatch(reader.GetFieldDefinition(field).DecodeSignature(MethodCalls.ShortNames.Instance, null), "(Collection|List)`1")
                && Start.Append("InitData").SelectMany(name => calls.Bodies(reader.GetFieldDefinition(field).GetDeclaringType(), name)).SelectMany(Fields).Any(load => load == (OpCodes.Ldfld, field)))
            .Select(field => $"{calls.FullName(reader.GetFieldDefinition(field).GetDeclaringType()).Split('.')[^1]}.{reader.GetString(reader.GetFieldDefinition(field).Name)}").ToList();
        failures = failures.Except(ReadOnlyIfMade.Keys).Select(key => key + " is read by its start and never made")
            .Concat(ReadOnlyIfMade.Keys.Except(failures).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    [Fact]
    public void A_picker_that_a_view_binds_is_filled_by_a_load_that_the_screen_start_reaches()
    {
        using var views = new ViewBindings(true);
        var failing = Unfilled(views, (_, viewModel, bound) => bound.Where(binding => binding.Attribute == "ItemsSource" && Pickers.Contains(binding.Element.Name.LocalName.Split('.')[0])
                && binding.Element.Attribute("SearchCommand") == null && binding.Path.Length > 0 && !binding.Path.Any(c => c is '.' or '[' or '/' or '('))
            .Select(binding => (viewModel, binding.Path, $"{binding.File}: {binding.Element.Name.LocalName} ItemsSource=\"{{Binding {binding.Path}}}\": {viewModel.Name}.{binding.Path} is filled by nothing that its start runs")));
        var failures = failing.Where(fault => !FirstCommit.ContainsKey(fault.Key)).Select(fault => fault.Value)
            .Concat(FirstCommit.Keys.Where(key => !failing.ContainsKey(key)).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>The grids: the elements whose ItemsSource shows rows.</summary>
    private static readonly string[] Grids = ["DataGrid", "GridControl", "TreeListControl", "ListBox", "ListView"];

    /// <summary>
    /// A collection that a view's grid shows (its ItemsSource bound to a property of its view model), a view model that a view
    /// nests (DataContext="{Binding Property}"), or a collection that a Save
    /// enumerates (a Linq call, a ForEach or a GetEnumerator on a property of a view model of its assembly, in what the
    /// methods named Save of a view model that a view binds run, as MethodCalls.Bodies follows them), is filled (or made)
    /// by what its view model's start runs, as the picker rule reads it, where a loader of it stands (a method of its class
    /// that takes nothing and makes it: stores it or calls its setter; an Add fills only one that stands; a method that maps
    /// what its caller hands it waits for a load of its caller's) and neither a loader nor its setter
    /// is called or handed on by anything of the assembly (a command, a selection, its opener run them), nor is a loader an
    /// override (its base runs it: RefreshDataInternal). A loader that nothing runs leaves the grid empty and the Save
    /// throwing, as the vendor's contact card e-mail settings would without InitEmailSettings.
    /// </summary>
    [Fact]
    public void A_collection_a_grid_shows_or_a_save_enumerates_is_filled_by_the_screen_start()
    {
        using var views = new ViewBindings(true);
        var failing = Unfilled(views, (calls, viewModel, bound) => bound.Where(binding => binding.Attribute == "ItemsSource" && Grids.Contains(binding.Element.Name.LocalName)
                && binding.Path.Length > 0 && binding.Path.All(char.IsLetterOrDigit))
            .Select(binding => (viewModel, binding.Path, $"{binding.File}: {binding.Element.Name.LocalName} ItemsSource=\"{{Binding {binding.Path}}}\": {viewModel.Name}.{binding.Path} is filled by nothing that its start runs"))
            .Concat(Enumerated(calls, viewModel).Select(read => (read.Owner, read.Property, $"{viewModel.Name}.Save enumerates {read.Owner.Name}.{read.Property}, which nothing that its start runs fills")))
            .Concat(views.Nests.TryGetValue(viewModel, out var nest) ? nest.Paths.Where(path => Regex.IsMatch(path, @"^\w+$") && ViewBindings.PathType(viewModel, path) is { } nested && ViewBindings.Derives(nested, "BaseViewModel"))
                .Select(path => (viewModel, path, $"{nest.File}: DataContext=\"{{Binding {path}}}\": {viewModel.Name}.{path} is made by nothing that its start runs")) : []), true);
        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing.Values));
    }

    /// <summary>The properties of view models of its assembly that what the view model's methods named Save run enumerate, by their view model type.</summary>
    private static IEnumerable<(Type Owner, string Property)> Enumerated(MethodCalls calls, Type viewModel)
    {
        var handle = calls.Reader.TypeDefinitions.FirstOrDefault(type => calls.FullName(type) == ViewBindings.Definition(viewModel));
        foreach (var body in handle.IsNil ? [] : calls.Bodies(handle, "Save"))
        {
            object? Read(OpCode code, int token, List<object?> _) => code.FlowControl == FlowControl.Call && code != OpCodes.Calli && calls.Callee(token) is { Parent.Kind: HandleKind.TypeDefinition } callee && callee.Name.StartsWith("get_")
                && ViewBindings.Try(() => viewModel.Assembly.GetType(calls.FullName(callee.Parent))) is { } owner && ViewBindings.Derives(owner, "BaseViewModel") ? (owner, callee.Name[4..]) : null;
            foreach (var (code, token, popped) in calls.Walk(body, Read, []))
            {
                if (code.FlowControl == FlowControl.Call && code != OpCodes.Calli && calls.Callee(token) is var callee && (calls.FullName(callee.Parent) == "System.Linq.Enumerable" || callee.Name is "ForEach" or "GetEnumerator")
                    && popped.FirstOrDefault() is (Type owner, string property))
                {
                    yield return (owner, property);
                }
            }
        }
    }

    /// <summary>
    /// The collections that the view models' start fills nothing of, by "ViewModel.Property" (the view model's full name), with
    /// the fault that the judge names for each: of each view model that a view binds, the properties the judge names (on
    /// it or on another view model of its assembly), whose getters return their fields as they are, that nothing the
    /// start of their view model runs fills (as A_picker_that_a_view_binds_is_filled_by_a_load_that_the_screen_start_reaches
    /// reads a start and a fill).
    /// </summary>
    private static SortedDictionary<string, string> Unfilled(ViewBindings views,
        Func<MethodCalls, Type, List<(string File, System.Xml.Linq.XElement Element, string Attribute, string Path)>, IEnumerable<(Type Owner, string Property, string Fault)>> judge, bool elsewhere = false)
    {
        var failing = new SortedDictionary<string, string>();
        var hooks = new Dictionary<string, HashSet<string>>();
        // The view models that nest each one (DataContext="{Binding Panel}", or a path through it): their start starts it too.
        var parents = views.Nests.SelectMany(nest => nest.Value.Paths.Select(path => (Child: ViewBindings.PathType(nest.Key, path), Parent: nest.Key)))
            .Concat(views.Bound.SelectMany(entry => entry.Value.Where(binding => binding.Path.Contains('.')).Select(binding => (Child: ViewBindings.PathType(entry.Key, binding.Path.Split('.')[0]), Parent: entry.Key))))
            .Where(nest => nest.Child != null && nest.Child != nest.Parent && ViewBindings.Derives(nest.Child, "BaseViewModel")).ToLookup(nest => nest.Child!, nest => nest.Parent);
        foreach (var assembly in views.Bound.GroupBy(entry => Path.GetFileName(entry.Key.Assembly.Location)).Where(group => group.Key.StartsWith("OMS")))
        {
            using var calls = new MethodCalls(assembly.Key);
            // What the start of a window whose code-behind resolves its view model runs of it (the charge dialog's Initialize runs its Init).
            IEnumerable<string> ViewStarts(Type viewModel) => views.Bound.GetValueOrDefault(viewModel, []).Select(binding => Path.Combine(MainMenuTests.RepositoryRoot(), binding.File)).Distinct()
                .Where(file => File.Exists(file + ".cs") && File.ReadAllText(file + ".cs").Contains($"Resolve<{viewModel.Name}>()"))
                .Select(file => calls.Reader.TypeDefinitions.FirstOrDefault(type => calls.FullName(type) == Regex.Match(File.ReadAllText(file), "x:Class=\"([^\"]+)\"").Groups[1].Value))
                .Where(view => !view.IsNil).SelectMany(view => Start.SelectMany(start => calls.Reached(view, start))).Where(call => call.Type == ViewBindings.Definition(viewModel)).Select(call => call.Name).ToList();

            // What the view model's start runs, and what the start of each view model that nests it runs, down into its methods.
            IEnumerable<MethodDefinitionHandle> Started(Type viewModel, HashSet<TypeDefinitionHandle> into, HashSet<Type> seen)
            {
                var handle = calls.Reader.TypeDefinitions.FirstOrDefault(type => calls.FullName(type) == ViewBindings.Definition(viewModel));
                return (handle.IsNil || !seen.Add(viewModel) ? [] : Reached(calls, handle, viewModel.Name, Start.Concat(Hooks(viewModel, hooks)).Concat(ViewStarts(viewModel)), into).ToList())
                    .Concat(parents[viewModel].Where(parent => parent.Assembly == viewModel.Assembly && !seen.Contains(parent)).SelectMany(parent => Started(parent, into, seen)).ToList());
            }

            var started = new Dictionary<Type, List<MethodDefinitionHandle>>();
            // Each method that a body of the assembly calls or hands on, as its type's full name and its name.
            var invoked = elsewhere ? calls.Reader.MethodDefinitions.SelectMany(body => calls.Calls(body).Where(call => !call.Parent.IsNil)
                .Select(call => (calls.FullName(call.Parent), call.Name, calls.FullName(calls.OuterType(calls.Reader.GetMethodDefinition(body).GetDeclaringType()))))).ToHashSet() : [];
            foreach (var (viewModel, property, fault) in assembly.SelectMany(entry => judge(calls, entry.Key, entry.Value)).DistinctBy(judged => (judged.Owner, judged.Property)))
            {
                var handle = calls.Reader.TypeDefinitions.FirstOrDefault(type => calls.FullName(type) == ViewBindings.Definition(viewModel));
                var field = handle.IsNil ? default : calls.GetterField(handle, property);
                if (field.IsNil || (started.TryGetValue(viewModel, out var bodies) ? bodies : started[viewModel] = Started(viewModel, calls.ClassChain(handle).ToHashSet(), []).Distinct().ToList())
                    .Any(body => Filled(calls, body, property, field)))
                {
                    continue;
                }

                // Only a loader that stands (a method of its class that takes nothing and makes it, its setter aside) and that nothing calls or hands on:
                // one that something runs fills it on what the user does (a command, a selection), as its setter called by its opener does.
                var chain = calls.ClassChain(handle).Select(type => calls.FullName(type)).ToHashSet();
                var loaders = calls.ClassChain(handle).SelectMany(type => calls.Holders(type, body => Filled(calls, body, property, field, false))).Where(method => method != "set_" + property
                    && calls.Named(handle, method).Where(body => calls.Name(body) == method).All(body => calls.Signature(body).ParameterTypes.Length == 0)).ToHashSet();
                bool Overrides(string method) => calls.Named(handle, method).Select(calls.Reader.GetMethodDefinition).Any(definition =>
                    (definition.Attributes & (System.Reflection.MethodAttributes.Virtual | System.Reflection.MethodAttributes.NewSlot)) == System.Reflection.MethodAttributes.Virtual);
                // Its setter runs it where another class calls it (its opener); its own class's calls of it are its loaders'.
                if (elsewhere && (loaders.Count == 0 || loaders.Any(Overrides) || invoked.Any(call => chain.Contains(call.Item1)
                    && (loaders.Contains(call.Name) || call.Name == "set_" + property && !chain.Contains(call.Item3)))))
                {
                    continue;
                }

                failing[$"{viewModel.FullName}.{property}"] = fault;
            }
        }

        return failing;
    }

    /// <summary>Pickers whose search writes their list without its change, as "ViewModel.Property", with the reason.</summary>
    private static readonly Dictionary<string, string> SearchNotRaisedYet = new()
    {
    };

    /// <summary>
    /// A picker that its search fills (an AutoComplete whose SearchCommand a view binds) shows what the search finds: when
    /// the command's execute, with what it runs (as MethodCalls.Reached reads it), writes the list that the picker's
    /// ItemsSource binds, through its setter or into the field its getter returns, the change is raised, in the setter or
    /// on that path (as MethodCalls.Raises reads it), as the user editor's warehouse and customer pickers do.
    /// </summary>
    [Fact]
    public void A_picker_list_that_its_search_writes_raises_its_change()
    {
        using var views = new ViewBindings(true);
        var failing = new SortedSet<string>();
        foreach (var assembly in views.Bound.GroupBy(entry => Path.GetFileName(entry.Key.Assembly.Location)).Where(group => group.Key.StartsWith("OMS")))
        {
            using var calls = new MethodCalls(assembly.Key);
            foreach (var (viewModel, bound) in assembly)
            {
                var handle = calls.Reader.TypeDefinitions.FirstOrDefault(type => calls.FullName(type) == ViewBindings.Definition(viewModel));
                var pickers = bound.Where(binding => binding.Attribute == "ItemsSource" && binding.Element.Name.LocalName == "AutoComplete" && binding.Path.All(char.IsLetterOrDigit))
                    .Select(binding => (List: binding.Path, Search: bound.FirstOrDefault(other => other.Element == binding.Element && other.Attribute == "SearchCommand").Path))
                    .Where(picker => picker.Search != null && picker.Search.All(char.IsLetterOrDigit)).Distinct().ToList();
                foreach (var (list, search) in handle.IsNil ? [] : pickers)
                {
                    var field = calls.GetterField(handle, list);
                    foreach (var execute in calls.Delegates(handle, "get_" + search).Take(1))
                    {
                        var name = calls.Name(execute);
                        var reached = calls.Reached(handle, name);
                        var written = reached.Any(call => call.Name == "set_" + list) && calls.Named(handle, "set_" + list).Any() && !calls.Raises(handle, "set_" + list, list)
                            || !field.IsNil && calls.Writers(field).Any(writer => writer == name || writer != ".ctor" && writer != "set_" + list && reached.Any(call => call.Name == writer));
                        if (written && !reached.Contains((MethodCalls.Token, list)) && !reached.Contains((MethodCalls.Token, "get_" + list)))
                        {
                            failing.Add($"{viewModel.Name}.{list}");
                        }
                    }
                }
            }
        }

        var failures = failing.Except(SearchNotRaisedYet.Keys).Select(key => $"{key}: written by its picker's search, and no change raised")
            .Concat(SearchNotRaisedYet.Keys.Except(failing).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// Bulk split pick orders lists its shipping zones through ZoneService.SearchByName, as every other zone picker loads
    /// them (the added GetAll is a route the server of the first commit has no member for). Its start cannot run here
    /// (the base start needs WPF), so its IL is read.
    /// </summary>
    [Fact]
    public void Bulk_split_lists_its_shipping_zones_through_the_zone_search()
    {
        using var calls = new MethodCalls();

        Assert.Contains(("OMS.Remote.Services.Dictionaries.ZoneService", "SearchByName"), calls.Reached(calls.Type("OMS.ViewModels.PickOrder.Dialogs.BulkSplitPickOrderDialogViewModel"), "InitializeInternal"));
    }

    /// <summary>
    /// The methods that the start of the view model's base classes of other assemblies reaches on their own class chain
    /// (ListViewModel's InitializeInternal runs LoadInternal, a panel's Show runs InitData), which an override of the view
    /// model runs at its start; read once for each base class.
    /// </summary>
    private static IEnumerable<string> Hooks(Type viewModel, Dictionary<string, HashSet<string>> read)
    {
        var chain = ViewBindings.Chain(viewModel).ToList();
        foreach (var type in chain.Skip(1).Where(type => type.Assembly != viewModel.Assembly && type.Assembly.GetName().Name!.StartsWith("OMS")))
        {
            var definition = ViewBindings.Definition(type);
            if (!read.TryGetValue(definition, out var names))
            {
                using var calls = new MethodCalls(Path.GetFileName(type.Assembly.Location));
                var handle = calls.Type(definition);
                var own = calls.ClassChain(handle).Select(definitionType => calls.FullName(definitionType)).ToHashSet();
                read[definition] = names = Start.SelectMany(start => calls.Reached(handle, start)).Where(call => own.Contains(call.Type)).Select(call => call.Name).ToHashSet();
            }

            foreach (var name in names)
            {
                yield return name;
            }
        }
    }

    /// <summary>
    /// The bodies that a view model's start runs: those of its class chain, lambdas and state machines that they call or
    /// hand on (as MethodCalls.Targets follows them), the state machines of the async lambdas and local functions among
    /// them, and the methods of other classes of its assembly that they call and that take a parameter of the view model's
    /// type (an init manager's Init(this)) or that are methods of the view model judged (the manager's calls back into it,
    /// a nesting view model's calls into its panel), with what those run.
    /// </summary>
    private static IEnumerable<MethodDefinitionHandle> Reached(MethodCalls calls, TypeDefinitionHandle type, string name, IEnumerable<string> start, HashSet<TypeDefinitionHandle> into)
    {
        var seen = new HashSet<MethodDefinitionHandle>();
        var next = new Queue<(TypeDefinitionHandle Type, MethodDefinitionHandle Body)>(start.Distinct().SelectMany(method => calls.Named(type, method)).Select(body => (type, body)));
        while (next.TryDequeue(out var step))
        {
            if (!seen.Add(step.Body))
            {
                continue;
            }

            yield return step.Body;
            var holder = calls.Reader.GetTypeDefinition(calls.Reader.GetMethodDefinition(step.Body).GetDeclaringType());
            foreach (var machine in holder.GetNestedTypes().Where(nested => calls.Reader.GetString(calls.Reader.GetTypeDefinition(nested).Name).StartsWith($"<{calls.Name(step.Body)}>d")))
            {
                foreach (var body in calls.Reader.GetTypeDefinition(machine).GetMethods())
                {
                    next.Enqueue((step.Type, body));
                }
            }

            var chain = calls.ClassChain(step.Type).ToHashSet();
            foreach (var call in calls.Calls(step.Body))
            {
                foreach (var target in calls.Targets(step.Type, chain, call))
                {
                    next.Enqueue((step.Type, target));
                }

                if (call.Method.Kind == HandleKind.MethodDefinition && call.Parent.Kind == HandleKind.TypeDefinition && !chain.Contains((TypeDefinitionHandle)call.Parent)
                    && (into.Contains((TypeDefinitionHandle)call.Parent) || calls.Signature(call.Method).ParameterTypes.Contains(name)))
                {
                    var owner = (TypeDefinitionHandle)call.Parent;
                    foreach (var body in calls.Named(owner, call.Name))
                    {
                        next.Enqueue((owner, body));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Whether the body fills the property: calls its setter, stores into its field (with a value other than null: a
    /// DestroyInternal that clears it makes nothing), or (where added) fills what its getter or its field holds.
    /// </summary>
    private static bool Filled(MethodCalls calls, MethodDefinitionHandle body, string property, FieldDefinitionHandle field, bool added = true)
    {
        var (held, cleared) = (new object(), new object());
        bool Holds(OpCode code, int token) => code.FlowControl == FlowControl.Call && calls.Callee(token).Name == "get_" + property
            || code == OpCodes.Ldfld && MetadataTokens.EntityHandle(token) == (EntityHandle)field;
        foreach (var (code, token, popped) in calls.Walk(body, (code, token, _) => code == OpCodes.Ldnull ? cleared : Holds(code, token) ? held : null, []))
        {
            var made = popped.Count > 0 && !MethodCalls.Values(popped[^1]).All(value => value == cleared);
            if (code == OpCodes.Stfld && made && MetadataTokens.EntityHandle(token) == (EntityHandle)field
                || code.FlowControl == FlowControl.Call && code != OpCodes.Calli && calls.Callee(token) is var callee
                && (callee.Name == "set_" + property && made || added && Fills.Contains(callee.Name) && popped.Count > 0 && MethodCalls.Values(popped[0]).Contains(held)))
            {
                return true;
            }
        }

        return false;
    }
}
