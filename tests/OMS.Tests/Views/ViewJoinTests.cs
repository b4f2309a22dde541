using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each view that takes its view model from DependencyLocator is joined to it: the locator property stands,
/// each plain binding names a public property of the data context it reads (the view model, or the property a
/// nested element or view takes with DataContext="{Binding Property}"), and each command that the view model's
/// own class declares is bound in the view or in a view nested in it. Where a command binding hands its command
/// an element by name or an ancestor by type, that element or ancestor is of the type the command takes. The types
/// are read from the built assemblies' metadata, since loading the view models needs WPF.
/// </summary>
public class ViewJoinTests
{
    private static readonly string[] Templates = ["DataTemplate", "ControlTemplate", "HierarchicalDataTemplate", "ItemsPanelTemplate", "Style"];

    private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

    private readonly HashSet<string> _failures = [];
    private readonly Dictionary<Type, (string File, HashSet<string> Bound)> _boundByViewModel = [];
    private readonly HashSet<string> _checked = [];
    private readonly Dictionary<string, string> _viewFiles = [];
    private readonly Dictionary<Module, Dictionary<int, MethodBase>> _methodsByToken = [];
    private MetadataLoadContext _context = null!;

    /// <summary>Each plain binding's path on the data context it reads, as "Namespace.Type:Path".</summary>
    internal HashSet<string> Bindings { get; } = [];

    [Fact]
    public void Locator_views_bind_members_that_stand_and_every_command_of_their_view_model()
    {
        using var context = ReadViews();
        foreach (var (viewModel, (file, bound)) in _boundByViewModel)
        {
            var commands = viewModel.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => p.Name.EndsWith("Command"));
            _failures.UnionWith(commands.Where(command => !bound.Contains(command.Name)).Select(command => $"{file}: {viewModel.Name}.{command.Name} is bound nowhere"));
        }

