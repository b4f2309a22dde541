using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each button that a view places does something when clicked: it binds a command (not its data context itself, as
/// "{Binding}" does), has a Click handler, cancels its dialog (IsCancel), or is named and its name is used by code (its
/// view's code-behind, or, for a button in a template, the control's code that finds it by name).
/// </summary>
public class ButtonActionTests
{
    [Fact]
    public void Every_button_of_a_view_acts_when_clicked()
    {
        var root = MainMenuTests.RepositoryRoot();
        var files = Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)
            .Where(f => !f.Contains($"{Path.DirectorySeparatorChar}bin{Path.DirectorySeparatorChar}") && !f.Contains($"{Path.DirectorySeparatorChar}obj{Path.DirectorySeparatorChar}"))
            .ToList();
        var code = string.Join("\n", files.Where(f => f.EndsWith(".cs") && !f.EndsWith(".xaml.cs")).Select(File.ReadAllText));
        var idle = new List<string>();
        foreach (var file in files.Where(f => f.EndsWith(".xaml")))
        {
            var codeBehind = File.Exists(file + ".cs") ? File.ReadAllText(file + ".cs") : "";
            foreach (var button in XDocument.Load(file).Descendants().Where(e => e.Name.LocalName == "Button"))
            {
                var attributes = button.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
                var name = attributes.GetValueOrDefault("Name");
                var inTemplate = button.Ancestors().Any(a => a.Name.LocalName == "ControlTemplate");
                if (attributes.TryGetValue("Command", out var command) && ViewBindings.PathOf(command) is not ("" or ".") || attributes.ContainsKey("Click") || attributes.GetValueOrDefault("IsCancel") == "True"
                    || (name != null && Regex.IsMatch(inTemplate ? code : codeBehind, $@"\b{name}\b")))
                {
                    continue;
                }

                idle.Add($"{Path.GetRelativePath(root, file)}: Button {name ?? (string?)button.Attribute("Content")}");
            }
        }

        Assert.False(idle.Count > 0, string.Join(Environment.NewLine, idle));
    }
}
