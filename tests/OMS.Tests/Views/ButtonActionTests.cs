using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each button that a view places does something when clicked: it binds a command (not its data context itself, as
/// "{Binding}" does), has a Click handler, cancels its dialog (IsCancel), or is named and its name is used by code (its
/// view's code-behind, or, for a button in a template, the control's code that finds it by name). A view that is a window
/// of its own (a BaseChildControl root, which a dialog container shows) is inside no BaseDialogContent, so a button of it
/// that hands its command that ancestor hands nothing.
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
            var view = XDocument.Load(file);
            foreach (var button in view.Descendants().Where(e => e.Name.LocalName == "Button"))
            {
                var attributes = button.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
                if (view.Root!.Name.LocalName == "BaseChildControl" && attributes.GetValueOrDefault("CommandParameter")?.Contains("AncestorType=dialog:BaseDialogContent") == true)
                {
                    idle.Add($"{Path.GetRelativePath(root, file)}: Button {(string?)button.Attribute("Content")} hands no dialog");
                    continue;
                }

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

        // A listed button that no longer fails is reported, so that each one met leaves its list.
        var listed = NoDialogYet.Keys.Select(key => key.Replace('/', Path.DirectorySeparatorChar)).ToList();
        idle = idle.Except(listed).Concat(listed.Except(idle).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(idle.Count > 0, string.Join(Environment.NewLine, idle));
    }

    /// <summary>The window's own dialog buttons that hand no dialog, with the reason they stay.</summary>
    private static readonly Dictionary<string, string> NoDialogYet = new()
    {
        ["OMS/UserControls/SendEmailWindow.xaml: Button Send dialog hands no dialog"] = "the e-mail window is never inside a dialog (README's known limitations); its Send acts",
        ["OMS/UserControls/SendEmailWindow.xaml: Button Send to outlook dialog hands no dialog"] = "as Send dialog; its Send to outlook acts",
        ["OMS/UserControls/SendEmailWindow.xaml: Button Cancel dialog hands no dialog"] = "as Send dialog; its Cancel acts",
        ["OMS/UserControls/DiscountPriceControl.xaml: Button Cancel dialog hands no dialog"] = "the price and discount dialog opens in a dialog container; its Cancel acts",
        ["OMS/UserControls/DiscountPriceControl.xaml: Button Save dialog hands no dialog"] = "as Cancel dialog; its Apply acts",
        ["OMS/UserControls/DiscountPriceControl.xaml: Button Delete save dialog hands no dialog"] = "as Cancel dialog; its Delete acts",
    };
}
