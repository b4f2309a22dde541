using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each view that takes its view model from DependencyLocator is joined to it: the locator property stands,
/// each plain binding names a public property of the data context it reads (the view model, or the property a
/// nested element or view takes with DataContext="{Binding Property}"), and each command that the view model's
/// own class declares is bound in the view or in a view nested in it. The types are read from the built
/// assemblies' metadata, since loading the view models needs WPF.
/// </summary>
public class ViewJoinTests
{
    private static readonly string[] Templates = ["DataTemplate", "ControlTemplate", "HierarchicalDataTemplate", "ItemsPanelTemplate", "Style"];

    private readonly HashSet<string> _failures = [];
    private readonly HashSet<string> _checked = [];
    private readonly Dictionary<string, string> _viewFiles = [];

    [Fact]
    public void Locator_views_bind_members_that_stand_and_every_command_of_their_view_model()
    {
        var root = MainMenuTests.RepositoryRoot();
        var views = Directory.GetDirectories(root, "0*").SelectMany(part => Directory.GetFiles(Path.Combine(part, "src"), "*.xaml", SearchOption.AllDirectories));
        foreach (var file in views)
        {
            var name = Regex.Match(File.ReadAllText(file), "x:Class=\"([^\"]+)\"");
            if (name.Success)
            {
                _viewFiles[name.Groups[1].Value] = Path.GetRelativePath(root, file);
            }
        }

        var binaries = Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Concat(Directory.GetFiles(RuntimeEnvironment.GetRuntimeDirectory(), "*.dll"))
            .GroupBy(Path.GetFileName).Select(group => group.First());
        using var context = new MetadataLoadContext(new PathAssemblyResolver(binaries));
        var locator = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "OMS.dll")).GetType("OMS.Locators.DependencyLocator", true)!;

        // A view model's commands may be bound across the views that take it (a tab and a dialog over one editor),
        // or run by a handler of the view's code-behind.
        var boundByViewModel = new Dictionary<Type, (string File, HashSet<string> Bound)>();
        foreach (var file in _viewFiles.Values)
        {
            var view = XDocument.Load(Path.Combine(root, file)).Root!;
            var served = Regex.Match((string)view.Attribute("DataContext") ?? "", @"^\{x:Static \w+:DependencyLocator\.(\w+)\}$");
            if (!served.Success)
            {
                continue;
            }

            var property = locator.GetProperty(served.Groups[1].Value, BindingFlags.Public | BindingFlags.Static);
            if (property == null)
            {
                _failures.Add($"{file}: DependencyLocator has no property {served.Groups[1].Value}");
                continue;
            }

            var viewModel = property.PropertyType;
            if (!boundByViewModel.TryGetValue(viewModel, out var entry))
            {
                boundByViewModel[viewModel] = entry = (file, []);
            }

            CheckElement(file, view, viewModel, viewModel, entry.Bound, true);
            var codeBehind = Path.Combine(root, file + ".cs");
            if (File.Exists(codeBehind))
            {
                entry.Bound.UnionWith(Regex.Matches(File.ReadAllText(codeBehind), @"\.(\w+Command)\b").Select(m => m.Groups[1].Value));
            }
        }

        foreach (var (viewModel, (file, bound)) in boundByViewModel)
        {
            var commands = viewModel.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => p.Name.EndsWith("Command"));
            _failures.UnionWith(commands.Where(command => !bound.Contains(command.Name)).Select(command => $"{file}: {viewModel.Name}.{command.Name} is bound nowhere"));
        }

        Assert.NotEmpty(boundByViewModel);
        Assert.False(_failures.Count > 0, string.Join(Environment.NewLine, _failures));
    }

    private void CheckView(string file, Type context, Type viewModel, HashSet<string> bound)
    {
        var view = XDocument.Load(Path.Combine(MainMenuTests.RepositoryRoot(), file)).Root!;
        if (view.Attribute("DataContext") == null && _checked.Add($"{file}|{context.FullName}|{viewModel.FullName}"))
        {
            CheckElement(file, view, context, viewModel, bound, true);
        }
    }

    /// <summary>
    /// Checks the element's bindings against its data context (null where it is not known: inside templates and
    /// grid columns, or below a data context that is not a plain binding), then its children's.
    /// </summary>
    private void CheckElement(string file, XElement element, Type? context, Type viewModel, HashSet<string> bound, bool isRoot = false)
    {
        var dataContext = (string?)element.Attribute("DataContext");
        if (dataContext != null && !isRoot)
        {
            context = PathType(file, context, dataContext, viewModel, bound);
        }

        if (element.Name.LocalName.EndsWith("Column"))
        {
            context = null;
        }

        foreach (var attribute in element.Attributes().Where(a => a.Name.LocalName != "DataContext" && a.Value.StartsWith("{Binding")))
        {
            PathType(file, context, attribute.Value, viewModel, bound);
        }

        foreach (var child in element.Elements())
        {
            var name = child.Name.LocalName;
            var template = Templates.Contains(name) || name.EndsWith("Template") || name.EndsWith("Style") || name.EndsWith(".Resources");
            CheckElement(file, child, template ? null : context, viewModel, bound);
        }

        var nested = ViewFile(element);
        if (!isRoot && nested != null && context != null)
        {
            CheckView(nested, context, viewModel, bound);
        }
    }

    /// <summary>
    /// The type that a plain binding reads, checking each step of its path; null where the binding is not plain
    /// or its source is not known.
    /// </summary>
    private Type? PathType(string file, Type? context, string binding, Type viewModel, HashSet<string> bound)
    {
        var match = Regex.Match(binding, @"^\{Binding\s*(.*)\}$");
        if (context == null || !match.Success)
        {
            return null;
        }

        var arguments = Regex.Split(match.Groups[1].Value, @",(?![^{]*\})").Select(a => a.Trim()).ToList();
        if (arguments.Any(a => Regex.IsMatch(a, @"^(ElementName|RelativeSource|Source)\s*=")))
        {
            return null;
        }

        var path = arguments.FirstOrDefault(a => a.Length > 0 && !a.Contains('=')) ?? arguments.FirstOrDefault(a => a.StartsWith("Path="))?[5..];
        if (string.IsNullOrEmpty(path) || path == ".")
        {
            return context;
        }

        if (path.StartsWith('(') || path.StartsWith('['))
        {
            return null;
        }

        if (context == viewModel)
        {
            bound.Add(path.Split('.', '[')[0]);
        }

        var type = context;
        foreach (var step in path.Split('[', '/')[0].TrimEnd('.').Split('.'))
        {
            if (type == null || type.FullName == "System.Object" || type.IsGenericParameter)
            {
                return null;
            }

            var property = Property(type, step);
            if (property == null)
            {
                _failures.Add($"{file}: {binding}: {type.Name} has no public property {step}");
                return null;
            }

            type = TryGet(() => property.PropertyType);
        }

        return type;
    }

    private static PropertyInfo? Property(Type type, string name)
    {
        var types = new List<Type> { type };
        for (var index = 0; index < types.Count; index++)
        {
            var current = types[index];
            var property = TryGet(() => current.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).FirstOrDefault(p => p.Name == name));
            if (property != null)
            {
                return property;
            }

            types.AddRange(TryGet(() => current.IsInterface ? current.GetInterfaces() : new[] { current.BaseType! }.Where(b => b != null)) ?? []);
        }

        return null;
    }

    private string? ViewFile(XElement element)
    {
        var clrNamespace = Regex.Match(element.Name.NamespaceName, "^clr-namespace:([^;]+)");
        return clrNamespace.Success ? _viewFiles.GetValueOrDefault(clrNamespace.Groups[1].Value + "." + element.Name.LocalName) : null;
    }

    private static T? TryGet<T>(Func<T> read)
    {
        try
        {
            return read();
        }
        catch (Exception exception) when (exception is FileNotFoundException or TypeLoadException)
        {
            // A type of the WPF assemblies, which are not here to read: the path is not followed further.
            return default;
        }
    }
}
