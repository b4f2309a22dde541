using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each view that takes its view model from a locator is joined to it, as ViewBindings reads the views: the locator
/// property stands, each plain binding names a public property of the data context it reads (the view model, the
/// property a nested element or view takes with DataContext="{Binding Property}", or a grid column's row), and each
/// command that the own class of a view model of DependencyLocator declares is bound in the view or in a view nested in
/// it. Where a command binding hands its command an element by name or an ancestor by type, that element or ancestor is
/// of the type the command takes. The types are read from the built assemblies' metadata, since loading the view models
/// needs WPF.
/// </summary>
public class ViewJoinTests : IDisposable
{
    private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

    private readonly Dictionary<Module, Dictionary<int, MethodBase>> _methodsByToken = [];

    private readonly Dictionary<Module, MethodCalls?> _calls = [];

    public void Dispose()
    {
        foreach (var calls in _calls.Values)
        {
            calls?.Dispose();
        }
    }

    [Fact]
    public void Locator_views_bind_members_that_stand_and_every_command_of_their_view_model()
    {
        using var views = new ViewBindings(true);
        var failures = new HashSet<string>(views.Faults);
        failures.UnionWith(views.Bound.SelectMany(entry => entry.Value.Where(binding => binding.Attribute == "Command")
            .Select(binding => CheckCommandParameter(views, binding.File, binding.Element, entry.Key, binding.Path))).OfType<string>());

        // A view model's commands may be bound across the views that take it (a tab and a dialog over one editor),
        // or run by a handler of the view's code-behind; those CommandReachTests names as not bound yet stand apart.
        foreach (var roots in views.Roots.Where(root => root.Locator == "DependencyLocator").GroupBy(root => root.ViewModel, root => root.File))
        {
            var viewModel = roots.Key;
            var bound = views.Paths(viewModel).Select(path => path.Split('.', '[')[0]).ToHashSet();
            bound.UnionWith(roots.Select(file => Path.Combine(MainMenuTests.RepositoryRoot(), file + ".cs")).Where(File.Exists)
                .SelectMany(codeBehind => Regex.Matches(File.ReadAllText(codeBehind), @"\.(\w+Command)\b").Select(m => m.Groups[1].Value)));
            var commands = viewModel.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => p.Name.EndsWith("Command"));
            failures.UnionWith(commands.Where(command => !bound.Contains(command.Name) && !CommandReachTests.NotBoundYet.ContainsKey($"{viewModel.Name}.{command.Name}")).Select(command => $"{viewModel.Name}.{command.Name}")
                .Where(command => !RunByCode.ContainsKey(command)).Select(command => $"{roots.First()}: {command} is bound nowhere"));
            failures.UnionWith(RunByCode.Keys.Where(key => key.StartsWith(viewModel.Name + ".") && bound.Contains(key[(viewModel.Name.Length + 1)..])).Select(key => $"{key} is listed but bound: drop it"));
        }

