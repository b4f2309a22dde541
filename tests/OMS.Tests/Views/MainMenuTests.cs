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
/// The main window's menu as the program joins it: the window takes MainViewModel from the locator,
/// and each menu entry binds a command of it. MainViewModel is read from OMS.dll's metadata, since
/// loading its type needs WPF.
/// </summary>
public class MainMenuTests
{
    [Fact]
    public void Every_command_of_the_main_view_model_has_a_menu_entry_and_every_entry_binds_one()
    {
        var source = Path.Combine(RepositoryRoot(), "OMS");
        Assert.Contains("{x:Static locators:DependencyLocator.Main}", File.ReadAllText(Path.Combine(source, "MainWindow.xaml")));

        var entries = XDocument.Load(Path.Combine(source, "MenuControl.xaml")).Descendants()
            .Where(element => element.Attribute("Command") != null)
            .Select(element => (Header: (string)element.Attribute("Header"), Command: Regex.Match((string)element.Attribute("Command"), @"^\{Binding (\w+)\}$").Groups[1].Value))
            .ToList();

        Assert.Equal(MainViewModelCommands().OrderBy(x => x), entries.Select(entry => entry.Command).OrderBy(x => x));

        // Each entry's header names its command ("Currency List" binds ShowCurrencyListCommand), so two entries that swap commands fail.
        static string Letters(string text) => Regex.Replace(text ?? "", "[^A-Za-z0-9]", "").ToLowerInvariant();
        var misnamed = entries.Where(entry => Letters(entry.Header) != Letters(Regex.Replace(entry.Command, "^Show|Command$", "")))
            .Select(entry => $"The menu entry \"{entry.Header}\" binds {entry.Command}").ToList();
        Assert.False(misnamed.Count > 0, string.Join(Environment.NewLine, misnamed));
    }

    /// <summary>Menu commands that open another entry's screen, or not the one named like them, with the reason.</summary>
    private static readonly Dictionary<string, string> OpenedOtherwise = new()
    {
        ["EcpDailyTransactionTypeSettingsCommand"] = "the daily transaction type settings for e-commerce customers (InputModel CustomerType.Ecp)",
        ["OrderTotalTypeSettingsCommand"] = "the daily transaction type settings for on-sale customers (InputModel CustomerType.OnSale)",
        ["ShowCollectionReportCommand"] = "the customer balance detail as the collection report (IsCollectionReport)",
        ["ShowEcommerceDailyTransactionReportCommand"] = "the daily transaction report in its e-commerce mode",
        ["ShowPOSDailyTransactionReportCommand"] = "the daily transaction report in its point of sale mode",
        ["ShowEstimatesCommand"] = "the sale order list of estimates (OrderType Estimate)",
        ["ShowSalesAgingReportCommand"] = "the A/R aging summary as the sales aging report (IsSalesAgingReport)",
        ["ShowSalesByItemDetailCommissionCommand"] = "the sales by item detail with its commission columns (NeedCommissionInfo)",
        ["ShowUserTaskEditCommand"] = "the first commit's entry opens the task type editor (ShowUserTaskTypeEdit); a user task is edited from the lists that set its Id",
    };

