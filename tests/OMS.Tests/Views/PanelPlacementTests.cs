using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each panel that a view model shows (XPanel.Show(...), ShowAsync, ShowDialog on a property of its own or of another
/// view model, or LoadData on a property of a panel type) is nested in a view of that view model's window with DataContext="{Binding XPanel}", as the
/// sale order's panels aggregator nests SaleOrder.ItemSummaryPanel; otherwise the command runs and nothing appears. The windows are those
/// that are opened (Windows); the calls are read from the IL (as MethodCalls reads it), since loading the view models needs WPF.
/// </summary>
public class PanelPlacementTests
{
    private static readonly string[] Assemblies = ["OMS.dll", "OMS.Quoting.dll", "OMS.Measurements.dll"];

    /// <summary>
    /// A detailed panel loads what it shows in its InitData, which its Show runs; a view that takes such a panel from a locator
    /// gets an instance that nothing shows, so the panel's own start reaches InitData, or its opener shows it and hands it
    /// to the view (DataContext), as ShowItemAvailabilityForOrderList does.
    /// </summary>
    [Fact]
    public void A_detailed_panel_that_a_view_takes_from_a_locator_loads_at_its_start()
    {
        using var views = new ViewBindings();
        using var calls = new MethodCalls();
        var failures = new List<string>();
        foreach (var (file, _, panel) in views.Roots.Where(root => ViewBindings.Derives(root.ViewModel, "DetailedPanelViewModel") && root.ViewModel.Assembly.GetName().Name == "OMS"))
        {
            var type = calls.Type(panel.FullName!);
            var own = calls.ClassChain(type).TakeWhile(chain => !calls.FullName(chain).StartsWith("OMS.ViewModels.Core.Base.DetailedPanelViewModel"));
            if (own.Any(chain => calls.Declares(chain, "InitData")) && !calls.Reached(type, "InitializeInternal").Any(call => call.Name == "InitData"))
            {
                failures.Add($"{file}: {panel.Name} loads in InitData, which its start does not reach");
            }
        }

        Assert.Contains(views.Roots, root => root.ViewModel.Name == "ItemStockPackingPanelViewModel");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    [Fact]
    public void Each_panel_that_a_view_model_shows_is_nested_in_its_window()
    {
        using var views = new ViewBindings();
        var failures = new SortedSet<string>();
        var shown = Assemblies.SelectMany(assembly => ShownPanels(views, assembly)).Where(call => call.Call is not "InitData" && !call.Call.StartsWith("set_"))
            .Select(call => (call.ViewModel, call.Property, call.Panel.Name)).Distinct().ToList();
        Assert.Contains(shown, panel => panel.Property == "CustomerLastSoldDetailedPanelViewModel");
        var nests = Windows(views);
        foreach (var (viewModel, property, panel) in shown)
        {
            // The windows of the view model itself; for a base class that no view takes, those of the classes derived from it.
            // A view model that no view takes is a matter of joining views, not of placing panels, and is left out here.
            var key = $"{viewModel.Name}.{property}";
            var windows = nests.Keys.Where(context => ViewBindings.Definition(context) == viewModel.FullName).ToList();
            windows = windows.Count > 0 ? windows : nests.Keys.Where(context => ViewBindings.Chain(context).Any(type => ViewBindings.Definition(type) == viewModel.FullName)).ToList();
            failures.UnionWith(windows.Where(window => !nests[window].Paths.Contains(property))
                .Select(window => $"{key}: {nests[window].File} ({window.Name}) nests no {panel} DataContext=\"{{Binding {property}}}\""));
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A panel placed in a view (an element with DataContext="{Binding Path}" that reads a DetailedPanelViewModel) shows only while
    /// its IsVisiblePanel holds, which Show sets and ClosePanel clears: the element binds it (Visibility through a converter, as
    /// LandedCostControl places its panels, or a panel host's ShowPanel), or binds its Visibility to a flag of the panel's own;
    /// else the panel shows before anything opens it and Close hides nothing. A panel that stands as a tab's content or in the
    /// window's own markup (a WPF element that binds the panel's members, not a view or a host of one) and that nothing shows
    /// (Show, ShowAsync) stays as it is. Where a view's data context is set in code, the path's last step is judged by its name:
    /// a property that each view model declaring it types as a panel.
    /// </summary>
    [Fact]
    public void A_placed_panel_shows_only_while_it_is_visible()
    {
        using var views = new ViewBindings();
        var shown = Assemblies.SelectMany(assembly => ShownPanels(views, assembly)).Where(call => call.Call is "Show" or "ShowAsync").Select(call => call.Property).ToHashSet();
        var typed = views.Placed.GroupBy(place => (place.File, ((IXmlLineInfo)place.Element).LineNumber))
            .ToDictionary(group => group.Key, group => group.Any(place => ViewBindings.Derives(place.ViewModel, "DetailedPanelViewModel")));
        var named = Assemblies.SelectMany(assembly => ViewBindings.OmsTypes(views.Context, assembly))
            .SelectMany(type => ViewBindings.Try(() => type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) ?? [])
            .GroupBy(property => property.Name).ToDictionary(group => group.Key, group => group.All(property => ViewBindings.Try(() => ViewBindings.Derives(property.PropertyType, "DetailedPanelViewModel"))));
        var (root, failures, judged) = (MainMenuTests.RepositoryRoot(), new List<string>(), 0);
        foreach (var file in ViewJoinTests.XamlFiles(root))
        {
            var relative = Path.GetRelativePath(root, file);
            foreach (var element in XDocument.Load(file, LoadOptions.SetLineInfo).Root!.Descendants())
            {
                var (path, line) = (ViewBindings.PathOf((string?)element.Attribute("DataContext") ?? ""), ((IXmlLineInfo)element).LineNumber);
                var property = path?.Split('.')[^1] ?? "";
                if (path is null or "" or "." || !(typed.TryGetValue((relative, line), out var panel) ? panel : named.GetValueOrDefault(property)))
                {
                    continue;
                }

                judged++;
                var own = element.Parent!.Name.LocalName.EndsWith("TabItem") || element.Name.NamespaceName == "http://schemas.microsoft.com/winfx/2006/xaml/presentation"
                    && element.Attributes().Any(attribute => attribute.Name.LocalName != "DataContext" && ViewBindings.PathOf(attribute.Value) != null);
                if (!element.Attributes().Any(attribute => ViewBindings.PathOf(attribute.Value) == "IsVisiblePanel") && ViewBindings.PathOf((string?)element.Attribute("Visibility") ?? "") is null or "" or "."
                    && !(own && !shown.Contains(property)))
                {
                    failures.Add($"{relative}:{line}: {element.Name.LocalName} places panel {path} and binds no IsVisiblePanel, so it shows before anything opens it");
                }
            }
        }

        Assert.True(judged > 400, $"only {judged} placed panels read");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A placed panel shows what it loads: a property that the view of a panel (a DetailedPanelViewModel) binds and that
    /// its Show, InitData or LoadData (with what they run of its class chain) writes, through its setter or into the field
    /// its getter returns, raises its change, in its setter or on that path (as MethodCalls.Raises reads it; or that path
    /// raises every property after the write, followed in order through the methods it runs). So does a view model that a
    /// panel's view nests (DataContext="{Binding Property}"), loaded through the methods of it that the panel's loads call.
    /// A bound property of a panel that its opener writes (before or after Show or InitData) raises its change in its setter,
    /// or the panel's loads raise it, or every property. A path that its view nests (DataContext="{Binding ViewModel}") is bound too.
    /// </summary>
    [Fact]
    public void A_panel_raises_the_change_of_what_its_view_binds_when_it_loads()
    {
        using var views = new ViewBindings();
        var failures = new SortedSet<string>();
        var written = Assemblies.SelectMany(assembly => ShownPanels(views, assembly)).Where(call => call.Call.StartsWith("set_"))
            .GroupBy(call => (ViewBindings.Definition(call.Panel), call.Call[4..])).ToDictionary(group => group.Key, group => group.First().ViewModel.Name);
        var panels = views.Bound.Where(entry => ViewBindings.Derives(entry.Key, "DetailedPanelViewModel")).Select(entry => (Panel: entry.Key, Loader: entry.Key)).ToList();
        panels.AddRange(panels.Where(entry => views.Nests.ContainsKey(entry.Panel)).SelectMany(entry => views.Nests[entry.Panel].Paths.Select(path => (Panel: ViewBindings.PathType(entry.Panel, path)!, entry.Loader)))
            .Where(nested => nested.Panel != null && views.Bound.ContainsKey(nested.Panel) && nested.Panel.Assembly == nested.Loader.Assembly && !ViewBindings.Derives(nested.Panel, "DetailedPanelViewModel")).ToList());
        foreach (var assembly in panels.GroupBy(entry => Path.GetFileName(entry.Panel.Assembly.Location)))
        {
            using var calls = new MethodCalls(assembly.Key);
            foreach (var (panel, loader) in assembly)
            {
                var (handle, bound) = (calls.Type(ViewBindings.Definition(panel)), views.Bound[panel]);
                var chain = calls.ClassChain(handle).ToHashSet();
                var loads = new[] { "Show", "InitData", "LoadData" };
                loads = panel == loader ? loads : loads.SelectMany(load => calls.Reached(calls.Type(ViewBindings.Definition(loader)), load))
                    .Where(call => chain.Any(own => calls.FullName(own) == call.Type)).Select(call => call.Name).Distinct().ToArray();
                // RaisePropertiesChanged(), or the Model setter of DetailedPanelViewModel<T>, which runs it, raises every property written before it.
                bool RaisesAll((OpCode Code, int Token, int End) i) => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token) is var call
                    && (call.Name == "RaisePropertiesChanged" && calls.Signature(call.Method).ParameterTypes.Length == 0 || call.Name == "set_Model" && call.Assembly == "OMS.ViewModels.Core" && calls.FullName(call.Parent).EndsWith(".DetailedPanelViewModel`1"));
                // The paths its elements and nested views bind, and those they nest with DataContext="{Binding Path}".
                var nests = views.Nests.TryGetValue(panel, out var nest) ? nest.Paths.Select(path => (nest.File, Path: path)) : [];
                var boundBy = bound.Select(binding => (binding.File, binding.Path)).Concat(nests).GroupBy(binding => binding.Path.Split('.', '[', '/')[0]).ToDictionary(group => group.Key, group => group.First().File);
                foreach (var name in boundBy.Keys.Where(name => Regex.IsMatch(name, @"^\w+$")))
                {
                    var field = calls.GetterField(handle, name);
                    bool Writes((OpCode Code, int Token, int End) i) => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token) is { Parent.Kind: HandleKind.TypeDefinition } callee
                        && callee.Name == "set_" + name && chain.Contains((TypeDefinitionHandle)callee.Parent) || i.Code == OpCodes.Stfld && !field.IsNil && MetadataTokens.EntityHandle(i.Token) == (EntityHandle)field;
                    // Whether a body, with what it runs in order, ends with a write that nothing after it raises, and whether it raises every property.
                    var walked = new Dictionary<MethodDefinitionHandle, (bool Pending, bool Raised)>();
                    (bool Pending, bool Raised) Walk(MethodDefinitionHandle body)
                    {
                        if (!walked.TryAdd(body, default))
                        {
                            return walked[body];
                        }

                        var (pending, raised) = (false, false);
                        foreach (var i in calls.Instructions(body))
                        {
                            (pending, raised) = Writes(i) ? (true, raised) : RaisesAll(i) ? (false, true) : (pending, raised);
                            if (!Writes(i) && (i.Code.FlowControl == FlowControl.Call || i.Code == OpCodes.Ldftn || i.Code == OpCodes.Ldvirtftn))
                            {
                                foreach (var called in calls.Targets(handle, chain, calls.Callee(i.Token)).Select(Walk))
                                {
                                    (pending, raised) = (called.Pending || pending && !called.Raised, raised || called.Raised);
                                }
                            }
                        }

                        return walked[body] = (pending, raised);
                    }

                    if (ViewBindings.Property(panel, name) is { SetMethod: not null } && loads.Any(load => calls.Named(handle, load).Any(body => Walk(body).Pending)) && !calls.Raises(handle, "set_" + name, name) && !loads.Any(load => calls.Raises(handle, load, name)))
                    {
                        failures.Add($"{panel.Name}.{name}: written when the panel loads, bound by {boundBy[name]}, and no change raised");
                    }

                    if (panel == loader && written.TryGetValue((ViewBindings.Definition(panel), name), out var opener) && ViewBindings.Property(panel, name) is { SetMethod: not null } writable && writable.DeclaringType?.Assembly == panel.Assembly
                        && !calls.Raises(handle, "set_" + name, name) && !loads.Any(load => calls.Raises(handle, load, name) || calls.Bodies(handle, load).SelectMany(calls.Instructions).Any(RaisesAll)))
                    {
                        failures.Add($"{panel.Name}.{name}: written by {opener}, which opens the panel, bound by {boundBy[name]}, and no change raised");
                    }
                }
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A property that a view binds (the first step of a binding's path) and that a command's handler writes (the method
    /// that the command's getter hands it as its execute, with what it runs of the class chain, as MethodCalls reads it: Clear
    /// filter, Search and the like), through its setter or into the field its getter returns, raises its change: in its setter
    /// (SetProperty or RaisePropertyChanged naming it, as MethodCalls.Raises reads it), or the handler raises it or every
    /// property; otherwise the view keeps showing the old value.
    /// </summary>
    [Fact]
    public void A_bound_property_that_a_command_writes_raises_its_change()
    {
        using var views = new ViewBindings();
        var readers = Assemblies.Append("OMS.ViewModels.Core.dll").ToDictionary(assembly => assembly, assembly => new MethodCalls(assembly));
        var failing = new SortedDictionary<string, (string File, SortedSet<string> Writers)>();
        var (types, writers, raises) = (new Dictionary<string, TypeDefinitionHandle>(), new Dictionary<string, HashSet<string>>(), new Dictionary<string, bool>());
        TypeDefinitionHandle Handle(MethodCalls calls, Type type) => types.TryGetValue(ViewBindings.Definition(type), out var handle) ? handle : types[ViewBindings.Definition(type)] = calls.Type(ViewBindings.Definition(type));
        try
        {
            foreach (var (type, bound) in views.Bound.Where(entry => readers.ContainsKey(Path.GetFileName(entry.Key.Assembly.Location))))
            {
                var calls = readers[Path.GetFileName(type.Assembly.Location)];
                var (handle, chain) = (Handle(calls, type), ViewBindings.Chain(type).Where(at => readers.ContainsKey(Path.GetFileName(at.Assembly.Location))).Select(ViewBindings.Definition).ToHashSet());
                // What each command's execute reaches: a lambda is followed into the methods it calls, a method by its name (an override included) on the class chain.
                var commands = new List<(string Name, HashSet<(string Type, string Name)> Reached)>();
                foreach (var command in (ViewBindings.Try(() => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) ?? []).Where(property => property.Name.EndsWith("Command")))
                {
                    if (readers.TryGetValue(Path.GetFileName(command.DeclaringType!.Assembly.Location), out var declared) && Handle(declared, command.DeclaringType) is var owner)
                    {
                        // The execute is the first method the getter loads (ldftn, ldvirtftn: one of a generic class through its instance).
                        var starts = declared.Named(owner, "get_" + command.Name).SelectMany(declared.Instructions).Where(i => i.Code == OpCodes.Ldftn || i.Code == OpCodes.Ldvirtftn).Take(1)
                            .Select(i => declared.Callee(i.Token)).SelectMany(handler => handler.Name.StartsWith('<')
                                ? (handler.Method.Kind == HandleKind.MethodDefinition ? [(MethodDefinitionHandle)handler.Method] : declared.Named(owner, handler.Name)).SelectMany(declared.Calls).Select(call => (Type: declared.FullName(call.Parent), call.Name))
                                : [(declared.FullName(handler.Parent), handler.Name)]).ToList();
                        commands.Add((command.Name, starts.Concat(starts.Where(start => !start.Name.StartsWith('<')).SelectMany(start => calls.Reached(handle, start.Name))).ToHashSet()));
                    }
                }

                foreach (var name in bound.Select(binding => binding.Path.Split('.', '[', '/')[0]).Distinct())
                {
                    if (ViewBindings.Property(type, name) is not { DeclaringType: { } holder } || !readers.TryGetValue(Path.GetFileName(holder.Assembly.Location), out var own))
                    {
                        continue;
                    }

                    var (holderHandle, key) = (Handle(own, holder), $"{holder.Name.Split('`')[0]}.{name}");
                    var field = own.GetterField(holderHandle, name);
                    foreach (var (command, reached) in commands)
                    {
                        var written = chain.Any(at => reached.Contains((at, "set_" + name))) && !(raises.TryGetValue(key, out var raised) ? raised : raises[key] = own.Raises(holderHandle, "set_" + name, name))
                            || !field.IsNil && (writers.TryGetValue(key, out var fieldWriters) ? fieldWriters : writers[key] = own.Writers(field)).Any(writer => writer != "set_" + name && writer != ".ctor" && chain.Any(at => reached.Contains((at, writer))));
                        if (written && !reached.Contains((MethodCalls.Token, name)) && !reached.Contains((MethodCalls.Token, "get_" + name)) && !reached.Any(call => call.Name == "RaisePropertiesChanged"))
                        {
                            failing.TryAdd(key, (bound.First(binding => binding.Path.StartsWith(name)).File, []));
                            failing[key].Writers.Add($"{type.Name}.{command}");
                        }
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
        var failures = failing.Where(fault => !NotRaisedYet.ContainsKey(fault.Key)).Select(fault => $"{fault.Key}: bound by {fault.Value.File}, written by {string.Join(", ", fault.Value.Writers)}, and no change raised")
            .Concat(NotRaisedYet.Keys.Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Bound properties that a command writes without their change, as "Type.Property", with the reason (README, "Known limitations").</summary>
    private static readonly Dictionary<string, string> NotRaisedYet = new()
    {
        // Not mended yet: the view shows the old value until it is drawn again; the reason names the command that writes it.
        ["BaseReportViewModel.ListFilterDateRange"] = "not written by a command: only the constructor writes it, which the rule reaches as a generic compiler-made class's .ctor (MethodCalls.Targets follows it by name)",
        ["BillBulkPaymentsViewModel.SelectedVendor"] = "LoadInternal raises it after it loads the vendor; the rule takes Reset's base.LoadInternal call (OMS.ViewModels.Core) for this override and does not read its raise",
        ["CustomerBalanceDetailReportViewModel.ListFilterDate"] = "not written by a command: only the constructor writes it, which the rule reaches as a generic compiler-made class's .ctor (MethodCalls.Targets follows it by name)",
        ["CustomerListViewModel.ActiveStates"] = "not written by a command: only the constructor writes it, which the rule reaches as a generic compiler-made class's .ctor (MethodCalls.Targets follows it by name)",
    };

    /// <summary>
    /// A property that a view binds as any element's SelectedValue, SelectedItem or SelectedIndex (a tab control, combo box,
    /// list, grid...), or as a tab's IsSelected, and that code sets (a call of its setter other than its own), raises its
    /// change when it is set (SetProperty or RaisePropertyChanged naming it, as MethodCalls.Raises reads it), so the
    /// selection that code makes shows.
    /// </summary>
    [Fact]
    public void A_selection_that_a_view_binds_and_code_sets_raises_its_change()
    {
        using var views = new ViewBindings(true);
        var failing = new SortedSet<string>();
        var judged = 0;
        foreach (var assembly in Assemblies)
        {
            using var calls = new MethodCalls(assembly);
            var set = calls.Reader.MethodDefinitions.SelectMany(method => calls.Calls(method).Where(call => call.Name.StartsWith("set_") && call.Name != calls.Name(method))
                .Select(call => call.Name[4..])).ToHashSet();
            foreach (var (type, bound) in views.Bound.Where(entry => Path.GetFileName(entry.Key.Assembly.Location) == assembly))
            {
                foreach (var name in bound.Where(b => b.Attribute is "SelectedValue" or "SelectedItem" or "SelectedIndex" || b.Attribute == "IsSelected" && b.Element.Name.LocalName.EndsWith("TabItem"))
                    .Select(b => b.Path).Where(path => Regex.IsMatch(path, @"^\w+$") && set.Contains(path)).Distinct())
                {
                    if (ViewBindings.Property(type, name) is not { SetMethod.IsPublic: true, DeclaringType: { } holder } || Path.GetFileName(holder.Assembly.Location) != assembly)
                    {
                        continue;
                    }

                    judged++;
                    if (!calls.Raises(calls.Type(ViewBindings.Definition(holder)), "set_" + name, name))
                    {
                        failing.Add($"{holder.Name.Split('`')[0]}.{name}");
                    }
                }
            }
        }

        Assert.True(judged > 0, "no selection that a view binds and code sets was judged");
        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing.Select(key => $"{key} is selected by code and raises no change")));
    }

    /// <summary>
    /// A tab that a view model selects (a member its own code hands the setter of the property that a tab control binds as
    /// its SelectedValue over SelectedValuePath="Tag") is carried by a tab of that control (its Tag); otherwise no tab shows.
    /// A member named None selects no tab on purpose (the dashboard of a user with no dashboard role).
    /// </summary>
    [Fact]
    public void A_tab_that_code_selects_is_one_a_tab_carries()
    {
        using var views = new ViewBindings(true);
        var failing = new SortedSet<string>();
        var judged = 0;
        foreach (var assembly in Assemblies)
        {
            using var calls = new MethodCalls(assembly);
            foreach (var (type, binding) in views.Bound.Where(entry => Path.GetFileName(entry.Key.Assembly.Location) == assembly).SelectMany(entry => entry.Value.Select(b => (entry.Key, b)))
                .Where(x => x.b.Attribute == "SelectedValue" && (string?)x.b.Element.Attribute("SelectedValuePath") == "Tag" && Regex.IsMatch(x.b.Path, @"^\w+$")))
            {
                if (ViewBindings.Property(type, binding.Path) is not { DeclaringType: { } holder } property || ViewBindings.Try(() => property.PropertyType) is not { IsEnum: true } tabs)
                {
                    continue;
                }

                var values = tabs.GetFields().Where(f => f.IsLiteral).GroupBy(f => Convert.ToInt64(f.GetRawConstantValue())).ToDictionary(g => g.Key, g => g.First().Name);
                var carried = binding.Element.Descendants().Where(e => e.Name.LocalName == "TabItem")
                    .Select(e => Regex.Match((string?)e.Attribute("Tag") ?? e.Elements().FirstOrDefault(t => t.Name.LocalName == "TabItem.Tag")?.Value ?? "", @"(\w+)\}?\s*$").Groups[1].Value).ToHashSet();
                var type2 = calls.Type(ViewBindings.Definition(type));
                var nested = new List<TypeDefinitionHandle> { type2 };
                for (var index = 0; index < nested.Count; index++)
                {
                    nested.AddRange(calls.Reader.GetTypeDefinition(nested[index]).GetNestedTypes());
                }

                var selected = nested.SelectMany(t => calls.Reader.GetTypeDefinition(t).GetMethods()).SelectMany(method => calls.FirstArguments(method, tabs.Name, "set_" + binding.Path))
                    .OfType<long>().Where(value => carried.Count > 0).ToList();
                judged += selected.Count;
                failing.UnionWith(selected.Where(value => !carried.Contains(values.GetValueOrDefault(value, value.ToString())) && values.GetValueOrDefault(value) != "None")
                    .Select(value => $"{type.Name}.{binding.Path} = {tabs.Name}.{values.GetValueOrDefault(value, value.ToString())}: no tab of {binding.File} carries it"));
            }
        }

        Assert.True(judged > 0, "no tab that code selects was judged");
        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing));
    }

    /// <summary>
    /// A panel property that a view of an opened window nests, or whose Show, ShowAsync, ShowDialog, LoadData or InitData the code
    /// calls, is assigned somewhere: its setter is called, or the field its getter returns is stored by another method (a getter
    /// that computes its panel counts as assigned); otherwise the view shows nothing and the call throws on a null.
    /// </summary>
    [Fact]
    public void A_panel_that_is_shown_or_nested_is_assigned()
    {
        using var views = new ViewBindings();
        var panels = Assemblies.SelectMany(assembly => ShownPanels(views, assembly)).Where(call => !call.Call.StartsWith("set_")).Select(call => (call.ViewModel, call.Property)).ToHashSet();
        panels.UnionWith(Windows(views).SelectMany(window => window.Value.Paths.Where(path => Regex.IsMatch(path, @"^\w+$") && ViewBindings.PathType(window.Key, path) is { } type
            && ViewBindings.Derives(type, "DetailedPanelViewModel")).Select(path => (window.Key, path))));
        var set = new HashSet<(string Type, string Name)>();
        foreach (var assembly in Assemblies.Append("OMS.ViewModels.Core.dll"))
        {
            using var calls = new MethodCalls(assembly);
            set.UnionWith(calls.Reader.MethodDefinitions.SelectMany(calls.Calls).Where(call => call.Name.StartsWith("set_")).Select(call => (calls.FullName(call.Parent), call.Name[4..])));
        }

        var failing = new SortedSet<string>();
        foreach (var group in panels.Select(panel => (panel.ViewModel, Property: ViewBindings.Property(panel.ViewModel, panel.Property)!)).Where(panel => panel.Property?.DeclaringType != null)
            .GroupBy(panel => panel.Property.DeclaringType!.Assembly.GetName().Name + ".dll").Where(group => File.Exists(Path.Combine(AppContext.BaseDirectory, group.Key))))
        {
            using var calls = new MethodCalls(group.Key);
            foreach (var (viewModel, property) in group)
            {
                var field = calls.GetterField(calls.Type(ViewBindings.Definition(property.DeclaringType!)), property.Name);
                if (!field.IsNil && !ViewBindings.Chain(viewModel).Any(type => set.Contains((ViewBindings.Definition(type), property.Name))) && calls.Writers(field).All(writer => writer == "set_" + property.Name))
                {
                    failing.Add($"{viewModel.Name}.{property.Name}");
                }
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = failing.Except(NotAssignedYet.Keys).Select(key => $"{key}: shown or nested as a panel, and assigned nowhere")
            .Concat(NotAssignedYet.Keys.Except(failing).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Panels that nothing assigns yet, as "ViewModel.Property", with what the user meets (README, "Known limitations").</summary>
    private static readonly Dictionary<string, string> NotAssignedYet = new()
    {
    };

    /// <summary>
    /// A panel's InitData handed an id (it reads its parameter as a long) or its LoadData that takes one reaches a server call
    /// (of OMS.Remote), itself or through what it runs of its class chain, as an editor opened with an id loads its record.
    /// </summary>
    [Fact]
    public void A_panel_handed_an_id_loads_from_the_server()
    {
        using var context = ViewJoinTests.MetadataContext();
        var failures = new SortedSet<string>();
        foreach (var assembly in Assemblies)
        {
            using var calls = new MethodCalls(assembly);
            bool IsId(EntityHandle type) => type.Kind == HandleKind.TypeReference ? calls.FullName(type) == "System.Int64"
                : type.Kind == HandleKind.TypeSpecification && calls.Reader.GetBlobReader(calls.Reader.GetTypeSpecification((TypeSpecificationHandle)type).Signature) is var blob
                    && blob.ReadSignatureTypeCode() == SignatureTypeCode.GenericTypeInstance && blob.ReadSignatureTypeCode() != 0 && calls.FullName(blob.ReadTypeHandle()) == "System.Nullable`1"
                    && blob.ReadCompressedInteger() == 1 && blob.ReadSignatureTypeCode() == SignatureTypeCode.Int64;
            foreach (var type in ViewBindings.OmsTypes(context, assembly).Where(type => !type.IsAbstract && ViewBindings.Derives(type, "DetailedPanelViewModel")))
            {
                var handle = calls.Type(type.FullName!);
                foreach (var load in new[] { "InitData", "LoadData" })
                {
                    var bodies = calls.Bodies(handle, load).ToList();
                    var id = load == "LoadData" ? calls.Named(handle, load).Any(method => calls.Name(method) == load && calls.Signature(method).ParameterTypes is ["Int64" or "Nullable`1<Int64>", ..])
                        : bodies.SelectMany(calls.Instructions).Any(i => (i.Code == OpCodes.Unbox_Any || i.Code == OpCodes.Unbox || i.Code == OpCodes.Isinst) && IsId(MetadataTokens.EntityHandle(i.Token)));
                    if (id && !bodies.SelectMany(calls.Calls).Any(call => call.Assembly == "OMS.Remote"))
                    {
                        failures.Add($"{type.Name}.{load}: handed an id, reaches no server call");
                    }
                }
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A grid that a view's code-behind adds a panel to (AddToGrid&lt;T&gt;(Host, …)) has a cell of its own: no sibling declared
    /// after it in its parent grid, which draws over it, takes a row and column of its cell (Grid.Row, Grid.Column, their spans).
    /// </summary>
    [Fact]
    public void A_panel_host_has_a_grid_cell_of_its_own()
    {
        var (failures, hosts) = (new List<string>(), 0);
        var root = MainMenuTests.RepositoryRoot();
        foreach (var file in ViewJoinTests.XamlFiles(root).Where(file => File.Exists(file + ".cs")))
        {
            var names = Regex.Matches(File.ReadAllText(file + ".cs"), @"\.AddToGrid<\w+>\((\w+)").Select(match => match.Groups[1].Value).ToHashSet();
            var name = XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml");
            foreach (var host in XDocument.Load(file).Descendants().Where(element => names.Contains((string?)element.Attribute(name) ?? "")))
            {
                hosts++;
                int At(XElement element, string axis, int start) => int.TryParse((string?)element.Attribute("Grid." + axis), out var value) ? value : start;
                bool Meets(XElement element, string axis) => At(element, axis, 0) < At(host, axis, 0) + At(host, axis + "Span", 1) && At(host, axis, 0) < At(element, axis, 0) + At(element, axis + "Span", 1);
                failures.AddRange(host.ElementsAfterSelf().Where(sibling => !sibling.Name.LocalName.Contains('.') && Meets(sibling, "Row") && Meets(sibling, "Column"))
                    .Select(sibling => $"{Path.GetRelativePath(root, file)}: a {sibling.Name.LocalName} declared after panel host {(string?)host.Attribute(name)} takes its cell"));
            }
        }

        Assert.True(hosts > 0, "no panel host read");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A transaction panel that a window nests (DataContext="{Binding TransactionPanel}") is started: some method of the
    /// program calls Initialize on that window's TransactionPanel (its tabs, summaries and transactions load from there).
    /// </summary>
    [Fact]
    public void A_nested_transaction_panel_is_started()
    {
        using var views = new ViewBindings();
        var started = new HashSet<string>();
        foreach (var assembly in Assemblies)
        {
            using var calls = new MethodCalls(assembly);
            foreach (var method in calls.Reader.TypeDefinitions.SelectMany(type => calls.Reader.GetTypeDefinition(type).GetMethods()).Where(m => calls.Reader.GetMethodDefinition(m).RelativeVirtualAddress != 0))
            {
                var called = calls.Calls(method).ToList();
                started.UnionWith(called.Zip(called.Skip(1)).Where(pair => pair.First.Name == "get_TransactionPanel" && pair.Second.Name == "Initialize").Select(pair => calls.FullName(pair.First.Parent)));
            }
        }

        var failures = Windows(views).Where(window => window.Value.Paths.Contains("TransactionPanel")
                && !ViewBindings.Chain(window.Key).Concat(ViewBindings.Try(() => window.Key.GetInterfaces()) ?? []).Any(type => started.Contains(ViewBindings.Definition(type))))
            .Select(window => $"{window.Value.File}: {window.Key.Name}.TransactionPanel is nested and never started").ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// The windows that are opened, by each view model their views nest: each view that takes its view model from a locator, or
    /// from the container in its code-behind (Resolve&lt;T&gt;() handed to DataContext), and whose class the code names (typeof,
    /// new, a type argument: ShowMdi&lt;T&gt;) or another view places; with the paths that its elements, the views nested in it and
    /// those its code-behind adds (AddToGrid&lt;T&gt;, AddToTab&lt;T&gt;) take with DataContext="{Binding Path}". A path nests its last
    /// step in the type its steps before read ("SaleOrder.ItemSummaryPanel" nests ItemSummaryPanel in the window of SaleOrder's type).
    /// </summary>
    private static Dictionary<Type, (string File, HashSet<string> Paths)> Windows(ViewBindings views)
    {
        var root = MainMenuTests.RepositoryRoot();
        var files = new Dictionary<string, string>();
        var named = new HashSet<string>();
        foreach (var file in ViewJoinTests.XamlFiles(root))
        {
            var view = XDocument.Load(file).Root!;
            files[(string?)view.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")) ?? ""] = Path.GetRelativePath(root, file);
            named.UnionWith(view.Descendants().Select(element => element.Name.LocalName));
        }

        foreach (var assembly in Assemblies)
        {
            using var calls = new MethodCalls(assembly);
            foreach (var type in calls.Reader.TypeDefinitions)
            {
                var own = calls.FullName(calls.OuterType(type)).Split('.')[^1];
                named.UnionWith(calls.Reader.GetTypeDefinition(type).GetMethods().SelectMany(calls.Instructions).SelectMany(i =>
                    i.Code == OpCodes.Ldtoken && MetadataTokens.EntityHandle(i.Token) is { Kind: HandleKind.TypeDefinition or HandleKind.TypeReference } handle ? [calls.FullName(handle).Split('.', '+')[^1]]
                    : i.Code == OpCodes.Newobj ? [calls.FullName(calls.Callee(i.Token).Parent).Split('.', '+')[^1]] : i.Code.FlowControl == FlowControl.Call ? calls.TypeArguments(i.Token) : []).Where(name => name != own));
            }
        }

        var roots = views.Roots.Select(root => (root.File, root.ViewModel)).ToList();
        var types = Assemblies.SelectMany(assembly => ViewBindings.OmsTypes(views.Context, assembly)).GroupBy(type => type.Name).ToDictionary(group => group.Key, group => group.First());
        foreach (var file in files.Values.Where(file => File.Exists(Path.Combine(root, file + ".cs"))))
        {
            var code = File.ReadAllText(Path.Combine(root, file + ".cs"));
            var handed = Regex.Match(code, @"\bDataContext\s*=\s*(\w+);");
            var resolved = Regex.Match(code, $@"(?:\bDataContext|\b{(handed.Success ? handed.Groups[1].Value : "DataContext")})\s*=\s*[\w.]*Resolve<(\w+)>\(\)");
            if (resolved.Success && types.TryGetValue(resolved.Groups[1].Value, out var viewModel))
            {
                roots.Add((file, viewModel));
            }
        }

        void Nest(string file, XElement element, string prefix, HashSet<string> paths, HashSet<string> read)
        {
            foreach (var child in element.Elements().Where(child => !element.Name.LocalName.EndsWith("Column") && !Regex.IsMatch(child.Name.LocalName, @"(Template|Style|\.Resources)$")))
            {
                var at = prefix;
                if ((string?)child.Attribute("DataContext") is { } dataContext)
                {
                    if (ViewBindings.PathOf(dataContext) is not { } path)
                    {
                        continue;
                    }

                    at = path is "" or "." ? prefix : prefix + path + ".";
                    paths.Add(at.TrimEnd('.'));
                    paths.Remove("");
                }

                Nest(file, child, at, paths, read);
                var clr = Regex.Match(child.Name.NamespaceName, "^clr-namespace:([^;]+)");
                if (clr.Success && files.TryGetValue(clr.Groups[1].Value + "." + child.Name.LocalName, out var nested))
                {
                    View(nested, at, paths, read, true);
                }
            }
        }

        void View(string file, string prefix, HashSet<string> paths, HashSet<string> read, bool nested = false)
        {
            var view = XDocument.Load(Path.Combine(root, file)).Root!;
            if (nested && view.Attribute("DataContext") != null || !read.Add(file + "|" + prefix))
            {
                return;
            }

            Nest(file, view, prefix, paths, read);
            var code = Path.Combine(root, file + ".cs");
            foreach (var added in File.Exists(code) ? Regex.Matches(File.ReadAllText(code), @"\.AddTo\w*<(\w+)>\(").Select(match => match.Groups[1].Value) : [])
            {
                foreach (var addedFile in files.Where(view => view.Key.EndsWith("." + added)).Select(view => view.Value))
                {
                    View(addedFile, prefix, paths, read, true);
                }
            }
        }

        var windows = new Dictionary<Type, (string File, HashSet<string> Paths)>();
        foreach (var (file, viewModel) in roots.Where(root => named.Contains(files.First(view => view.Value == root.File).Key.Split('.')[^1])))
        {
            var paths = new HashSet<string>();
            View(file, "", paths, []);
            foreach (var prefix in paths.SelectMany(path => path.Split('.') is var steps ? Enumerable.Range(0, steps.Length).Select(count => string.Join('.', steps[..count])) : []).Append("").Distinct())
            {
                if ((prefix.Length == 0 ? viewModel : ViewBindings.PathType(viewModel, prefix)) is { } context)
                {
                    windows.TryAdd(context, (prefix.Length == 0 ? file : $"{file} through {prefix}", []));
                    windows[context].Paths.UnionWith(paths.Where(path => prefix.Length == 0 || path.StartsWith(prefix + ".")).Select(path => prefix.Length == 0 ? path : path[(prefix.Length + 1)..]));
                }
            }
        }

        return windows;
    }

    /// <summary>
    /// The panels that the assembly's code shows or writes: each Show, ShowAsync, ShowDialog, LoadData or InitData call, and each
    /// setter call on a panel (a DetailedPanelViewModel), whose receiver is the last property read before it of a type that declares
    /// that method, as the view model whose property it is (the calling class where the property is its own or inherited), the
    /// property's name, its type and the method called.
    /// </summary>
    private static List<(Type ViewModel, string Property, Type Panel, string Call)> ShownPanels(ViewBindings views, string assemblyName)
    {
        using var calls = new MethodCalls(assemblyName);
        var assembly = views.Context.LoadFromAssemblyName(Path.GetFileNameWithoutExtension(assemblyName));
        var shown = new List<(Type, string, Type, string)>();
        foreach (var handle in calls.Reader.TypeDefinitions)
        {
            var owner = ViewBindings.Try(() => assembly.GetType(calls.FullName(calls.OuterType(handle))));
            foreach (var method in calls.Reader.GetTypeDefinition(handle).GetMethods())
            {
                var read = new List<(Type Type, PropertyInfo Property)>();
                foreach (var (code, token, _) in calls.Instructions(method))
                {
                    if (code.FlowControl != FlowControl.Call || code == OpCodes.Calli)
                    {
                        continue;
                    }

                    var (_, name, _, parent) = calls.Callee(token);
                    if (name.StartsWith("get_") && Resolve(views, assembly, calls.FullName(parent)) is { } type && ViewBindings.Property(type, name[4..]) is { } property)
                    {
                        read.Add((type, property));
                    }
                    else if ((name is "Show" or "ShowAsync" or "ShowDialog" or "LoadData" or "InitData" || name.StartsWith("set_")) && read.LastOrDefault(r => ViewBindings.Try(() => ViewBindings.Chain(r.Property.PropertyType)
                        .Any(t => ViewBindings.Definition(t) == calls.FullName(parent))) == true) is { Property: not null } receiver
                        && (name != "LoadData" || receiver.Property.PropertyType.Name.EndsWith("PanelViewModel")) && (!name.StartsWith("set_") || ViewBindings.Derives(receiver.Property.PropertyType, "DetailedPanelViewModel")))
                    {
                        var own = owner != null && ViewBindings.Chain(owner).Any(t => ViewBindings.Definition(t) == ViewBindings.Definition(receiver.Type));
                        shown.Add((own ? owner! : receiver.Type, receiver.Property.Name, receiver.Property.PropertyType, name));
                    }
                }
            }
        }

        return shown;
    }

    /// <summary>The type of that full name in the assembly read or one of the parts it is checked with.</summary>
    private static Type? Resolve(ViewBindings views, Assembly assembly, string fullName) =>
        new[] { assembly.GetName().Name!, "OMS", "OMS.ViewModels.Core", "OMS.Controls", "OMS.View.Core" }
            .Select(name => ViewBindings.Try(() => views.Context.LoadFromAssemblyName(name).GetType(fullName))).FirstOrDefault(type => type != null);

    /// <summary>
    /// The bulk increase panel shown again while it is open (Show clears only a hidden panel) loads new rows, whose
    /// quantities recalculate their group's header as they start: its load drops the old groups before it makes the rows,
    /// or RecalculateHeader looks for the new rows' headers among the old groups and throws. The load cannot run here
    /// (it lays a WPF collection view), so its IL is read.
    /// </summary>
    [Fact]
    public void Bulk_increase_shown_again_drops_its_old_groups_before_its_new_rows_start()
    {
        using var calls = new MethodCalls();
        var load = calls.Named(calls.Type("OMS.ViewModels.PickOrder.Edit.DetailedPanels.BulkIncreasePickOrderItemsPanelViewModel"), "LoadData").SelectMany(calls.Instructions).ToList();
        var reset = load.FindIndex(i => i.Code == OpCodes.Stfld && MetadataTokens.EntityHandle(i.Token) is { Kind: HandleKind.FieldDefinition } field
            && calls.Field((FieldDefinitionHandle)field).Name == "_groupHeaders" && load[load.IndexOf(i) - 1].Code == OpCodes.Ldnull);
        var rows = load.FindIndex(i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name == "Resolve");

        Assert.InRange(reset, 0, rows);
    }
}
