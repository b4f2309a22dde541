using System.Resources;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each StaticResource key that a XAML file of the parts uses is defined in that file, in a dictionary it merges, or in
/// the dictionaries of its program's App.xaml; each dictionary and pack resource that the XAML or the code names
/// (/Assembly;component/…, pack://application:,,,/…) is built into the assembly it names; each key that the code looks up
/// by name (FindResource, TryFindResource, SetResourceReference) is defined in its program's App.xaml dictionaries or in
/// its own view. What is built is read from each assembly's .g.resources, "assembly;path" in lower case, a page under its
/// .xaml name. Each grid column shows something: the grid stand-in draws a column without a field name, a binding or a
/// cell template blank, and a cell template is bound to the cell's data, so each plain binding in it reads the row
/// through RowData.Row (or the cell's Row, Value or Column).
/// </summary>
public class XamlResourceTests
{
    private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

    private static readonly XNamespace Grid = "http://schemas.devexpress.com/winfx/2008/xaml/grid";

    /// <summary>Code that looks up keys no dictionary defines, by design.</summary>
    private static readonly Dictionary<string, string> LookUpsByDesign = new()
    {
        ["SaleOrderAllocationStatusCardControl.xaml.cs"] = "its footer templates; no view places the card (its data type declares no member)",
    };

    private readonly HashSet<string> _built = [];
    private readonly Dictionary<string, string> _files = [];

