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
