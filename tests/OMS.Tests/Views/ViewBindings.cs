using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace OMS.Tests.Views;

/// <summary>
/// The plain bindings of the views, by the view model type they read: each view whose root takes its view model from
/// a locator (DependencyLocator, ScheduleDependencyLocator, QuotingDependencyLocator…), the elements below it that take
/// a property of it with DataContext="{Binding Property}", and the views nested in them or added by their code-behind
/// (AddToTab&lt;T&gt;, AddToGrid&lt;T&gt;, as PanelPlacementTests.Windows follows them), and where asked, each window whose
/// code-behind hands its DataContext the view model it resolves (the sale order and purchase order windows), as ViewJoinTests reads them; a
/// binding whose path steps through a view model ("{Binding Panel.Items}") is bound on that view model too. A grid
/// column's row bindings (Binding, DisplayMemberBinding…) are bound on the element type of the grid's ItemsSource (or,
/// for a collection view, the type of its SelectedItem); inside templates the data context is not known here. Each
/// step of a path that names no public property of the type it reads is a fault, and so is a two-way input (Text,
/// SelectedItem, SelectedItems, IsChecked, EditValue, SelectedDate, SelectedValue, or any binding with Mode=TwoWay) bound
/// to a property with no public setter. Types are read from metadata.
/// </summary>
internal sealed class ViewBindings : IDisposable
{
    /// <summary>
    /// The inputs whose binding writes back to its property unless it says Mode=OneWay or OneTime (a grid fills the list
    /// its SelectedItems binds, and writes no other one back); any binding that says Mode=TwoWay writes back too.
    /// </summary>
    private static readonly string[] TwoWay = ["Text", "SelectedItem", "SelectedItems", "IsChecked", "EditValue", "SelectedDate", "SelectedValue"];

    private static readonly string[] Templates = ["DataTemplate", "ControlTemplate", "HierarchicalDataTemplate", "ItemsPanelTemplate", "Style"];

    private readonly string _root = MainMenuTests.RepositoryRoot();
    private readonly Dictionary<string, string> _viewFiles = [];
    private readonly HashSet<string> _read = [];
    private readonly HashSet<string> _readFiles = [];