    [Fact]
    public void Grid_columns_show_a_field_or_a_template_bound_through_the_cell_row()
    {
        var root = MainMenuTests.RepositoryRoot();
        var failures = new List<string>();
        foreach (var file in ViewJoinTests.XamlFiles(root))
        {
            foreach (var column in XDocument.Load(file, LoadOptions.SetLineInfo).Descendants(Grid + "GridColumn"))
            {
                var where = $"{Path.GetRelativePath(root, file)}:{((IXmlLineInfo)column).LineNumber}: grid column";
                var template = column.Element(Grid + "GridColumn.CellTemplate");
                if (column.Attribute("FieldName") == null && column.Attribute("Binding") == null && column.Element(Grid + "GridColumn.Binding") == null && template == null)
                {
                    failures.Add($"{where} has no FieldName, Binding or CellTemplate, so it draws blank");
                }

                var bindings = template?.Descendants().SelectMany(e => e.Attributes()).Select(a => a.Value).Where(v => v.StartsWith("{Binding")) ?? [];
                failures.AddRange(bindings
                    .Where(b => !Regex.IsMatch(b, @"(ElementName|RelativeSource|Source)\s*=") && !Regex.IsMatch(b, @"^\{Binding\s+(Path=)?(RowData\.Row|Row|Value|Column)\b"))
                    .Select(b => $"{where}: {b} does not read the cell's row"));
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// An element that a code-behind looks for by its name (FindName, GetTemplateChild, or a child whose Name it compares,
    /// as the pay on account dialog finds each row's AmountTextBlock) is named in its view; else the code finds nothing.
    /// </summary>
    [Fact]
    public void An_element_that_a_code_behind_finds_by_name_is_named_in_its_view()
    {
        var failures = ViewJoinTests.XamlFiles(MainMenuTests.RepositoryRoot()).Where(file => File.Exists(file + ".cs"))
            .SelectMany(file => Regex.Matches(File.ReadAllText(file + ".cs"), @"(?:\.Name\s*==\s*|FindName\(|GetTemplateChild\()""(\w+)""").Select(match => match.Groups[1].Value)
                .Where(name => !Regex.IsMatch(File.ReadAllText(file), $@"\bName=""{name}""")).Select(name => $"{Path.GetFileName(file)}.cs looks for {name}, which its view does not name"))
            .Distinct().ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    [Fact]
    public void Views_and_code_find_the_resources_they_look_up_and_every_resource_they_name_is_built()
    {
        var root = MainMenuTests.RepositoryRoot();
        var assemblies = MainMenuTests.Parts(root).ToDictionary(Path.GetFileName, ViewJoinTests.PartAssembly);
        using var context = ViewJoinTests.MetadataContext();
        foreach (var assembly in assemblies.Values.Where(a => File.Exists(Path.Combine(AppContext.BaseDirectory, a + ".dll"))))
        {
            using var stream = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, assembly + ".dll")).GetManifestResourceStream(assembly + ".g.resources");
            for (var entry = stream == null ? null : new ResourceReader(stream).GetEnumerator(); entry?.MoveNext() == true;)
            {
                _built.Add($"{assembly};{entry.Key}".ToLowerInvariant().Replace(".baml", ".xaml"));
            }
        }

        // A file's place in its assembly: its path in the part; App.xaml is not a page.
        var programs = new Dictionary<string, string>();
        foreach (var file in ViewJoinTests.XamlFiles(root))
        {
            var path = Path.GetRelativePath(root, file).Replace('\\', '/').Split('/', 2);
            var places = new[] { path[1] }.Select(p => $"{assemblies[path[0]]};{p}".ToLowerInvariant());
            var key = Path.GetFileName(file) == "App.xaml" ? places.Last() : places.FirstOrDefault(_built.Contains);
            if (key != null)
            {
                _files[key] = file;
            }

            if (Path.GetFileName(file) == "App.xaml")
            {
                programs[path[0]] = key!;
            }
        }

        var failures = new List<string>();
        foreach (var (key, file) in _files)
        {
            var part = Path.GetRelativePath(root, file).Split('/', '\\')[0];
            var document = XDocument.Load(file);
            var named = document.Descendants().SelectMany(e => e.Attributes())
                .Where(a => (a.Name == "Source" && a.Parent!.Name.LocalName == "ResourceDictionary") || a.Value.Contains(";component/") || a.Value.StartsWith("pack://"));
            failures.AddRange(named.Where(a => !_built.Contains(Resolve(a.Value, key))).Select(a => $"{file}: {a.Value} is not built"));

            var defined = Keys(key, []).Concat(Keys(programs.GetValueOrDefault(part, programs["OMS"]), [])).ToHashSet();
            var used = document.Descendants().SelectMany(e => e.Attributes()
                .SelectMany(a => Regex.Matches(a.Value, @"\{StaticResource\s+(?:ResourceKey=)?([^{}\s,]+)\s*\}").Select(m => m.Groups[1].Value))
                .Append(e.Name.LocalName == "StaticResource" ? (string?)e.Attribute("ResourceKey") ?? "" : ""));
            failures.AddRange(used.Where(k => k.Length > 0 && !defined.Contains(k)).Distinct().Select(k => $"{file}: StaticResource {k} is defined nowhere it can be found"));
        }

        var listed = new HashSet<string>();
        foreach (var (part, assembly) in assemblies)
        {
            var program = Keys(programs.GetValueOrDefault(part, programs["OMS"]), []).ToHashSet();
            foreach (var code in MainMenuTests.SourceFiles(Path.Combine(root, part), "*.cs"))
            {
                var view = _files.FirstOrDefault(f => f.Value == code[..^3]).Key;
                var keys = Regex.Matches(File.ReadAllText(code), @"\b(?:FindResource|TryFindResource|SetResourceReference)\((?:[^,()]+,\s*)?""([^""]+)""\)")
                    .Select(m => m.Groups[1].Value).Where(k => !program.Contains(k) && (view == null || !Keys(view, []).Contains(k)));
                var missing = keys.Distinct().Select(k => $"{code}: resource {k} is defined nowhere it can be found").ToList();
                if (missing.Count > 0 && LookUpsByDesign.ContainsKey(Path.GetFileName(code)))
                {
                    listed.Add(Path.GetFileName(code));
                }
                else
                {
                    failures.AddRange(missing);
                }

                var uris = Regex.Matches(File.ReadAllText(code), @"""((?:pack://application:,,,)?/[\w.]+;component/[^""]*|pack://application:,,,/[^""]*)""");
                failures.AddRange(uris.Select(u => (Uri: u.Groups[1].Value, Place: Resolve(u.Groups[1].Value, assembly + ";")))
                    .Where(u => u.Place.EndsWith('/') ? !_built.Any(b => b.StartsWith(u.Place)) : !_built.Contains(u.Place))
                    .Select(u => $"{code}: {u.Uri} is not built"));
            }
        }

        // A listed file that no longer fails is reported, so that each one met leaves its list.
        failures.AddRange(LookUpsByDesign.Keys.Except(listed).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.NotEmpty(_files);
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A control whose own XAML sizes its root by one of its properties (Width="{Binding ElementName=Control, Path=Size}")
    /// is given that property where a view places it; left at its default of 0 it is laid out at 0×0 and shows nothing.
    /// </summary>
    [Fact]
    public void A_control_sized_by_its_own_property_is_given_it_where_it_is_placed()
    {
        var files = ViewJoinTests.XamlFiles(MainMenuTests.RepositoryRoot()).ToDictionary(f => f, f => XDocument.Load(f, LoadOptions.SetLineInfo));
        var sized = files.Values.Select(d => d.Root!).Where(r => r.Attribute(Xaml + "Class") != null).SelectMany(r => r.Attributes().Where(a => a.Name == "Width" || a.Name == "Height")
                .Select(a => Regex.Match(a.Value, $@"^\{{Binding (?:ElementName={r.Attribute(Xaml + "Name")?.Value}, Path=(\w+)|(?:Path=)?(\w+), ElementName={r.Attribute(Xaml + "Name")?.Value})\}}$"))
                .Where(m => m.Success).Select(m => (Control: r.Attribute(Xaml + "Class")!.Value.Split('.').Last(), Property: m.Groups[1].Value + m.Groups[2].Value))).ToHashSet();
        var failures = files.SelectMany(f => f.Value.Descendants().SelectMany(e => sized.Where(s => e.Name.LocalName == s.Control && e.Attribute(s.Property) == null)
            .Select(s => $"{f.Key}:{((IXmlLineInfo)e).LineNumber}: {s.Control} is placed without its {s.Property}, which sizes it"))).ToList();

        Assert.NotEmpty(sized);
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// An animation that a view's code-behind starts over a path through an element's transform
    /// ("(Canvas.RenderTransform).(RotateTransform.Angle)") finds that transform on the element in the view: the
    /// storyboard throws as soon as it begins otherwise (the work order job list's loading panel, on load and Refresh).
    /// </summary>
    [Fact]
    public void An_animation_that_a_view_starts_finds_the_transform_its_path_names()
    {
        var paths = ViewJoinTests.XamlFiles(MainMenuTests.RepositoryRoot()).Where(f => File.Exists(f + ".cs"))
            .SelectMany(f => Regex.Matches(File.ReadAllText(f + ".cs"), @"PropertyPath\(""\((\w+)\.(\w+Transform)\)\.\((\w+)\.\w+\)""\)").Select(m => (File: f, Match: m))).ToList();
        var failures = paths.Where(p => !XDocument.Load(p.File).Descendants().Any(e => e.Name.LocalName == $"{p.Match.Groups[1].Value}.{p.Match.Groups[2].Value}"
                && e.Elements().Any(t => t.Name.LocalName == p.Match.Groups[3].Value)))
            .Select(p => $"{p.File}: {p.Match.Value} names a {p.Match.Groups[3].Value} that no {p.Match.Groups[1].Value}.{p.Match.Groups[2].Value} of the view holds").ToList();

        Assert.NotEmpty(paths);
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>The place a URI names, as seen from the XAML file at the given place ("assembly;path").</summary>
    private static string Resolve(string uri, string from)
    {
        var absolute = Regex.Match(uri, "^(?:pack://application:,,,)?/(?:([\\w.]+);component/)?(.*)$");
        var assembly = absolute.Groups[1].Success ? absolute.Groups[1].Value : from[..from.IndexOf(';')];
        var path = absolute.Success ? absolute.Groups[2].Value : Path.GetFullPath(Path.Combine("/" + Path.GetDirectoryName(from[(from.IndexOf(';') + 1)..]), uri))[1..];
        return $"{assembly};{path}".ToLowerInvariant();
    }

    /// <summary>The keys that the file at the place defines, with those of the dictionaries it merges.</summary>
    private IEnumerable<string> Keys(string place, HashSet<string> seen)
    {
        if (!seen.Add(place) || !_files.TryGetValue(place, out var file))
        {
            return [];
        }

        var document = XDocument.Load(file);
        var merged = document.Descendants().Where(e => e.Name.LocalName == "ResourceDictionary").Select(e => (string?)e.Attribute("Source")).OfType<string>();
        return document.Descendants().Select(e => (string?)e.Attribute(Xaml + "Key")).OfType<string>()
            .Concat(merged.SelectMany(source => Keys(Resolve(source, place), seen)));
    }
}