        Assert.NotEmpty(_boundByViewModel);
        Assert.False(_failures.Count > 0, string.Join(Environment.NewLine, _failures));
    }

    /// <summary>
    /// Reads each view that takes its view model from DependencyLocator, and the views nested in it, into the failures,
    /// the members bound on each view model and the bindings; their types read until the context returned is disposed.
    /// </summary>
    internal MetadataLoadContext ReadViews()
    {
        var root = MainMenuTests.RepositoryRoot();
        foreach (var file in XamlFiles(root))
        {
            var name = Regex.Match(File.ReadAllText(file), "x:Class=\"([^\"]+)\"");
            if (name.Success)
            {
                _viewFiles[name.Groups[1].Value] = Path.GetRelativePath(root, file);
            }
        }

        var context = MetadataContext();
        _context = context;
        var locator = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "OMS.dll")).GetType("OMS.Locators.DependencyLocator", true)!;

        // A view model's commands may be bound across the views that take it (a tab and a dialog over one editor),
        // or run by a handler of the view's code-behind.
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
            if (!_boundByViewModel.TryGetValue(viewModel, out var entry))
            {
                _boundByViewModel[viewModel] = entry = (file, []);
            }

            CheckElement(file, view, viewModel, viewModel, entry.Bound, true);
            var codeBehind = Path.Combine(root, file + ".cs");
            if (File.Exists(codeBehind))
            {
                entry.Bound.UnionWith(Regex.Matches(File.ReadAllText(codeBehind), @"\.(\w+Command)\b").Select(m => m.Groups[1].Value));
            }
        }

        return context;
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

        CheckCommandParameter(file, element, context);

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

        Bindings.Add($"{context.FullName}:{path}");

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

    /// <summary>
    /// Where the element's command binding hands an element by name ({Binding ElementName=X}) or an ancestor by type
    /// ({Binding RelativeSource={RelativeSource AncestorType=T}}), that element's or ancestor's type is assignable to
    /// the parameter type of the command. Types that are not read here (WPF's own, the stand-ins mapped by schema)
    /// are not checked.
    /// </summary>
    private void CheckCommandParameter(string file, XElement element, Type? context)
    {
        var command = (string?)element.Attribute("Command");
        var parameter = (string?)element.Attribute("CommandParameter");
        var path = Regex.Match(command ?? "", @"^\{Binding\s+(?:Path=)?([\w.]+)\s*\}$");
        if (context == null || parameter == null || !path.Success)
        {
            return;
        }

        PropertyInfo? property = null;
        var type = context;
        foreach (var step in path.Groups[1].Value.Split('.'))
        {
            property = type == null ? null : Property(type, step);
            if (property == null)
            {
                return;
            }

            type = TryGet(() => property.PropertyType);
        }

        var parameterType = CommandParameterType(property!);
        var handed = HandedType(file, element, parameter);
        if (parameterType != null && handed != null && IsAssignable(parameterType, handed) == false)
        {
            _failures.Add($"{file}: {command} takes a {parameterType.Name}, but CommandParameter=\"{parameter}\" hands it a {handed.Name}");
        }
    }

    /// <summary>
    /// Whether the handed type is the parameter type or derives from it; null where that rests on types not read here.
    /// WPF's own types are not here, so the walk up the handed type's classes ends at the first of them: no WPF class
    /// derives from a class of the parts, but it may implement an interface that is asked for.
    /// </summary>
    private static bool? IsAssignable(Type parameterType, Type handed)
    {
        for (var type = handed; type != null;)
        {
            if (type.Equals(parameterType) || parameterType.FullName == "System.Object")
            {
                return true;
            }

            if (parameterType.IsInterface && TryGet(() => type.GetInterfaces()) is { } interfaces)
            {
                return interfaces.Contains(parameterType);
            }

            var current = type;
            try
            {
                type = current.BaseType;
            }
            catch (FileNotFoundException)
            {
                return parameterType.IsInterface ? null : false;
            }
        }

        return false;
    }

    /// <summary>
    /// The parameter type of the command a property holds: the type argument of a DelegateCommand&lt;T&gt; or
    /// AsyncDelegateCommand&lt;T&gt;, or, for a property declared as the plain DelegateCommand, the parameter of the
    /// method that its getter hands to the command; null for a command without a parameter.
    /// </summary>
    private Type? CommandParameterType(PropertyInfo property)
    {
        for (var type = TryGet(() => property.PropertyType); type != null; type = TryGet(() => type.BaseType))
        {
            if (type.IsGenericType && type.Namespace == "MireDex.Client.Commands")
            {
                return type.GetGenericArguments()[0];
            }
        }

        var getter = property.GetMethod;
        var il = getter == null ? null : TryGet(() => getter.GetMethodBody()?.GetILAsByteArray());
        if (il == null)
        {
            return null;
        }

        var methods = MethodsByToken(getter!.Module);
        var handler = FunctionTokens(il).Select(token => methods.GetValueOrDefault(token)).FirstOrDefault(method => method != null);
        var parameters = handler == null ? null : TryGet(() => handler.GetParameters());
        return parameters?.Length == 1 ? TryGet(() => parameters[0].ParameterType) : null;
    }

    /// <summary>
    /// The type of the element that a CommandParameter binding hands over: the named element of the view (the view's
    /// own class for its root) or the ancestor type named; null where it is another binding or a type not read here.
    /// </summary>
    private Type? HandedType(string file, XElement element, string parameter)
    {
        var byName = Regex.Match(parameter, @"^\{Binding ElementName=(\w+)\}$");
        if (byName.Success)
        {
            var named = element.Document!.Root!.DescendantsAndSelf()
                .FirstOrDefault(e => ((string?)e.Attribute(Xaml + "Name") ?? (string?)e.Attribute("Name")) == byName.Groups[1].Value);
            if (named?.Attribute(Xaml + "Class") is { } viewClass)
            {
                return ClrType(file, "clr-namespace:" + viewClass.Value[..viewClass.Value.LastIndexOf('.')], viewClass.Value[(viewClass.Value.LastIndexOf('.') + 1)..]);
            }

            return named == null ? null : ClrType(file, named.Name.NamespaceName, named.Name.LocalName);
        }

        var byAncestor = Regex.Match(parameter, @"^\{Binding RelativeSource=\{RelativeSource AncestorType=(?:\{x:Type )?(?:(\w+):)?(\w+)\}+$");
        if (byAncestor.Success)
        {
            var xmlNamespace = byAncestor.Groups[1].Success ? element.GetNamespaceOfPrefix(byAncestor.Groups[1].Value) : element.GetDefaultNamespace();
            return xmlNamespace == null ? null : ClrType(file, xmlNamespace.NamespaceName, byAncestor.Groups[2].Value);
        }

        return null;
    }

    /// <summary>
    /// The type a XAML element name stands for under a clr-namespace mapping (without an assembly, the assembly of
    /// the view's part); null for the schema namespaces of WPF and the stand-ins.
    /// </summary>
    private Type? ClrType(string file, string xmlNamespace, string name)
    {
        var clr = Regex.Match(xmlNamespace, "^clr-namespace:([^;]+)(?:;assembly=(.+))?$");
        if (!clr.Success)
        {
            return null;
        }

        var assemblyName = clr.Groups[2].Success ? clr.Groups[2].Value : PartAssembly(Path.Combine(MainMenuTests.RepositoryRoot(), file.Split('/', '\\')[0]));
        var assembly = TryGet(() => _context.LoadFromAssemblyName(assemblyName));
        return assembly == null ? null : TryGet(() => assembly.GetType(clr.Groups[1].Value + "." + name));
    }

    /// <summary>
    /// The methods and constructors that a module defines, by metadata token, for the ldftn tokens of its IL.
    /// </summary>
    private Dictionary<int, MethodBase> MethodsByToken(Module module)
    {
        if (!_methodsByToken.TryGetValue(module, out var methods))
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            methods = (TryGet(() => module.GetTypes()) ?? [])
                .SelectMany(type => (TryGet(() => type.GetMethods(all)) ?? []).Cast<MethodBase>().Concat(TryGet(() => type.GetConstructors(all)) ?? []))
                .GroupBy(method => method.MetadataToken).ToDictionary(group => group.Key, group => group.First());
            _methodsByToken[module] = methods;
        }

        return methods;
    }

    /// <summary>
    /// The tokens of the methods that an IL body loads as delegates (ldftn, ldvirtftn), in order.
    /// </summary>
    private static IEnumerable<int> FunctionTokens(byte[] il) => OMS.Tests.Program.ContainerChainTests.Instructions(il)
        .Where(instruction => instruction.Code == OpCodes.Ldftn || instruction.Code == OpCodes.Ldvirtftn).Select(instruction => instruction.Token);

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

    /// <summary>The XAML files of the parts.</summary>
    internal static IEnumerable<string> XamlFiles(string root) =>
        Directory.GetDirectories(root, "0*").SelectMany(part => Directory.GetFiles(Path.Combine(part, "src"), "*.xaml", SearchOption.AllDirectories));

    /// <summary>A part's project is named after its assembly; the WPF build's temporary project beside it is not the part's.</summary>
    internal static string PartAssembly(string part) =>
        Path.GetFileNameWithoutExtension(Directory.GetFiles(part, "*.csproj").Single(project => !project.Contains("_wpftmp")));

    /// <summary>A context that reads the built assemblies and the runtime's.</summary>
    internal static MetadataLoadContext MetadataContext() => new(new PathAssemblyResolver(Directory.GetFiles(AppContext.BaseDirectory, "*.dll")
        .Concat(Directory.GetFiles(RuntimeEnvironment.GetRuntimeDirectory(), "*.dll")).GroupBy(Path.GetFileName).Select(group => group.First())));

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
