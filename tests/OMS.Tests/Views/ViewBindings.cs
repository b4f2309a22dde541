using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace OMS.Tests.Views;

/// <summary>
/// The plain bindings of the views, by the view model type they read: each view whose root takes its view model from
/// a locator (DependencyLocator, ScheduleDependencyLocator, QuotingDependencyLocator…), the elements below it that take
/// a property of it with DataContext="{Binding Property}", and the views nested in them, as ViewJoinTests reads them; a
/// binding whose path steps through a view model ("{Binding Panel.Items}") is bound on that view model too.
/// Inside templates and columns the data context is a row, not known here: such bindings are kept with the element,
/// so a test can read a grid's columns from the element that binds its ItemsSource. Types are read from metadata.
/// </summary>
internal sealed class ViewBindings : IDisposable
{
    private static readonly string[] Templates = ["DataTemplate", "ControlTemplate", "HierarchicalDataTemplate", "ItemsPanelTemplate", "Style"];

    private readonly string _root = MainMenuTests.RepositoryRoot();
    private readonly Dictionary<string, string> _viewFiles = [];
    private readonly HashSet<string> _read = [];

    public ViewBindings()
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
            if (Static(file, view, (string?)view.Attribute("DataContext")) is { } viewModel)
            {
                Read(file, view, viewModel, true);
            }
        }
    }

    public MetadataLoadContext Context { get; }

    public Assembly Oms { get; }

    /// <summary>Each plain binding on a view model type: the file, the element and attribute that hold it, and its path.</summary>
    public Dictionary<Type, List<(string File, XElement Element, string Attribute, string Path)>> Bound { get; } = [];

    public void Dispose() => Context.Dispose();

    /// <summary>The paths bound on the view model type.</summary>
    public HashSet<string> Paths(Type viewModel) => Bound.GetValueOrDefault(viewModel)?.Select(b => b.Path).ToHashSet() ?? [];

    /// <summary>The types of OMS.dll (those whose base types are not here to read left out).</summary>
    public IEnumerable<Type> OmsTypes()
    {
        try
        {
            return Oms.GetTypes();
        }
        catch (ReflectionTypeLoadException exception)
        {
            return exception.Types.OfType<Type>();
        }
    }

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

    private void Read(string file, XElement element, Type? context, bool isRoot = false)
    {
        var dataContext = (string?)element.Attribute("DataContext");
        if (dataContext != null && !isRoot)
        {
            context = Static(file, element, dataContext) ?? (PathOf(dataContext) is { } path && context != null ? PathType(context, path) : null);
        }

        foreach (var attribute in element.Attributes().Where(a => a.Name.LocalName != "DataContext"))
        {
            if (context != null && PathOf(attribute.Value) is { } path)
            {
                if (!Bound.TryGetValue(context, out var bound))
                {
                    Bound[context] = bound = [];
                }

                bound.Add((file, element, attribute.Name.LocalName, path));

                // A step of the path that reads a view model nests it here: the rest of the path is bound on it.
                var steps = path.Split('[', '/')[0].Split('.');
                for (var step = 1; step < steps.Length; step++)
                {
                    if (PathType(context, string.Join('.', steps[..step])) is { } through && Derives(through, "BaseViewModel"))
                    {
                        if (!Bound.TryGetValue(through, out var nestedBound))
                        {
                            Bound[through] = nestedBound = [];
                        }

                        nestedBound.Add((file, element, attribute.Name.LocalName, string.Join('.', steps[step..])));
                    }
                }
            }
        }

        var rowContext = element.Name.LocalName.EndsWith("Column") ? null : context;
        foreach (var child in element.Elements())
        {
            var name = child.Name.LocalName;
            var template = Templates.Contains(name) || name.EndsWith("Template") || name.EndsWith("Style") || name.EndsWith(".Resources");
            Read(file, child, template ? null : rowContext, false);
        }

        var clrNamespace = Regex.Match(element.Name.NamespaceName, "^clr-namespace:([^;]+)");
        if (!isRoot && context != null && clrNamespace.Success && _viewFiles.GetValueOrDefault(clrNamespace.Groups[1].Value + "." + element.Name.LocalName) is { } nested)
        {
            var view = XDocument.Load(Path.Combine(_root, nested), LoadOptions.SetLineInfo).Root!;
            if (view.Attribute("DataContext") == null && _read.Add($"{nested}|{context.FullName}"))
            {
                Read(nested, view, context, true);
            }
        }
    }

    /// <summary>The type a path reads from the context; null where a step is not a property read here.</summary>
    public static Type? PathType(Type context, string path)
    {
        if (path is "" or "." )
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
            var property = type == null || type.IsGenericParameter ? null : Property(type, step);
            type = property == null ? null : Try(() => property.PropertyType);
        }

        return type;
    }

    /// <summary>The type of a locator property that a DataContext="{x:Static prefix:Locator.Property}" names.</summary>
    private Type? Static(string file, XElement element, string? dataContext)
    {
        var served = Regex.Match(dataContext ?? "", @"^\{x:Static (\w+):(\w+Locator)\.(\w+)\}$");
        var xmlNamespace = served.Success ? element.GetNamespaceOfPrefix(served.Groups[1].Value)?.NamespaceName : null;
        var clr = Regex.Match(xmlNamespace ?? "", "^clr-namespace:([^;]+)(?:;assembly=(.+))?$");
        if (!clr.Success)
        {
            return null;
        }

        var assembly = Try(() => Context.LoadFromAssemblyName(clr.Groups[2].Success ? clr.Groups[2].Value : ViewJoinTests.PartAssembly(Path.Combine(_root, file.Split('/', '\\')[0]))));
        var locator = Try(() => assembly?.GetType(clr.Groups[1].Value + "." + served.Groups[2].Value));
        var property = Try(() => locator?.GetProperty(served.Groups[3].Value, BindingFlags.Public | BindingFlags.Static));
        return property == null ? null : Try(() => property.PropertyType);
    }
}
