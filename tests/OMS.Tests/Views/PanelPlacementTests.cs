using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each panel that a view model shows (XPanel.Show(...), ShowAsync, ShowDialog on a property of its own or of another
/// view model) is nested in a view of that view model's window with DataContext="{Binding XPanel}", as SaleOrderWindow
/// nests its CustomerLastSoldDetailedPanelViewModel; otherwise the command runs and nothing appears. The views are read
/// from each view that takes its view model from a locator, and the views and DataContext bindings nested in it; the
/// calls from the IL, since loading the view models needs WPF. A panel placed by other means is listed with its reason.
/// </summary>
public class PanelPlacementTests
{
    private static readonly string[] Assemblies = ["OMS.dll", "OMS.Quoting.dll", "OMS.Measurements.dll"];

    /// <summary>Panels placed by other means, as "ViewModel.Property", with the reason.</summary>
    private static readonly Dictionary<string, string> PlacedOtherwise = new()
    {
    };

    [Fact]
    public void Each_panel_that_a_view_model_shows_is_nested_in_its_window()
    {
        using var views = new ViewBindings();
        var nests = Nests(views);
        var failures = new SortedSet<string>();
        var shown = Assemblies.SelectMany(assembly => ShownPanels(views, assembly)).Distinct().ToList();
        Assert.Contains(shown, panel => panel.Property == "CustomerLastSoldDetailedPanelViewModel");
        foreach (var (viewModel, property, panel) in shown)
        {
            // The windows of the view model itself; for a base class that no view takes, those of the classes derived from it.
            // A view model that no view takes is a matter of joining views, not of placing panels, and is left out here.
            var key = $"{viewModel.Name}.{property}";
            var windows = nests.Keys.Where(context => Definition(context) == viewModel.FullName).ToList();
            windows = windows.Count > 0 ? windows : nests.Keys.Where(context => ViewBindings.Chain(context).Any(type => Definition(type) == viewModel.FullName)).ToList();
            if (!PlacedOtherwise.ContainsKey(key))
            {
                failures.UnionWith(windows.Where(window => !nests[window].Paths.Contains(property))
                    .Select(window => $"{key}: {nests[window].File} ({window.Name}) nests no {panel} DataContext=\"{{Binding {property}}}\""));
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>The DataContext paths that the views nest under each view model they take (and the first view that takes it), from each locator view down.</summary>
    private static Dictionary<Type, (string File, HashSet<string> Paths)> Nests(ViewBindings views)
    {
        var root = MainMenuTests.RepositoryRoot();
        var viewFiles = new Dictionary<string, string>();
        foreach (var file in ViewJoinTests.XamlFiles(root))
        {
            var name = Regex.Match(File.ReadAllText(file), "x:Class=\"([^\"]+)\"");
            if (name.Success)
            {
                viewFiles[name.Groups[1].Value] = file;
            }
        }

        var nests = new Dictionary<Type, (string File, HashSet<string> Paths)>();
        var read = new HashSet<string>();
        void Read(string file, XElement element, Type? context, bool isRoot)
        {
            if ((string?)element.Attribute("DataContext") is { } dataContext && !isRoot)
            {
                var path = ViewBindings.PathOf(dataContext);
                if (context != null && path != null)
                {
                    nests[context].Paths.Add(path);
                }

                context = Static(views, file, element, dataContext) ?? (context != null && path != null ? ViewBindings.PathType(context, path) : null);
            }

            if (context != null && !nests.ContainsKey(context))
            {
                nests[context] = (Path.GetRelativePath(root, file), []);
            }

            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName;
                var template = name.EndsWith("Template") || name.EndsWith("Style") || name.EndsWith(".Resources");
                Read(file, child, template || element.Name.LocalName.EndsWith("Column") ? null : context, false);
            }

            var clr = Regex.Match(element.Name.NamespaceName, "^clr-namespace:([^;]+)");
            if (!isRoot && context != null && clr.Success && viewFiles.GetValueOrDefault(clr.Groups[1].Value + "." + element.Name.LocalName) is { } nested)
            {
                var view = XDocument.Load(nested).Root!;
                if (view.Attribute("DataContext") == null && read.Add($"{nested}|{context.FullName}"))
                {
                    Read(nested, view, context, true);
                }
            }
        }

        foreach (var file in viewFiles.Values)
        {
            var view = XDocument.Load(file).Root!;
            if (Static(views, file, view, (string?)view.Attribute("DataContext")) is { } viewModel)
            {
                Read(file, view, viewModel, true);
            }
        }

        return nests;
    }

    /// <summary>The type of a locator property that a DataContext="{x:Static prefix:Locator.Property}" names.</summary>
    private static Type? Static(ViewBindings views, string file, XElement element, string? dataContext)
    {
        var served = Regex.Match(dataContext ?? "", @"^\{x:Static (\w+):(\w+Locator)\.(\w+)\}$");
        var clr = Regex.Match(served.Success ? element.GetNamespaceOfPrefix(served.Groups[1].Value)?.NamespaceName ?? "" : "", "^clr-namespace:([^;]+)(?:;assembly=(.+))?$");
        if (!clr.Success)
        {
            return null;
        }

        var part = Path.Combine(MainMenuTests.RepositoryRoot(), Path.GetRelativePath(MainMenuTests.RepositoryRoot(), file).Split('/', '\\')[0]);
        var assembly = ViewBindings.Try(() => views.Context.LoadFromAssemblyName(clr.Groups[2].Success ? clr.Groups[2].Value : ViewJoinTests.PartAssembly(part)));
        var property = ViewBindings.Try(() => assembly?.GetType(clr.Groups[1].Value + "." + served.Groups[2].Value)?.GetProperty(served.Groups[3].Value, BindingFlags.Public | BindingFlags.Static));
        return property == null ? null : ViewBindings.Try(() => property.PropertyType);
    }

    /// <summary>
    /// The panels that the assembly's code shows: each Show, ShowAsync or ShowDialog call whose receiver is the last
    /// property read before it of a type that declares that method, as the view model whose property it is (the calling
    /// class where the property is its own or inherited) and the property's name.
    /// </summary>
    private static IEnumerable<(Type ViewModel, string Property, string Panel)> ShownPanels(ViewBindings views, string assemblyName)
    {
        using var calls = new MethodCalls(assemblyName);
        using var pe = new PEReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, assemblyName)));
        var reader = calls.Reader;
        var assembly = views.Context.LoadFromAssemblyName(Path.GetFileNameWithoutExtension(assemblyName));
        var shown = new List<(Type, string, string)>();
        foreach (var handle in reader.TypeDefinitions)
        {
            var outer = handle;
            while (!reader.GetTypeDefinition(outer).GetDeclaringType().IsNil)
            {
                outer = reader.GetTypeDefinition(outer).GetDeclaringType();
            }

            var owner = ViewBindings.Try(() => assembly.GetType(calls.FullName(outer)));
            foreach (var method in reader.GetTypeDefinition(handle).GetMethods().Select(reader.GetMethodDefinition).Where(m => m.RelativeVirtualAddress != 0))
            {
                var read = new List<(Type Type, PropertyInfo Property)>();
                foreach (var (code, token, _) in OMS.Tests.Program.ContainerChainTests.Instructions(pe.GetMethodBody(method.RelativeVirtualAddress).GetILBytes()!))
                {
                    if (code.FlowControl != FlowControl.Call || code == OpCodes.Calli)
                    {
                        continue;
                    }

                    var (name, parent) = Callee(reader, MetadataTokens.EntityHandle(token));
                    if (name.StartsWith("get_") && Resolve(views, assembly, calls.FullName(parent)) is { } type && ViewBindings.Property(type, name[4..]) is { } property)
                    {
                        read.Add((type, property));
                    }
                    else if (name is "Show" or "ShowAsync" or "ShowDialog" && read.LastOrDefault(r => ViewBindings.Try(() => ViewBindings.Chain(r.Property.PropertyType)
                        .Any(t => Definition(t) == calls.FullName(parent))) == true) is { Property: not null } receiver)
                    {
                        var own = owner != null && ViewBindings.Chain(owner).Any(t => Definition(t) == Definition(receiver.Type));
                        shown.Add((own ? owner! : receiver.Type, receiver.Property.Name, receiver.Property.PropertyType.Name));
                    }
                }
            }
        }

        return shown;
    }

    /// <summary>A called method's name and the type that declares it (a generic instance as its definition).</summary>
    private static (string Name, EntityHandle Parent) Callee(MetadataReader reader, EntityHandle handle)
    {
        if (handle.Kind == HandleKind.MethodSpecification)
        {
            handle = reader.GetMethodSpecification((MethodSpecificationHandle)handle).Method;
        }

        return handle.Kind switch
        {
            HandleKind.MethodDefinition => (reader.GetString(reader.GetMethodDefinition((MethodDefinitionHandle)handle).Name), reader.GetMethodDefinition((MethodDefinitionHandle)handle).GetDeclaringType()),
            HandleKind.MemberReference => (reader.GetString(reader.GetMemberReference((MemberReferenceHandle)handle).Name), reader.GetMemberReference((MemberReferenceHandle)handle).Parent),
            _ => ("", default),
        };
    }

    /// <summary>The type of that full name in the assembly read or one of the parts it is checked with.</summary>
    private static Type? Resolve(ViewBindings views, Assembly assembly, string fullName) =>
        new[] { assembly.GetName().Name!, "OMS", "OMS.ViewModels.Core", "OMS.Controls", "OMS.View.Core" }
            .Select(name => ViewBindings.Try(() => views.Context.LoadFromAssemblyName(name).GetType(fullName))).FirstOrDefault(type => type != null);

    /// <summary>A type's full name, a generic instance's as its definition's.</summary>
    private static string? Definition(Type type) => ViewBindings.Try(() => type.IsGenericType ? type.GetGenericTypeDefinition().FullName : type.FullName);
}
