using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each property of OMS.dll that carries a validation rule ([RequiredRule], [StringLengthRule] and the other
/// …Rule attributes) sets its value through a SetProperty on this object whose first expression names the property
/// (the forms that ValidationViewModel overrides), or through a method of its class that it calls on this and that
/// does: that SetProperty re-validates the property and raises CanExecuteChanged; a plain setter or
/// SetProperty(ref field, value) does neither, so a command that checks the errors never comes on; one that a grid which
/// generates its columns shows as an input has a setter, or the grid's cell takes nothing. No view writes a
/// ruled property's value through Model.… past the property and its rule. Read from OMS.dll's metadata and the
/// setters' IL (MethodCalls), and from the views as ViewBindings reads them, since loading the view models needs WPF.
/// </summary>
public class RuledPropertyTests
{
    private static readonly object This = new();

    /// <summary>
    /// Ruled inputs of a grid that generates its columns which have no setter yet, as "Type.Property", with the reason
    /// (README, "Known limitations"); each one given a setter leaves this list.
    /// </summary>
    private static readonly Dictionary<string, string> NoSetterYet = new()
    {
        ["CreateProductionMarkeredRequestViewModel.SelectedMarkerName"] = "the markered request row's marker name, shown as text and written by the marker pick (SelectedMarker), which sends the marker itself",
        ["WorkOrderProductionFlowItemViewModel.Index"] = "the work order production flow step's index, which comes with the step from the production line; a step added by Add production flow stays an empty row that the save leaves out",
        ["WorkOrderProductionFlowItemViewModel.Name"] = "the work order production flow step's name, which comes with the step from the production line; a step added by Add production flow stays an empty row that the save leaves out",
        ["WorkOrderProductionFlowItemViewModel.ShortName"] = "the work order production flow step's short name, which comes with the step from the production line; a step added by Add production flow stays an empty row that the save leaves out",
    };

    [Fact]
    public void Every_ruled_property_sets_its_value_through_SetProperty()
    {
        using var views = new ViewBindings();
        var bindings = views.Bound.SelectMany(entry => entry.Value.Select(binding => $"{entry.Key.FullName}:{binding.Path}")).ToHashSet();
        // A grid that generates its columns shows each property of its rows as an input, which a ruled one with no setter refuses.
        var inputs = ListRuleTests.Generated(views).SelectMany(ViewBindings.Chain).Select(ViewBindings.Definition).ToHashSet();
        using var calls = new MethodCalls();
        var reader = calls.Reader;
        var (plain, setterless) = (new List<string>(), new HashSet<string>());
        foreach (var typeHandle in reader.TypeDefinitions)
        {
            var type = reader.GetTypeDefinition(typeHandle);
            foreach (var property in type.GetProperties().Select(reader.GetPropertyDefinition))
            {
                var (name, setter) = (reader.GetString(property.Name), property.GetAccessors().Setter);
                var fullName = $"{reader.GetString(type.Namespace)}.{reader.GetString(type.Name)}";
                if (property.GetCustomAttributes().Any(a => AttributeName(reader, a).EndsWith("RuleAttribute"))
                    && (bindings.Contains($"{fullName}:Model.{name}") || setter.IsNil && inputs.Contains(fullName)
                        || !setter.IsNil && !Validates(calls, setter, [This], typeHandle, "get_" + name, [])))
                {
                    plain.Add($"{reader.GetString(type.Name)}.{name}");
                    setterless.UnionWith(setter.IsNil ? [$"{reader.GetString(type.Name)}.{name}"] : []);
                }
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = plain.Where(key => !NoSetterYet.ContainsKey(key)).Select(key => key + (setterless.Contains(key) ? " has no setter, and a grid that generates its columns shows it as an input" : "")).Concat(NoSetterYet.Keys.Except(plain).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A view binds a ruled property, not the model field under it: where a ruled property's getter reads Model.X (get_Model,
    /// then get_X), an input of a view (Text, SelectedItem, SelectedValue, IsChecked, EditValue, SelectedDate) that binds Model.X
    /// on that view model, or on one derived from it, writes past the rule, which then never re-validates.
    /// </summary>
    [Fact]
    public void A_view_binds_a_ruled_property_not_the_model_field_under_it()
    {
        using var views = new ViewBindings();
        using var calls = new MethodCalls();
        var reader = calls.Reader;
        var under = new Dictionary<(string Type, string Path), string>();
        foreach (var typeHandle in reader.TypeDefinitions)
        {
            var type = reader.GetTypeDefinition(typeHandle);
            foreach (var property in type.GetProperties().Select(reader.GetPropertyDefinition).Where(p => !p.GetAccessors().Getter.IsNil && p.GetCustomAttributes().Any(a => AttributeName(reader, a).EndsWith("RuleAttribute"))))
            {
                var read = calls.Calls(property.GetAccessors().Getter).Select(call => call.Name).ToList();
                foreach (var step in Enumerable.Range(1, Math.Max(0, read.Count - 1)).Where(step => read[step - 1] == "get_Model" && read[step].StartsWith("get_")))
                {
                    under.TryAdd(($"{reader.GetString(type.Namespace)}.{reader.GetString(type.Name)}", "Model." + read[step][4..]), $"{reader.GetString(type.Name)}.{reader.GetString(property.Name)}");
                }
            }
        }

        string[] inputs = ["Text", "SelectedItem", "SelectedValue", "IsChecked", "EditValue", "SelectedDate"];
        var failing = new SortedDictionary<string, string>();
        foreach (var (type, bound) in views.Bound)
        {
            foreach (var binding in bound.Where(binding => inputs.Contains(binding.Attribute) && binding.Element.Name.LocalName is not ("TextBlock" or "Run")))
            {
                foreach (var ruled in ViewBindings.Chain(type).Select(at => under.GetValueOrDefault((ViewBindings.Definition(at), binding.Path))).OfType<string>())
                {
                    failing.TryAdd(ruled, $"{ruled}: {binding.File} binds {binding.Path} past it");
                }
            }
        }

        var failures = failing.Values.ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }


    /// <summary>
    /// A dialog's rows take what their rules ask for: each property with a validation rule and a public setter of the rows
    /// (view models) of a list or grid that a dialog (BaseDialogContent) shows is bound by an input of it: a column that is
    /// not read-only, a cell template's input, a column the grid generates, or an input bound to the selected row
    /// (SelectedItem.X on the grid by its name, or in an element that takes the selected row as its data context). A binding
    /// that only shows (a TextBlock, Mode=OneWay) is no input. Else a row that its rule requires never validates, and the
    /// dialog's Save or Apply stays off (the receive transfer's location, the grade of damage's type and qty).
    /// </summary>
    [Fact]
    public void A_ruled_property_of_a_dialogs_rows_is_bound_by_an_input()
    {
        using var views = new ViewBindings();
        static bool Input(XElement element, string value) => element.Name.LocalName is not ("TextBlock" or "Run") && !Regex.IsMatch(value, @"Mode=One(Way|Time)\b")
            && !element.AncestorsAndSelf().Any(e => (string?)e.Attribute("ReadOnly") == "True" || (string?)e.Attribute("IsReadOnly") == "True");
        var failures = new SortedSet<string>();
        foreach (var (file, grid, path, row) in views.Bound.SelectMany(entry => entry.Value.Where(b => b.Attribute == "ItemsSource" && b.Element.Document!.Root!.Name.LocalName == "BaseDialogContent")
            .Select(b => (b.File, b.Element, b.Path, Row: ViewBindings.ElementType(ViewBindings.PathType(entry.Key, b.Path))))).Where(g => g.Row != null && ViewBindings.Derives(g.Row, "BaseViewModel")))
        {
            var settable = (ViewBindings.Try(() => row!.GetProperties()) ?? []).Where(p => ViewBindings.Try(() => p.SetMethod) is { IsPublic: true }).ToList();
            var names = (views.Bound.GetValueOrDefault(row!) ?? []).Where(b => b.File == file && Input(b.Element, b.Element.Attribute(b.Attribute)?.Value ?? "")).Select(b => b.Path.Split('.', '[')[0]).ToHashSet();
            var columns = grid.Descendants().Where(c => c.Name.LocalName.EndsWith("Column")).ToList();
            if (grid.Name.LocalName is "DataGrid" or "GridControl" && (string?)grid.Attribute("AutoGenerateColumns") != "False" && Input(grid, "") && (columns.Count == 0 || grid.Name.LocalName == "DataGrid"))
            {
                names.UnionWith(settable.Select(p => p.Name));
            }

            names.UnionWith(columns.Where(c => Input(c, "") && (string?)c.Attribute("AllowEditing") != "False").Select(c => ((string?)c.Attribute("FieldName"))?.Split('.')[0]).OfType<string>());
            var scopes = grid.Descendants().ToList();
            if ((string?)grid.Attribute(XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml")) is { } name)
            {
                scopes.AddRange(grid.Document!.Descendants().Where(e => Regex.IsMatch((string?)e.Attribute("DataContext") ?? "", $@"ElementName={name}\b")).SelectMany(e => e.DescendantsAndSelf()));
                names.UnionWith(grid.Document!.Descendants().SelectMany(e => e.Attributes().Where(a => Regex.IsMatch(a.Value, $@"^\{{Binding\s+(Path=)?SelectedItem\.\w+[^}}]*ElementName={name}\b") && Input(e, a.Value)))
                    .Select(a => Regex.Match(a.Value, @"SelectedItem\.(\w+)").Groups[1].Value));
            }

            names.UnionWith(scopes.SelectMany(e => e.Attributes().Where(a => a.Value.StartsWith("{Binding") && a.Name.LocalName != "DataContext" && Input(e, a.Value)))
                .SelectMany(a => Regex.Matches(ViewBindings.PathOf(Regex.Replace(a.Value, @"\b(ElementName|RelativeSource|Source)\s*=\s*(\{[^}]*\}|[^,}]*)", "")) ?? "", @"\w+").Select(m => m.Value)));
            failures.UnionWith(settable.Where(p => ViewBindings.Try(() => p.CustomAttributes.Any(a => a.AttributeType.Name.EndsWith("RuleAttribute"))) == true && !names.Contains(p.Name))
                .Select(p => $"{file}: {row!.Name}.{p.Name} has a rule, and no input of the dialog takes it"));
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    private static string AttributeName(MetadataReader reader, CustomAttributeHandle handle)
    {
        var constructor = reader.GetCustomAttribute(handle).Constructor;
        if (constructor.Kind == HandleKind.MethodDefinition)
        {
            var declaring = reader.GetMethodDefinition((MethodDefinitionHandle)constructor).GetDeclaringType();
            return reader.GetString(reader.GetTypeDefinition(declaring).Name);
        }

        var parent = reader.GetMemberReference((MemberReferenceHandle)constructor).Parent;
        return parent.Kind == HandleKind.TypeReference ? reader.GetString(reader.GetTypeReference((TypeReferenceHandle)parent).Name) : "";
    }

    /// <summary>
    /// Whether the method, run with the argument values given (this first), calls SetProperty on this with a first
    /// expression that names the getter's property on this, or calls on this a method of its class or of a base class
    /// in OMS.dll (an override included: the call is matched by name) which does, however deep; an async method's body
    /// stands in its state machine, a nested class named after the method, which holds this in its field
    /// &lt;&gt;4__this. The IL's stack, arguments and locals are followed, each value being this, the getter that an
    /// expression or ldtoken names, or null for any other.
    /// </summary>
    private static bool Validates(MethodCalls calls, MethodDefinitionHandle method, List<object?> arguments, TypeDefinitionHandle own,
        string getter, HashSet<MethodDefinitionHandle> seen)
    {
        var reader = calls.Reader;
        if (!seen.Add(method))
        {
            return false;
        }

        object? Value(OpCode code, int token, List<object?> values)
        {
            var (owner, name, _) = code.FlowControl == FlowControl.Call ? Callee(calls, token) : ("", "", false);
            var handle = code == OpCodes.Ldtoken || code == OpCodes.Ldfld ? MetadataTokens.EntityHandle(token) : default;
            return code == OpCodes.Ldtoken && handle.Kind == HandleKind.MethodDefinition ? reader.GetString(reader.GetMethodDefinition((MethodDefinitionHandle)handle).Name)
                : code == OpCodes.Ldtoken && handle.Kind == HandleKind.MemberReference ? reader.GetString(reader.GetMemberReference((MemberReferenceHandle)handle).Name)
                : code == OpCodes.Ldfld && values[0] == This && handle.Kind == HandleKind.FieldDefinition
                    && reader.GetString(reader.GetFieldDefinition((FieldDefinitionHandle)handle).Name) == "<>4__this" ? This
                : code == OpCodes.Dup || code == OpCodes.Castclass ? values[0]
                : owner is "Expression" or "MethodBase" ? (name == "Property" ? (values[0] == This ? values[1] : null)
                    : name is "Constant" or "Convert" or "Lambda" or "GetMethodFromHandle" ? values[0] : null)
                : null;
        }

        foreach (var (code, token, values) in calls.Walk(method, Value, arguments))
        {
            var (_, name, hasThis) = code.FlowControl == FlowControl.Call ? Callee(calls, token) : ("", "", false);
            if (hasThis && code != OpCodes.Newobj && values[0] == This
                && (name == "SetProperty" && Equals(values[1], getter)
                    || calls.Named(own, name).Any(body => Validates(calls, body, values, own, getter, seen))))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>A called method's type (where another assembly defines it), name, and whether it takes this.</summary>
    private static (string Owner, string Name, bool HasThis) Callee(MethodCalls calls, int token)
    {
        var callee = calls.Callee(token);
        if (callee.Parent.IsNil)
        {
            return ("", "", false);
        }

        var owner = callee.Parent.Kind == HandleKind.TypeReference ? calls.Reader.GetString(calls.Reader.GetTypeReference((TypeReferenceHandle)callee.Parent).Name) : "";
        return (owner, callee.Name, calls.Signature(callee.Method).Header.IsInstance);
    }
}