    /// <param name="codeBehind">Whether the windows whose code-behind hands their DataContext a resolved view model are read too.</param>
    public ViewBindings(bool codeBehind = false)
    {
        Context = ViewJoinTests.MetadataContext();
        Oms = Context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "OMS.dll"));
        foreach (var file in ViewJoinTests.XamlFiles(_root))
        {
            var name = Regex.Match(File.ReadAllText(file), "x:Class=\"([^\"]+)\"");
            if (name.Success)
            {
                _viewFiles[name.Groups[1].Value] = Path.GetRelativePath(_root, file);
            }
        }

        foreach (var file in _viewFiles.Values)
        {
            var view = XDocument.Load(Path.Combine(_root, file), LoadOptions.SetLineInfo).Root!;
            if (Static(file, view, (string?)view.Attribute("DataContext")) is { } served)
            {
                Roots.Add((file, served.Locator, served.ViewModel));
                Read(file, view, served.ViewModel, null, true);

                // "{Binding DataContext.X, ElementName=root}" reads X of the root's view model, from a template too.
                var x = (string?)view.Attribute(XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml"));
                foreach (var (element, attribute) in view.Descendants().SelectMany(e => e.Attributes().Select(a => (e, a))))
                {
                    if (x != null && Regex.Match(attribute.Value, $@"^\{{Binding\s+(?:Path=)?DataContext\.([\w.]+)\s*,\s*ElementName={x}\s*\}}$") is { Success: true } root)
                    {
                        Add(served.ViewModel, (file, element, attribute.Name.LocalName, root.Groups[1].Value));
                        Resolve(file, served.ViewModel, attribute.Value, root.Groups[1].Value);
                    }
                }
            }
        }

        // A window whose code-behind hands its DataContext the view model it resolves (Resolve<T>()) reads that one.
        foreach (var file in _viewFiles.Values.Where(file => codeBehind && File.Exists(Path.Combine(_root, file + ".cs"))))
        {
            var code = File.ReadAllText(Path.Combine(_root, file + ".cs"));
            var handed = Regex.Match(code, @"\bDataContext\s*=\s*(\w+);");
            var resolved = Regex.Match(code, $@"\b(?:DataContext|{(handed.Success ? handed.Groups[1].Value : "DataContext")})\s*=\s*[\w.]*Resolve<(\w+)>\(\)");
            if (resolved.Success && OmsTypes().FirstOrDefault(type => type.Name == resolved.Groups[1].Value) is { } viewModel)
            {
                Read(file, XDocument.Load(Path.Combine(_root, file), LoadOptions.SetLineInfo).Root!, viewModel, null, true);
            }
        }

        // The views and resource dictionaries that no view read here takes in: their data context is not known here.
        foreach (var file in ViewJoinTests.XamlFiles(_root).Select(file => Path.GetRelativePath(_root, file)).Where(file => !_readFiles.Contains(file)))
        {
            Unread.AddRange(XDocument.Load(Path.Combine(_root, file)).Descendants().SelectMany(element => element.Attributes())
                .Where(attribute => attribute.Value.StartsWith("{Binding")).Select(attribute => (file, attribute.Value)));
        }
    }

    public MetadataLoadContext Context { get; }

    public Assembly Oms { get; }

    /// <summary>Each plain binding on a view model type: the file, the element and attribute that hold it, and its path.</summary>
    public Dictionary<Type, List<(string File, XElement Element, string Attribute, string Path)>> Bound { get; } = [];

    /// <summary>Each view whose root takes its view model from a locator: its file, the locator's name and the view model type.</summary>
    public List<(string File, string Locator, Type ViewModel)> Roots { get; } = [];

    /// <summary>Each view model type that a view takes: the first view that takes it, and the paths its elements nest with DataContext="{Binding Path}".</summary>
    public Dictionary<Type, (string File, HashSet<string> Paths)> Nests { get; } = [];

    /// <summary>Each element below a view's root that takes a property with DataContext="{Binding Path}": its file, the element and the type it takes.</summary>
    public List<(string File, XElement Element, Type ViewModel)> Placed { get; } = [];

    /// <summary>Each binding read whose data context is not known here (in a template, or with another source): its file and its text.</summary>
    public List<(string File, string Binding)> Unresolved { get; } = [];

    /// <summary>Each binding of the views and resource dictionaries that no view read here takes in (their data context is set in code): its file and its text.</summary>
    public List<(string File, string Binding)> Unread { get; } = [];

    /// <summary>Each binding step that names no public property of the type it reads, and each locator property missing.</summary>
    public HashSet<string> Faults { get; } = [];

    public void Dispose() => Context.Dispose();

    /// <summary>The paths bound on the view model type.</summary>
    public HashSet<string> Paths(Type viewModel) => Bound.GetValueOrDefault(viewModel)?.Select(b => b.Path).ToHashSet() ?? [];

    /// <summary>The types of OMS.dll (those whose base types are not here to read left out).</summary>
    public IEnumerable<Type> OmsTypes() => OmsTypes(Context);

    /// <summary>The types of OMS.dll, or of the assembly named, that the context reads (those whose base types are not here to read left out).</summary>
    public static IEnumerable<Type> OmsTypes(MetadataLoadContext context, string assembly = "OMS.dll")
    {
        try
        {
            return context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, assembly)).GetTypes();
        }
        catch (ReflectionTypeLoadException exception)
        {
            return exception.Types.OfType<Type>();
        }
    }

    /// <summary>A type's full name, a generic instance's as its definition's.</summary>
    public static string Definition(Type type) => (Try(() => type.IsGenericType ? type.GetGenericTypeDefinition() : type) ?? type).FullName ?? type.Name;

    /// <summary>Whether the type derives from the named class (by name, generic arity included: "ListViewModel`3").</summary>
    public static bool Derives(Type type, string name) => Chain(type).Any(t => t.Name == name);

    /// <summary>The type and its base types, as far as they can be read.</summary>
    public static IEnumerable<Type> Chain(Type type)
    {
        for (var next = type; next != null; next = Try(() => next.BaseType))
        {
            yield return next;
        }
    }

    /// <summary>The public instance property of that name on the type, its base types or its interfaces.</summary>
    public static PropertyInfo? Property(Type type, string name)
    {
        var types = new List<Type> { type };
        for (var index = 0; index < types.Count; index++)
        {
            var current = types[index];
            var property = Try(() => current.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).FirstOrDefault(p => p.Name == name));
            if (property != null)
            {
                return property;
            }

            types.AddRange(Try(() => current.IsInterface ? current.GetInterfaces() : new[] { current.BaseType! }.Where(b => b != null)) ?? []);
        }

        return null;
    }

    /// <summary>The path of a plain binding ("{Binding X}", "{Binding Path=X, Mode=TwoWay}"); null for another source or markup.</summary>
    public static string? PathOf(string binding)
    {
        var match = Regex.Match(binding, @"^\{Binding\s*(.*)\}$");
        if (!match.Success)
        {
            return null;
        }

        var arguments = Regex.Split(match.Groups[1].Value, @",(?![^{]*\})").Select(a => a.Trim()).ToList();
        if (arguments.Any(a => Regex.IsMatch(a, @"^(ElementName|RelativeSource|Source)\s*=")))
        {
            return null;
        }

        return arguments.FirstOrDefault(a => a.Length > 0 && !a.Contains('=')) ?? arguments.FirstOrDefault(a => a.StartsWith("Path="))?[5..] ?? "";
    }

    public static T? Try<T>(Func<T> read)
    {
        try
        {
            return read();
        }
        catch (Exception exception) when (exception is FileNotFoundException or TypeLoadException)
        {
            return default;
        }
    }

    /// <summary>Reads the element's bindings on its data context and its grid's row type (null where not known), then its children's.</summary>
    private void Read(string file, XElement element, Type? context, Type? row, bool isRoot = false)
    {
        _readFiles.Add(file);
        var dataContext = (string?)element.Attribute("DataContext");
        if (dataContext != null && !isRoot)
        {
            if (context != null && PathOf(dataContext) is { } nest)
            {
                Nests[context].Paths.Add(nest);
            }

            context = Static(file, element, dataContext)?.ViewModel ?? (PathOf(dataContext) is { } path && context != null ? Resolve(file, context, dataContext, path) : null);
            if (context != null && PathOf(dataContext) is not (null or "" or "."))
            {
                Placed.Add((file, element, context));
            }
        }

        if (context != null)
        {
            Nests.TryAdd(context, (file, []));
        }

        var column = element.Name.LocalName.EndsWith("Column");
        foreach (var attribute in element.Attributes().Where(a => a.Name.LocalName != "DataContext"))
        {
            var source = !column ? context : attribute.Name.LocalName.EndsWith("Binding") ? row : null;
            if ((source == null || PathOf(attribute.Value) == null) && attribute.Value.StartsWith("{Binding"))
            {
                Unresolved.Add((file, attribute.Value));
            }

            if (source != null && PathOf(attribute.Value) is { } path)
            {
                Add(source, (file, element, attribute.Name.LocalName, path));
                Resolve(file, source, attribute.Value, path);

                // A two-way input writes its value back to the property it binds, which WPF refuses where that cannot be set.
                var (dot, twoWay) = (path.LastIndexOf('.'), (Regex.IsMatch(attribute.Value, @"Mode=TwoWay\b") || TwoWay.Contains(attribute.Name.LocalName)
                    && element.Name.LocalName is not ("TextBlock" or "Run") && !(attribute.Name.LocalName == "SelectedItems" && element.Name.LocalName is "GridControl" or "TreeListControl")
                    && !Regex.IsMatch(attribute.Value, @"Mode=One(Way|Time)\b")) && !path.Contains('[') && !path.Contains('/'));
                if (twoWay && PathType(source, dot < 0 ? "" : path[..dot]) is { } owner && Property(owner, path[(dot + 1)..]) is { SetMethod: not { IsPublic: true } } readOnly)
                {
                    Faults.Add($"{file}: {attribute.Name.LocalName}=\"{attribute.Value}\": {owner.Name}.{readOnly.Name} cannot be set");
                }

                // A step of the path that reads a view model nests it here: the rest of the path is bound on it.
                var steps = path.Split('[', '/')[0].Split('.');
                for (var step = 1; step < steps.Length; step++)
                {
                    if (PathType(source, string.Join('.', steps[..step])) is { } through && Derives(through, "BaseViewModel"))
                    {
                        Add(through, (file, element, attribute.Name.LocalName, string.Join('.', steps[step..])));
                    }
                }
            }
        }

        // A grid's rows are the element type of its ItemsSource, or, for a collection view, the type of its SelectedItem.
        if (element.Attribute("ItemsSource") is { } items)
        {
            row = context != null && PathOf(items.Value) is { } path ? ElementType(PathType(context, path)) : null;
            row ??= context != null && PathOf((string?)element.Attribute("SelectedItem") ?? "") is { } selected ? PathType(context, selected) : null;
        }

        foreach (var child in element.Elements())
        {
            var name = child.Name.LocalName;
            var template = column || Templates.Contains(name) || name.EndsWith("Template") || name.EndsWith("Style") || name.EndsWith(".Resources");
            Read(file, child, template ? null : context, template ? null : row);
        }

        // A view nested in this one by its element, or added by its code-behind (AddToTab<T>, AddToGrid<T>), reads the same context.
        var clrNamespace = Regex.Match(element.Name.NamespaceName, "^clr-namespace:([^;]+)");
        var code = Path.Combine(_root, file + ".cs");
        var added = isRoot && File.Exists(code) ? Regex.Matches(File.ReadAllText(code), @"\.AddTo\w*<(\w+)>\(").Select(match => _viewFiles.FirstOrDefault(view => view.Key.EndsWith("." + match.Groups[1].Value)).Value) : [];
        var nestedViews = !isRoot && clrNamespace.Success ? [_viewFiles.GetValueOrDefault(clrNamespace.Groups[1].Value + "." + element.Name.LocalName)] : added;
        foreach (var nested in nestedViews.OfType<string>().Where(_ => context != null))
        {
            var view = XDocument.Load(Path.Combine(_root, nested), LoadOptions.SetLineInfo).Root!;
            if (view.Attribute("DataContext") == null && _read.Add($"{nested}|{context!.FullName}"))
            {
                Read(nested, view, context, null, true);
            }
        }
    }

    private void Add(Type context, (string File, XElement Element, string Attribute, string Path) binding)
    {
        if (!Bound.TryGetValue(context, out var bound))
        {
            Bound[context] = bound = [];
        }

        bound.Add(binding);
    }

    /// <summary>The type a path reads from the context; null where a step is not a property read here.</summary>
    public static Type? PathType(Type context, string path) => Steps(context, path, (_, _) => { });

    /// <summary>The type a binding's path reads from the context, each step that names no public property a fault.</summary>
    private Type? Resolve(string file, Type context, string binding, string path) =>
        Steps(context, path, (type, step) => Faults.Add($"{file}: {binding}: {type.Name} has no public property {step}"));

    /// <summary>The type a path reads, step by step; a step on a type read here that names no public property is missing.</summary>
    private static Type? Steps(Type context, string path, Action<Type, string> missing)
    {
        if (path is "" or ".")
        {
            return context;
        }

        if (path.StartsWith('(') || path.StartsWith('['))
        {
            return null;
        }

        Type? type = context;
        foreach (var step in path.Split('[', '/')[0].TrimEnd('.').Split('.'))
        {
            if (type == null || type.FullName == "System.Object" || type.IsGenericParameter)
            {
                return null;
            }

            var property = Property(type, step);
            if (property == null)
            {
                missing(type, step);
                return null;
            }

            type = Try(() => property.PropertyType);
        }

        return type;
    }

    /// <summary>The element type of a collection (its IEnumerable&lt;T&gt;'s T); null for another type or one not read here.</summary>
    public static Type? ElementType(Type? collection) => collection == null ? null
        : Chain(collection).Concat(Try(() => collection.GetInterfaces()) ?? []).Where(type => type.IsGenericType)
            .FirstOrDefault(type => Try(() => type.GetGenericTypeDefinition().FullName) == "System.Collections.Generic.IEnumerable`1")?.GetGenericArguments()[0];

    /// <summary>The locator and the type of its property that a DataContext="{x:Static prefix:Locator.Property}" names; a missing property is a fault.</summary>
    private (string Locator, Type ViewModel)? Static(string file, XElement element, string? dataContext)
    {
        var served = Regex.Match(dataContext ?? "", @"^\{x:Static (\w+):(\w+Locator)\.(\w+)\}$");
        var xmlNamespace = served.Success ? element.GetNamespaceOfPrefix(served.Groups[1].Value)?.NamespaceName : null;
        if (xmlNamespace == null || ClrType(file, xmlNamespace, served.Groups[2].Value) is not { } locator)
        {
            return null;
        }

        var property = Try(() => locator.GetProperty(served.Groups[3].Value, BindingFlags.Public | BindingFlags.Static));
        if (property == null)
        {
            Faults.Add($"{file}: {locator.Name} has no property {served.Groups[3].Value}");
        }

        return property != null && Try(() => property.PropertyType) is { } type ? (locator.Name, type) : null;
    }

    /// <summary>
    /// The type a XAML element name stands for under a clr-namespace mapping (without an assembly, the assembly of the
    /// view's part); null for the schema namespaces of WPF and the stand-ins.
    /// </summary>
    public Type? ClrType(string file, string xmlNamespace, string name)
    {
        var clr = Regex.Match(xmlNamespace, "^clr-namespace:([^;]+)(?:;assembly=(.+))?$");
        if (!clr.Success)
        {
            return null;
        }

        var assembly = Try(() => Context.LoadFromAssemblyName(clr.Groups[2].Success ? clr.Groups[2].Value : ViewJoinTests.PartAssembly(Path.Combine(_root, file.Split('/', '\\')[0]))));
        return Try(() => assembly?.GetType(clr.Groups[1].Value + "." + name));
    }
}