    /// <summary>
    /// Each menu entry opens its own screen, as the menu names them: a command XCommand (its execute, with what it runs of
    /// MainViewModel) calls NavigationExplorer.X where the explorer has a method of that name, as ShowCurrencyListCommand
    /// calls ShowCurrencyList; and it calls no explorer method named like another entry's command.
    /// </summary>
    [Fact]
    public void Each_menu_command_opens_the_screen_named_like_it()
    {
        using var calls = new MethodCalls();
        var (main, explorer) = (calls.Type("OMS.ViewModels.MainViewModel"), calls.Type("OMS.Navigation.NavigationExplorer"));
        var screens = calls.ClassChain(explorer).SelectMany(type => calls.Reader.GetTypeDefinition(type).GetMethods()).Select(calls.Name).ToHashSet();
        var commands = MainViewModelCommands().ToDictionary(command => command, command => command[..^"Command".Length]);
        var failing = new SortedDictionary<string, string>();
        foreach (var (command, screen) in commands)
        {
            // The execute is a lambda or method of MainViewModel, or the explorer's method itself (GetCommand(..., _explorer.ShowZoneList)).
            var opened = calls.Delegates(main, "get_" + command).Take(1).SelectMany(execute => calls.Reached(main, execute)
                    .Append((Type: calls.FullName(calls.Reader.GetMethodDefinition(execute).GetDeclaringType()), Name: calls.Name(execute))))
                .Where(call => call.Type == "OMS.Navigation.NavigationExplorer").Select(call => call.Name).ToHashSet();
            var others = opened.Where(other => other != screen && commands.ContainsValue(other)).Select(other => $"{command} opens {other}, the screen of {other}Command")
                .Concat(screens.Contains(screen) && !opened.Contains(screen) ? [$"{command} does not open its screen, NavigationExplorer.{screen}"] : []).ToList();
            if (others.Count > 0)
            {
                failing[command] = string.Join(Environment.NewLine, others);
            }
        }

        Assert.Contains(commands, command => command.Key == "ShowCurrencyListCommand" && screens.Contains(command.Value));
        var failures = failing.Where(fault => !OpenedOtherwise.ContainsKey(fault.Key)).Select(fault => fault.Value)
            .Concat(OpenedOtherwise.Keys.Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>NavigationExplorer methods that open a screen not named like them, with the reason.</summary>
    private static readonly Dictionary<string, string> ScreenOtherwise = new()
    {
        ["ShowArchiveItemSearch"] = "the archive item search is the archive item list (ArchiveItemListWindow) in a dialog",
        ["ShowBills"] = "the bills open in BillTabContentControl, whose tabs hold the bill lists",
        ["ShowBrandOverview"] = "the brand overview is the CRM window (titled \"CRM\")",
        ["ShowCustomDictionaryDialog"] = "the custom dictionary editor (CustomDictionaryEditWindow) in a dialog",
        ["ShowDeleteOrderTagsDialog"] = "the order tags window (OrderTagsWindow) in its delete mode, titled \"Delete tags\"",
        ["ShowGeneratePalletDialog"] = "a new pallet in the pallet editor (PalletEditControl), titled \"Pallet / Box\"",
        ["ShowInvoices"] = "the invoices open in InvoiceTabContentControl, whose tabs hold the invoice lists",
        ["ShowOrderNotes"] = "the order's notes in the order note editor (NoteOrderEditWindow)",
        ["ShowSalesByOrderDetails"] = "the sales by item detail report (SalesByItemDetailReportWindow), titled \"Sales by order details\"",
        ["ShowShippingMethodEditDialog"] = "the shipping method is edited in the shipping instructions editor (ShippingInstructionsEditWindow)",
        ["ViewBalanceForClosedCashRegisterDialog"] = "the close cash register window (CloseCashRegisterControl), titled \"View Balance\"",
        ["ShowContainerLoadTrackingEdit"] = "ContainerLoadOrderDocumentControl nests ContainerLoadTrackingEditControl",
        ["ShowDialogAsync"] = "ViewModelDialogControl hosts the view model handed to it as its data context",
        ["ShowItemAvailabilityForOrderList"] = "ViewModelDialogControl hosts the order lines panel handed to it as its data context",
        ["ShowItemEdit"] = "ItemWindow nests ItemEditControl (ItemEdit)",
        ["ShowItemEditDialog"] = "ItemWindow nests ItemEditControl (ItemEdit)",
        ["ShowManageReceivingDialog"] = "the receiving's pallets and lots are managed in the add lot dialog (titled \"Manage Pallets\\Lots\")",
        ["ShowSaleOrder"] = "the sale order opens in SaleOrderDocumentWindow, whose tabs its aggregators fill; nothing opens SaleOrderWindow",
        ["ShowSaleOrderDialog"] = "the sale order opens in SaleOrderDocumentWindow, whose tabs its aggregators fill; nothing opens SaleOrderWindow",
        ["ShowVendorEdit"] = "VendorManagementWindow nests VendorEditControl (VendorEdit)",
        ["ShowVendorEditDialog"] = "VendorManagementWindow nests VendorEditControl (VendorEdit)",
    };

    /// <summary>
    /// Each NavigationExplorer method opens the screen named like it: the view type it hands to ShowMdi&lt;T&gt;,
    /// ShowDialogContainer&lt;T&gt;, ShowDialog&lt;T&gt; or ShowDialogControl&lt;..., T&gt; (in its own body, lambdas and state
    /// machines) is the one named like the method (ShowCurrencyList opens CurrencyListControl) where a view of that name
    /// (or its plural's singular list: ShowVendorCredits opens VendorCreditListControl) exists, and else shares a word of the
    /// method's name other than the generic ones and is not the screen that another explorer method opens by its name.
    /// </summary>
    [Fact]
    public void Each_explorer_method_opens_the_screen_named_like_it()
    {
        using var calls = new MethodCalls();
        var reader = calls.Reader;
        static string Core(string name) => Regex.Replace(name.ToLowerInvariant(), "(report)?(usercontrol|dialogcontrol|dialogwindow|control|window|dialog)$", "");
        static string[] Words(string name) => Regex.Matches(Regex.Replace(name, "UserControl$", ""), "[A-Z]+(?![a-z])|[A-Z]?[a-z]+|[0-9]+").Select(word => word.Value.ToLowerInvariant())
            .Except(["show", "dialog", "control", "window", "list", "edit", "mdi", "popup", "tab", "content", "document", "view", "new"]).ToArray();
        var screens = reader.TypeDefinitions.Select(type => reader.GetString(reader.GetTypeDefinition(type).Name))
            .Concat(reader.TypeReferences.Where(type => calls.AssemblyOf(type).StartsWith("OMS")).Select(type => reader.GetString(reader.GetTypeReference(type).Name)))
            .Where(name => Regex.IsMatch(name, "(Control|Window|Dialog)$")).ToLookup(Core);
        var opens = Opens(calls);
        // The screen of its own name: ShowX opens XControl, or, for a plural, the singular's list (ShowVendorCredits, VendorCreditListControl).
        string? Own(string method) => Regex.Replace(method, "^Show|(Dialog|Mdi)$", "").ToLowerInvariant() is var named
            ? new[] { named, Regex.Replace(named, "s$", "list") }.FirstOrDefault(screens.Contains) : null;
        var byName = opens.Where(open => Own(open.Key) != null).SelectMany(open => open.Value.Where(screens[Own(open.Key)!].Contains).Select(view => (View: view, Method: open.Key))).ToLookup(open => open.View!, open => open.Method);
        var failing = new SortedDictionary<string, string>();
        foreach (var (method, views) in opens)
        {
            var named = Own(method);
            var wrong = views.Where(view => named != null ? !screens[named].Contains(view) : byName[view!].Any(other => other != method) || !Words(method).Any(word => Words(view!).Any(other =>
                    word == other || word.Length >= 3 && other.Length >= 3 && (word.StartsWith(other) || other.StartsWith(word)))))
                .ToList();
            if (wrong.Count > 0)
            {
                failing[method] = $"NavigationExplorer.{method} opens {string.Join(", ", wrong)}"
                    + (named != null ? $", not {string.Join(" or ", screens[named])}" : ", a screen not named like it or another's by name");
            }
        }

        var failures = failing.Where(fault => !ScreenOtherwise.ContainsKey(fault.Key)).Select(fault => fault.Value)
            .Concat(ScreenOtherwise.Keys.Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A route opens its own screen: each route of the region navigation's table (a ViewModelConstants value …ViewModel that
    /// RegionNavigationExtensions' static constructor pairs with the lambda that opens it) calls a NavigationExplorer method
    /// that opens a view whose view model the route names: of the view models that views take from a locator, the one of
    /// the longest name whose words the route's name holds in order (ItemReceiptDetailedViewModel names
    /// ItemReceiptViewModel, which ItemReceiptEditWindow takes and ShowItemReceipt opens).
    /// </summary>
    [Fact]
    public void Each_route_opens_the_screen_of_the_view_model_it_names()
    {
        using var views = new ViewBindings();
        using var calls = new MethodCalls();
        var reader = calls.Reader;
        static string[] Words(string name) => Regex.Matches(name, "[A-Z][a-z0-9]*").Select(word => word.Value).ToArray();
        static bool Holds(string[] words, string[] part) => part.Aggregate(0, (at, word) => at < 0 ? at : Array.IndexOf(words, word, at) is var found and >= 0 ? found + 1 : -1) >= 0;
        var constants = reader.GetTypeDefinition(calls.Type("OMS.Navigation.ViewModelConstants")).GetFields().Select(reader.GetFieldDefinition)
            .Select(field => reader.GetBlobReader(reader.GetConstant(field.GetDefaultValue()).Value) is var blob ? blob.ReadUTF16(blob.Length) : "").Where(value => value.EndsWith("ViewModel")).ToHashSet();
        var viewModels = views.Roots.ToLookup(root => root.ViewModel.Name, root => Regex.Match(File.ReadAllText(Path.Combine(RepositoryRoot(), root.File)), "x:Class=\"[\\w.]*?(\\w+)\"").Groups[1].Value);
        var opens = Opens(calls);
        var (type, route, failing, judged) = (calls.Type("OMS.Navigation.RegionNavigationExtensions"), "", new List<string>(), 0);
        foreach (var (code, token, _) in calls.Named(type, ".cctor").SelectMany(calls.Instructions))
        {
            route = code == OpCodes.Ldstr && reader.GetUserString(MetadataTokens.UserStringHandle(token)) is var text && constants.Contains(text) ? text : route;
            if (code != OpCodes.Ldftn || route == "")
            {
                continue;
            }

            var named = viewModels.Select(viewModel => viewModel.Key).Where(name => Holds(Words(route), Words(name))).MaxBy(name => Words(name).Length);
            var screens = opens.Where(open => named != null && open.Value.Intersect(viewModels[named]).Any()).Select(open => open.Key).ToHashSet();
            var called = calls.Reached(type, (MethodDefinitionHandle)MetadataTokens.EntityHandle(token))
                .Where(call => call.Type == "OMS.Navigation.NavigationExplorer").Select(call => call.Name).ToList();
            judged++;
            if (!called.Any(screens.Contains))
            {
                failing.Add($"The route {route} names {named ?? "no view model"}, whose screen {string.Join(" or ", screens)} opens, but it calls {string.Join(", ", called)}");
            }
        }

        Assert.True(judged > 0);
        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing));
    }

    /// <summary>
    /// The views each NavigationExplorer method opens: the view types it hands to ShowMdi&lt;T&gt;, ShowDialogContainer&lt;T&gt;,
    /// ShowDialog&lt;T&gt; or ShowDialogControl&lt;..., T&gt; in its own body, lambdas and state machines.
    /// </summary>
    private static Dictionary<string, List<string?>> Opens(MethodCalls calls)
    {
        var (reader, explorer) = (calls.Reader, calls.Type("OMS.Navigation.NavigationExplorer"));
        // A lambda's or state machine's body belongs to the method named in its name (<ShowX>b__0, <ShowX>d__1).
        string Holder(MethodDefinitionHandle body) => Regex.Match(calls.Name(body), "^<([^>]+)>") is { Success: true } lambda ? lambda.Groups[1].Value
            : Regex.Match(reader.GetString(reader.GetTypeDefinition(reader.GetMethodDefinition(body).GetDeclaringType()).Name), "^<([^>]+)>d__") is { Success: true } machine
                ? machine.Groups[1].Value : calls.Name(body);
        return reader.GetTypeDefinition(explorer).GetMethods().Select(calls.Name).Distinct().ToDictionary(method => method, method => calls.Bodies(explorer, method).Where(body => Holder(body) == method)
            .SelectMany(body => calls.Instructions(body).Where(i => i.Code.FlowControl == System.Reflection.Emit.FlowControl.Call
                && calls.Callee(i.Token) is var callee && callee.Name.StartsWith("Show")
                && calls.FullName(callee.Parent) is "OMS.ViewModels.Core.Navigation.NavigationManager" or "OMS.Navigation.NavigationExplorer"))
            .Select(i => calls.TypeArguments(i.Token).LastOrDefault()).Where(view => view != null && !view.StartsWith("!!")).Distinct().ToList());
    }

    private static IEnumerable<string> MainViewModelCommands()
    {
        using var stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "OMS.dll"));
        using var pe = new PEReader(stream);
        var reader = pe.GetMetadataReader();
        var type = reader.TypeDefinitions.Select(reader.GetTypeDefinition)
            .Single(t => reader.GetString(t.Name) == "MainViewModel" && reader.GetString(t.Namespace) == "OMS.ViewModels");

        foreach (var property in type.GetProperties().Select(reader.GetPropertyDefinition))
        {
            var name = reader.GetString(property.Name);
            var getter = reader.GetMethodDefinition(property.GetAccessors().Getter);
            if (name.EndsWith("Command") && (getter.Attributes & MethodAttributes.MemberAccessMask) == MethodAttributes.Public)
            {
                yield return name;
            }
        }
    }

    internal static string RepositoryRoot()
    {
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(directory.FullName, "OMS.sln")))
        {
            directory = directory.Parent!;
        }

        return directory.FullName;
    }

    /// <summary>The folders of the program's parts: each folder that holds a project, apart from the client framework and Oms.Desktop's application layer.</summary>
    internal static IEnumerable<string> Parts(string root) => Directory.GetDirectories(root)
        .Where(folder => Directory.GetFiles(folder, "*.csproj").Length > 0 && !Framework.Contains(Path.GetFileName(folder)));

    /// <summary>A folder's source files, its build output (bin, obj) left out.</summary>
    internal static IEnumerable<string> SourceFiles(string folder, string pattern) => Directory.GetFiles(folder, pattern, SearchOption.AllDirectories)
        .Where(file => Path.GetRelativePath(folder, file).Split('/', '\\')[0] is not ("bin" or "obj"));

    private static readonly string[] Framework = ["MireDex.Client", "MireDex.Common", "MireDex.Core", "MireDex.Commands", "Oms.Application", "JALNOTIA.OutlookDraft"];
}