        Assert.NotEmpty(views.Roots);
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Order()));
    }

    /// <summary>
    /// A list shows its rows: where a list (ListBox, ComboBox, AutoComplete…) names the member its rows show by
    /// DisplayMemberPath, the element type of the ItemsSource it binds has that member; else WPF shows every row blank.
    /// </summary>
    [Fact]
    public void A_display_member_path_names_a_member_of_the_rows()
    {
        using var views = new ViewBindings(true);
        var failures = views.Bound.SelectMany(entry => entry.Value.Where(binding => binding.Attribute == "ItemsSource" && binding.Element.Attribute("DisplayMemberPath") != null)
                .Select(binding => (binding.File, Path: (string)binding.Element.Attribute("DisplayMemberPath")!, Row: ViewBindings.ElementType(ViewBindings.PathType(entry.Key, binding.Path)))))
            .Where(list => list.Row is { FullName: not "System.Object" } && ViewBindings.Property(list.Row, list.Path.Split('.')[0]) == null)
            .Select(list => $"{list.File}: {list.Row!.Name} has no {list.Path}").Distinct().Order().ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// An enum is chosen, not typed: no text box binds its Text to an enum (or nullable enum) property, which takes only a
    /// member's name typed exactly; a ComboBox over ext:Enumeration offers the members. Those not placed yet stand in
    /// NotChosenYet.
    /// </summary>
    [Fact]
    public void No_text_box_takes_an_enum()
    {
        using var views = new ViewBindings(true);
        var found = views.Bound.SelectMany(entry => entry.Value.Where(binding => binding.Element.Name.LocalName == "TextBox" && binding.Attribute == "Text")
                .Where(binding => ViewBindings.PathType(entry.Key, binding.Path) is { } type && ViewBindings.Try(() => (type.IsGenericType && type.Name == "Nullable`1" ? type.GetGenericArguments()[0] : type).IsEnum))
                .Select(binding => $"{Path.GetFileName(binding.File)}: {binding.Path}")).ToHashSet();
        var failures = found.Where(key => !NotChosenYet.Contains(key)).Select(key => $"{key} is an enum typed in a text box")
            .Concat(NotChosenYet.Except(found).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Order()));
    }

    /// <summary>The text boxes over an enum that no choice replaces yet.</summary>
    private static readonly HashSet<string> NotChosenYet =
    [
    ];

    /// <summary>Commands that their view model's own code runs and no view places, as "ViewModel.Command", with the code that runs them.</summary>
    private static readonly Dictionary<string, string> RunByCode = new()
    {
        ["SaleOrdersListViewModel.SaveNotesDialogCommand"] = "\"Open notes dialog\" runs it as the note editor's post-save command",
    };

    /// <summary>Grid columns that a view model builds and no view places yet, as "ViewModel.Property", with the reason.</summary>
    private static readonly Dictionary<string, string> ColumnsNotPlacedYet = new()
    {
        ["CreateProductionMarkeredRequestPanelViewModel.DimensionValueSizeChartColumns"] = "the markered request panel places its items grid only: its size chart, whose columns these are, is shown by no view",
    };

    /// <summary>
    /// Columns that a view model builds for a grid (a list of DataGrid columns, as the inventory overview's stock column per
    /// warehouse) are placed: a view that takes the view model binds them as a grid's columns (DataGridColumnsBehavior).
    /// </summary>
    [Fact]
    public void Grid_columns_that_a_view_model_builds_are_bound_by_its_view()
    {
        using var views = new ViewBindings(true);
        var failing = views.Bound.Keys.SelectMany(viewModel => (ViewBindings.Try(() => viewModel.GetProperties(BindingFlags.Public | BindingFlags.Instance)) ?? [])
            .Where(p => ViewBindings.Try(() => ViewBindings.ElementType(p.PropertyType)?.Name) is { } row && Regex.IsMatch(row, @"DataGrid\w*Column$") && !views.Paths(viewModel).Contains(p.Name))
            .Select(p => $"{viewModel.Name}.{p.Name}")).ToHashSet();

        var failures = failing.Except(ColumnsNotPlacedYet.Keys).Select(key => $"{key} builds grid columns that no view of it binds")
            .Concat(ColumnsNotPlacedYet.Keys.Except(failing).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// What a screen's job needs placed where no rule above reads it (each binding on an element of that name): the
    /// production schedule's pick items open their linked documents; the bulk increase panel's rows show their item, order,
    /// customer, qty and stock, as the rows of one group look alike otherwise; the purchase order acknowledgement shows its
    /// confirmation number and expected date read-only, as nothing reads an edit of them back; the lines to link to a
    /// container load can be ticked (their Selected is get-only, so a generated column cannot), as the load picked is
    /// copied to the ticked lines; the account lock banner shows itself, its fields (each by its label and value) and its
    /// Override only as its view model says ("*": any element); the penalties exceptions offer the customer types their Save
    /// sends; the steps navigator names each step and its picks; Print carton labels shows only where the dialog offers it;
    /// the count order's users are picked for its selected line, which keeps them, as the pallet box beside it does; the ship
    /// order's notes show their text; the pre-quote window's vendors each show their unquoted-items switch, its items their
    /// note, each item vendor its tick, e-mails and Add new contact, and the add-vendor row its vendor pick and Add vendor, as
    /// Get quote sends them (the vendor's switch by its name and enable: the window's own switch binds the same path); the
    /// vendor quote takes its confirmed delivery date into its record; the point of sale allocation management's lines take
    /// their action, request delivery and drop ship, and the other stores their reserved qty.
    /// </summary>
    [Theory]
    [InlineData("PurchaseOrderLinkToCltControl.xaml", "DataGridCheckBoxColumn", "{Binding Path=(models:ISelectableItemViewModel.Selected)}")]
    [InlineData("ScheduleDetailedPanel.xaml", "Button", "{Binding SelectedItem.OpenLinkedDocumentCommand, ElementName=pickItems}")]
    [InlineData("bulkincreasepickorderitemspanelcontrol.xaml", "DataGridTextColumn", "{Binding ItemName, Mode=OneWay}|{Binding ShipOrderNumber, Mode=OneWay}|{Binding CustomerName, Mode=OneWay}|{Binding ShipOrderItemQty, Mode=OneWay}|{Binding AvailableQtyInStock, Mode=OneWay}")]
    [InlineData("AcknowledgementStatusControl.xaml", "TextBlock", "{Binding ConfirmationNumber}|{Binding ExpectedDate}")]
    [InlineData("AccountLockBanner.xaml", "*", "{Binding IsVisible, Converter={StaticResource BoolToVisibility}}|{Binding EffectiveExpanded, Converter={StaticResource BoolToVisibility}}|{Binding ShowOverrideButton, Converter={StaticResource BoolToVisibility}}|{Binding Label}|{Binding Value}")]
    [InlineData("CommissionPenaltiesExceptionsDialog.xaml", "MultiSelectComboBox", "{Binding CustomerTypes}|{Binding SelectedCustomerTypes}")]
    [InlineData("StepsInfoControl.xaml", "TextBlock", "{Binding Name}|{Binding SelectedValueNames}")]
    [InlineData("PrintLabelsCountDialog.xaml", "CheckBox", "{Binding ShowPrintCartonLabels, Converter={StaticResource BoolToVisibility}}")]
    [InlineData("PosItemPrintLabelDialog.xaml", "CheckBox", "{Binding ShowPrintCartonLabels, Converter={StaticResource BoolToVisibility}}")]
    [InlineData("InventoryCountOrderEditWindow.xaml", "MultiSelectComboBox", "{Binding SelectedItem.Users, ElementName=OrderItems}|{Binding SelectedItem.SelectedUsers, ElementName=OrderItems}")]
    [InlineData("ShipWindow.xaml", "ListBox", "{Binding Notes}|Text")]
    [InlineData("PreQuoteEditWindow.xaml", "*", "{Binding Vendor.Name}|{Binding IsEnabled}|{Binding Note}|{Binding Selected}|{Binding SelectedVendorEmails}|{Binding AddNewContactCommand}|{Binding SelectedItem.NewVendorItem.SelectedVendor, Mode=TwoWay}|{Binding SelectedItem.AddVendorCommand}")]
    [InlineData("VendorQuoteEditWindow.xaml", "OrderDateControl", "{Binding ConfirmedDeliveryDate, Mode=TwoWay}")]
    [InlineData("PointOfSaleAllocationManagement.xaml", "*", "{Binding ActionType, UpdateSourceTrigger=PropertyChanged}|{Binding RequestDelivery}|{Binding IsDropShip}|{Binding ReservedQty}")]
    public void A_view_places_what_its_job_needs(string view, string element, string bindings)
    {
        var file = Assert.Single(XamlFiles(MainMenuTests.RepositoryRoot()), f => Path.GetFileName(f) == view);
        var placed = XDocument.Load(file).Descendants().Where(e => element == "*" || e.Name.LocalName == element).SelectMany(e => e.Attributes()).Select(a => a.Value).ToHashSet();

        Assert.Empty(bindings.Split('|').Except(placed));
    }

    /// <summary>
    /// An id handed from a row is the id the handler takes: where a command binding's CommandParameter path ends in a bare
    /// Id and the command's handler names its parameter another entity's id (billId, vendorQuoteId), the type the Id is read
    /// from (the row of the grid named by ElementName for its SelectedItem, else the type the path reads on the binding's
    /// data context) has no property of that name (BillId): where it has, the row holds the id the handler takes, and its
    /// own Id is another record's.
    /// </summary>
    [Fact]
    public void An_id_that_a_command_parameter_hands_is_the_id_its_handler_takes()
    {
        using var views = new ViewBindings(true);
        var (failing, judged) = (new SortedSet<string>(), 0);
        foreach (var (context, binding) in views.Bound.SelectMany(entry => entry.Value.Where(binding => binding.Attribute == "Command").Select(binding => (entry.Key, binding))))
        {
            var parameter = Regex.Match((string?)binding.Element.Attribute("CommandParameter") ?? "", @"^\{Binding (?:Path=)?(?:([\w.\[\]]*)\.)?Id(?:, ElementName=(\w+))?\}$");
            var (dot, command) = (binding.Path.LastIndexOf('.'), binding.Path[(binding.Path.LastIndexOf('.') + 1)..]);
            var owner = dot < 0 ? context : ViewBindings.PathType(context, binding.Path[..dot]);
            var property = parameter.Success && owner != null ? ViewBindings.Property(owner, command) : null;
            var taken = property != null && Handler(property) is { } handler && ViewBindings.Try(() => handler.GetParameters()) is [var only] ? only.Name : null;
            if (taken == null || taken.Length < 3 || !taken.EndsWith("Id"))
            {
                continue;
            }

            // The type the Id is read from: through the named grid's rows for its SelectedItem, else on the binding's data context.
            var (path, grid) = (parameter.Groups[1].Value, parameter.Groups[2].Value);
            var row = grid.Length == 0 ? null : views.Bound.SelectMany(entry => entry.Value.Where(other => other.File == binding.File && other.Attribute == "ItemsSource"
                    && (string?)other.Element.Attribute(Xaml + "Name") == grid).Select(other => ViewBindings.ElementType(ViewBindings.PathType(entry.Key, other.Path)))).FirstOrDefault(type => type != null);
            var read = grid.Length == 0 ? ViewBindings.PathType(context, path) : row == null || !path.StartsWith("SelectedItem") ? null
                : path == "SelectedItem" ? row : ViewBindings.PathType(row, path["SelectedItem.".Length..]);
            judged += read == null ? 0 : 1;
            if (read != null && ViewBindings.Property(read, char.ToUpperInvariant(taken[0]) + taken[1..]) is { } id)
            {
                failing.Add($"{binding.File}: CommandParameter=\"{binding.Element.Attribute("CommandParameter")!.Value}\" hands {owner!.Name}.{command} the Id of {read.Name}, whose {id.Name} is the {taken} its handler takes");
            }
        }

        Assert.True(judged > 0);
        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing));
    }

    /// <summary>
    /// A handed path is one the client receives: a command binding's CommandParameter path does not end in a settable member
    /// that is [JsonIgnore] on a model (no view model), read through the path on the binding's data context or through the
    /// rows of the grid its ElementName names: the server never fills it, so the command is handed nothing or 0.
    /// </summary>
    [Fact]
    public void A_path_that_a_command_parameter_hands_is_one_the_client_receives()
    {
        using var views = new ViewBindings(true);
        var (failing, judged) = (new SortedDictionary<string, string>(), 0);
        foreach (var (context, binding) in views.Bound.SelectMany(entry => entry.Value.Where(binding => binding.Attribute == "Command").Select(binding => (entry.Key, binding))))
        {
            var parameter = Regex.Match((string?)binding.Element.Attribute("CommandParameter") ?? "", @"^\{Binding (?:Path=)?(?:([\w.]*)\.)?(\w+)(?:, ElementName=(\w+))?\}$");
            var (path, grid) = (parameter.Groups[1].Value, parameter.Groups[3].Value);
            var row = grid.Length == 0 ? null : views.Bound.SelectMany(entry => entry.Value.Where(other => other.File == binding.File && other.Attribute == "ItemsSource"
                    && (string?)other.Element.Attribute(Xaml + "Name") == grid).Select(other => ViewBindings.ElementType(ViewBindings.PathType(entry.Key, other.Path)))).FirstOrDefault(type => type != null);
            var read = !parameter.Success ? null : grid.Length == 0 ? ViewBindings.PathType(context, path) : row == null || !path.StartsWith("SelectedItem") ? null
                : path == "SelectedItem" ? row : ViewBindings.PathType(row, path["SelectedItem.".Length..]);
            var member = read == null || ViewBindings.Derives(read, "NotificationObject") ? null : ViewBindings.Property(read, parameter.Groups[2].Value);
            judged += member == null ? 0 : 1;
            if (member is { SetMethod.IsPublic: true } && ViewBindings.Try(() => member.GetCustomAttributesData().Any(a => a.AttributeType.Name == "JsonIgnoreAttribute")) == true)
            {
                failing.TryAdd($"{Path.GetFileName(binding.File)}: {binding.Element.Attribute("CommandParameter")!.Value}",
                    $"{binding.File}: CommandParameter=\"{binding.Element.Attribute("CommandParameter")!.Value}\" hands {member.DeclaringType!.Name}.{member.Name}, which is [JsonIgnore]: the server never fills it");
            }
        }

        var failures = failing.Values.ToList();
        Assert.True(judged > 0);
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }


    /// <summary>
    /// A sort name is one the sort knows: each OrderBy that a view hands a command as its SortModel (in the binding's
    /// CommandParameter) is a string that the sort the command runs (its execute, as MethodCalls.Bodies follows it) compares
    /// the name with (string.Equals or ==, by the IL's stack). A sort that compares no name (a list's, which sends it to
    /// the server) is not judged here.
    /// </summary>
    [Fact]
    public void A_sort_name_that_a_view_hands_is_one_its_sort_compares()
    {
        using var views = new ViewBindings(true);
        var (failing, judged) = (new SortedSet<string>(), 0);
        foreach (var (context, binding) in views.Bound.SelectMany(entry => entry.Value.Where(binding => binding.Attribute == "Command").Select(binding => (entry.Key, binding))))
        {
            var (dot, command) = (binding.Path.LastIndexOf('.'), binding.Path[(binding.Path.LastIndexOf('.') + 1)..]);
            var owner = dot < 0 ? context : ViewBindings.PathType(context, binding.Path[..dot]);
            var declaring = owner == null ? null : ViewBindings.Property(owner, command)?.DeclaringType;
            var names = binding.Element.Descendants().Where(e => e.Name.LocalName == "SortModel").Select(e => (string?)e.Attribute("OrderBy")).OfType<string>().ToList();
            if (names.Count == 0 || declaring == null)
            {
                continue;
            }

            using var calls = new MethodCalls(Path.GetFileName(declaring.Assembly.Location));
            var type = calls.Type(ViewBindings.Definition(ViewBindings.Chain(owner!).First(own => own.Assembly == declaring.Assembly)));
            var compared = calls.Bodies(type, calls.Delegates(type, "get_" + command).Take(1)).SelectMany(body => calls.Walk(body, (code, token, _) => calls.Constant(code, token), [])
                    .Where(i => i.Code.FlowControl == FlowControl.Call && i.Code != OpCodes.Calli && calls.Callee(i.Token) is { Name: "Equals" or "op_Equality" } callee && calls.FullName(callee.Parent) == "System.String")
                    .SelectMany(i => i.Popped.SelectMany(MethodCalls.Values).OfType<string>())).ToHashSet();
            judged += compared.Count > 0 ? names.Count : 0;
            failing.UnionWith(names.Where(name => compared.Count > 0 && !compared.Contains(name))
                .Select(name => $"{binding.File}: SortModel OrderBy=\"{name}\" is handed to {owner!.Name}.{command}, whose sort compares {string.Join(", ", compared.Order())}"));
        }

        Assert.True(judged > 0);
        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing));
    }

    /// <summary>
    /// A list (ListBox, ComboBox) of the customer editor whose selected row a button hands its command
    /// (CommandParameter="{Binding SelectedItem, ElementName=…}") shows its rows: by DisplayMemberPath, an item template, or a
    /// row type that says what it is (ToString); otherwise each row shows its class name and the user cannot tell which to
    /// pick (the ACH accounts to edit, the carrier overrides to remove).
    /// </summary>
    [Fact]
    public void A_customer_editor_list_whose_selected_row_a_command_takes_shows_its_rows()
    {
        using var views = new ViewBindings();
        var failing = new SortedSet<string>();
        foreach (var (context, binding) in views.Bound.Where(entry => entry.Key.Name == "CustomerEditViewModel").SelectMany(entry => entry.Value.Where(binding => binding.Attribute == "ItemsSource"
            && binding.Element.Name.LocalName is "ListBox" or "ComboBox").Select(binding => (entry.Key, binding))))
        {
            var name = (string?)binding.Element.Attribute(Xaml + "Name");
            var handed = name != null && binding.Element.Document!.Descendants().SelectMany(element => element.Attributes())
                .Any(attribute => attribute.Name.LocalName == "CommandParameter" && Regex.IsMatch(attribute.Value, $@"^\{{Binding SelectedItem, ElementName={name}\}}$"));
            var row = ViewBindings.ElementType(ViewBindings.PathType(context, binding.Path));
            if (handed && !binding.Element.HasElements && binding.Element.Attribute("DisplayMemberPath") == null && binding.Element.Attribute("ItemTemplate") == null
                && row is { IsEnum: false, IsPrimitive: false } && row.FullName != "System.String"
                && ViewBindings.Try(() => row.GetMethod("ToString", Type.EmptyTypes)?.DeclaringType?.FullName) == "System.Object")
            {
                failing.Add($"{binding.File}: {name} shows each {row.Name} by its class name");
            }
        }

        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing));
    }

    /// <summary>
    /// The purchase order's line grid takes each ruled input of its lines (a property of the line's view model with a
    /// validation rule and a setter): a column names it (FieldName) or its cell template binds it; otherwise each line saves
    /// the value it was made with (its cost, its item's default cost).
    /// </summary>
    [Fact]
    public void The_purchase_order_line_grid_takes_each_ruled_input_of_its_lines()
    {
        using var context = MetadataContext();
        var row = ViewBindings.OmsTypes(context).Single(type => type.FullName == "OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderItemViewModel");
        var grid = XDocument.Load(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS/UserControls/PurchaseOrder/PurchaseOrderWindow.xaml")).Descendants()
            .Single(element => element.Name.LocalName == "GridControl" && (string?)element.Attribute(Xaml + "Name") == "ItemsGrid");
        // A column names the line's property (FieldName) or its cell template binds it (RowData.Row.X).
        var shown = grid.Descendants().SelectMany(element => element.Attributes()).SelectMany(attribute => attribute.Name.LocalName == "FieldName" ? [attribute.Value.Split('.')[0]]
            : Regex.Matches(attribute.Value, @"RowData\.Row\.(\w+)").Select(match => match.Groups[1].Value)).ToHashSet();
        var failing = row.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(property => property.SetMethod is { IsPublic: true }
                && (ViewBindings.Try(() => property.GetCustomAttributesData()) ?? []).Any(attribute => ViewBindings.Derives(attribute.AttributeType, "RuleAttribute")) && !shown.Contains(property.Name))
            .Select(property => $"the line grid takes no {property.Name}").ToList();
        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing));
    }

    /// <summary>
    /// Where the element's command binding hands an element by name ({Binding ElementName=X}) or an ancestor by type
    /// ({Binding RelativeSource={RelativeSource AncestorType=T}}), that element's or ancestor's type is assignable to
    /// the parameter type of the command. Types that are not read here (WPF's own, the stand-ins mapped by schema)
    /// are not checked.
    /// </summary>
    private string? CheckCommandParameter(ViewBindings views, string file, XElement element, Type context, string path)
    {
        var parameter = (string?)element.Attribute("CommandParameter");
        var command = Regex.Match(path, @"^(?:(.+)\.)?(\w+)$");
        var owner = parameter == null || !command.Success ? null : ViewBindings.PathType(context, command.Groups[1].Value);
        if (owner == null || ViewBindings.Property(owner, command.Groups[2].Value) is not { } property)
        {
            return null;
        }

        var parameterType = CommandParameterType(property);
        var handed = HandedType(views, file, element, parameter!);
        return parameterType != null && handed != null && IsAssignable(parameterType, handed) == false
            ? $"{file}: {element.Attribute("Command")!.Value} takes a {parameterType.Name}, but CommandParameter=\"{parameter}\" hands it a {handed.Name}" : null;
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

            if (parameterType.IsInterface && ViewBindings.Try(() => type.GetInterfaces()) is { } interfaces)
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
        for (var type = ViewBindings.Try(() => property.PropertyType); type != null; type = ViewBindings.Try(() => type.BaseType))
        {
            if (type.IsGenericType && type.Namespace == "MireDex.Client.Commands")
            {
                return type.GetGenericArguments()[0];
            }
        }

        var parameters = Handler(property) is { } handler ? ViewBindings.Try(() => handler.GetParameters()) : null;
        return parameters?.Length == 1 ? ViewBindings.Try(() => parameters[0].ParameterType) : null;
    }

    /// <summary>The first method that a command property's getter hands to its command (its execute, or a lambda that calls it); null where none is read here.</summary>
    private MethodBase? Handler(PropertyInfo property)
    {
        var getter = property.GetMethod;
        var module = getter?.Module;
        if (module == null || property.DeclaringType == null)
        {
            return null;
        }

        if (!_calls.TryGetValue(module, out var calls))
        {
            _calls[module] = calls = ViewBindings.Try(() => new MethodCalls(Path.GetFileName(module.Assembly.Location)));
        }

        var methods = MethodsByToken(module);
        return calls?.Delegates((TypeDefinitionHandle)MetadataTokens.EntityHandle(property.DeclaringType.MetadataToken), getter!.Name)
            .Select(method => methods.GetValueOrDefault(MetadataTokens.GetToken(method))).FirstOrDefault(method => method != null);
    }

    /// <summary>
    /// The type of the element that a CommandParameter binding hands over: the named element of the view (the view's
    /// own class for its root) or the ancestor type named; null where it is another binding or a type not read here.
    /// </summary>
    private static Type? HandedType(ViewBindings views, string file, XElement element, string parameter)
    {
        var byName = Regex.Match(parameter, @"^\{Binding ElementName=(\w+)\}$");
        if (byName.Success)
        {
            var named = element.Document!.Root!.DescendantsAndSelf()
                .FirstOrDefault(e => ((string?)e.Attribute(Xaml + "Name") ?? (string?)e.Attribute("Name")) == byName.Groups[1].Value);
            if (named?.Attribute(Xaml + "Class") is { } viewClass)
            {
                return views.ClrType(file, "clr-namespace:" + viewClass.Value[..viewClass.Value.LastIndexOf('.')], viewClass.Value[(viewClass.Value.LastIndexOf('.') + 1)..]);
            }

            return named == null ? null : views.ClrType(file, named.Name.NamespaceName, named.Name.LocalName);
        }

        var byAncestor = Regex.Match(parameter, @"^\{Binding RelativeSource=\{RelativeSource AncestorType=(?:\{x:Type )?(?:(\w+):)?(\w+)\}+$");
        if (byAncestor.Success)
        {
            var xmlNamespace = byAncestor.Groups[1].Success ? element.GetNamespaceOfPrefix(byAncestor.Groups[1].Value) : element.GetDefaultNamespace();
            return xmlNamespace == null ? null : views.ClrType(file, xmlNamespace.NamespaceName, byAncestor.Groups[2].Value);
        }

        return null;
    }

    /// <summary>
    /// The methods and constructors that a module defines, by metadata token, for the handlers MethodCalls.Delegates finds.
    /// </summary>
    private Dictionary<int, MethodBase> MethodsByToken(Module module)
    {
        if (!_methodsByToken.TryGetValue(module, out var methods))
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            methods = (ViewBindings.Try(() => module.GetTypes()) ?? [])
                .SelectMany(type => (ViewBindings.Try(() => type.GetMethods(all)) ?? []).Cast<MethodBase>().Concat(ViewBindings.Try(() => type.GetConstructors(all)) ?? []))
                .GroupBy(method => method.MetadataToken).ToDictionary(group => group.Key, group => group.First());
            _methodsByToken[module] = methods;
        }

        return methods;
    }

    /// <summary>The XAML files of the parts.</summary>
    internal static IEnumerable<string> XamlFiles(string root) =>
        MainMenuTests.Parts(root).SelectMany(part => MainMenuTests.SourceFiles(part, "*.xaml"));

    /// <summary>A part's project is named after its assembly; the WPF build's temporary project beside it is not the part's.</summary>
    internal static string PartAssembly(string part) =>
        Path.GetFileNameWithoutExtension(Directory.GetFiles(part, "*.csproj").Single(project => !project.Contains("_wpftmp")));

    /// <summary>A context that reads the built assemblies and the runtime's.</summary>
    internal static MetadataLoadContext MetadataContext() => new(new PathAssemblyResolver(Directory.GetFiles(AppContext.BaseDirectory, "*.dll")
        .Concat(Directory.GetFiles(RuntimeEnvironment.GetRuntimeDirectory(), "*.dll")).GroupBy(Path.GetFileName).Select(group => group.First())));
}
