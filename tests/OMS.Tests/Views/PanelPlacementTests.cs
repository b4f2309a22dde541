using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each panel that a view model shows (XPanel.Show(...), ShowAsync, ShowDialog on a property of its own or of another
/// view model, or LoadData on a property of a panel type) is nested in a view of that view model's window with DataContext="{Binding XPanel}", as SaleOrderWindow
/// nests its CustomerLastSoldDetailedPanelViewModel; otherwise the command runs and nothing appears. The views are read
/// as ViewBindings reads them, from each view that takes its view model from a locator down; the calls from the IL (as
/// MethodCalls reads it), since loading the view models needs WPF.
/// </summary>
public class PanelPlacementTests
{
    private static readonly string[] Assemblies = ["OMS.dll", "OMS.Quoting.dll", "OMS.Measurements.dll"];

    [Fact]
    public void Each_panel_that_a_view_model_shows_is_nested_in_its_window()
    {
        using var views = new ViewBindings();
        var failures = new SortedSet<string>();
        var shown = Assemblies.SelectMany(assembly => ShownPanels(views, assembly)).Distinct().ToList();
        Assert.Contains(shown, panel => panel.Property == "CustomerLastSoldDetailedPanelViewModel");
        foreach (var (viewModel, property, panel) in shown)
        {
            // The windows of the view model itself; for a base class that no view takes, those of the classes derived from it.
            // A view model that no view takes is a matter of joining views, not of placing panels, and is left out here.
            var key = $"{viewModel.Name}.{property}";
            var windows = views.Nests.Keys.Where(context => ViewBindings.Definition(context) == viewModel.FullName).ToList();
            windows = windows.Count > 0 ? windows : views.Nests.Keys.Where(context => ViewBindings.Chain(context).Any(type => ViewBindings.Definition(type) == viewModel.FullName)).ToList();
            failures.UnionWith(windows.Where(window => !views.Nests[window].Paths.Contains(property))
                .Select(window => $"{key}: {views.Nests[window].File} ({window.Name}) nests no {panel} DataContext=\"{{Binding {property}}}\""));
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A placed panel shows what it loads: a property that the view of a panel (a DetailedPanelViewModel) binds and that
    /// its Show, InitData or LoadData (with what they run of its class chain) writes, through its setter or into the field
    /// its getter returns, raises its change, in its setter or on that path (as MethodCalls.Raises reads it; or that path
    /// raises every property after the write, followed in order through the methods it runs). So does a view model that a
    /// panel's view nests (DataContext="{Binding Property}"), loaded through the methods of it that the panel's loads call.
    /// </summary>
    [Fact]
    public void A_panel_raises_the_change_of_what_its_view_binds_when_it_loads()
    {
        using var views = new ViewBindings();
        var failures = new SortedSet<string>();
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
                foreach (var name in bound.Select(binding => binding.Path.Split('.', '[', '/')[0]).Distinct())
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
                        failures.Add($"{panel.Name}.{name}: written when the panel loads, bound by {bound.First(binding => binding.Path.StartsWith(name)).File}, and no change raised");
                    }
                }
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// The panels that the assembly's code shows: each Show, ShowAsync or ShowDialog call whose receiver is the last
    /// property read before it of a type that declares that method, as the view model whose property it is (the calling
    /// class where the property is its own or inherited) and the property's name.
    /// </summary>
    private static IEnumerable<(Type ViewModel, string Property, string Panel)> ShownPanels(ViewBindings views, string assemblyName)
    {
        using var calls = new MethodCalls(assemblyName);
        var assembly = views.Context.LoadFromAssemblyName(Path.GetFileNameWithoutExtension(assemblyName));
        var shown = new List<(Type, string, string)>();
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
                    else if (name is "Show" or "ShowAsync" or "ShowDialog" or "LoadData" && read.LastOrDefault(r => ViewBindings.Try(() => ViewBindings.Chain(r.Property.PropertyType)
                        .Any(t => ViewBindings.Definition(t) == calls.FullName(parent))) == true) is { Property: not null } receiver
                        && (name != "LoadData" || receiver.Property.PropertyType.Name.EndsWith("PanelViewModel")))
                    {
                        var own = owner != null && ViewBindings.Chain(owner).Any(t => ViewBindings.Definition(t) == ViewBindings.Definition(receiver.Type));
                        shown.Add((own ? owner! : receiver.Type, receiver.Property.Name, receiver.Property.PropertyType.Name));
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

}
