using System.Reflection;
using System.Reflection.Metadata;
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
        var source = Path.Combine(RepositoryRoot(), "012_OMS", "src");
        Assert.Contains("{x:Static locators:DependencyLocator.Main}", File.ReadAllText(Path.Combine(source, "MainWindow.xaml")));

        var bound = XDocument.Load(Path.Combine(source, "MenuControl.xaml")).Descendants()
            .Select(element => (string)element.Attribute("Command"))
            .Where(binding => binding != null)
            .Select(binding => Regex.Match(binding, @"^\{Binding (\w+)\}$").Groups[1].Value)
            .ToList();

        Assert.Equal(MainViewModelCommands().OrderBy(x => x), bound.OrderBy(x => x));
    }

    /// <summary>Menu commands that open another entry's screen, or not the one named like them, with the reason.</summary>
    private static readonly Dictionary<string, string> OpenedOtherwise = new()
    {
        ["EcpDailyTransactionTypeSettingsCommand"] = "the daily transaction type settings for e-commerce customers (InputModel CustomerType.Ecommerce)",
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
}
