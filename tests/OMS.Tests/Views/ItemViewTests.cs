using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using MireDex.Client.Utils;
using OMS.Tests.ViewModels;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.WorkOrder.Scanning;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// The item screens show what their callers select and hand: the item window's tab and the item not found dialog's term.
/// </summary>
public class ItemViewTests
{
    /// <summary>
    /// The item window shows the tab that an opener ("TabIndex"), a save problem or a step selects (SelectedTabIndex): its
    /// outer General tab (the item's edit control) for every value but the variations, and within that the inner tab that
    /// the value selects. A tab is chosen by its IsSelected compared with its ConverterParameter, or by the tab control's
    /// SelectedValue: the tab whose Tag holds the answer of the comparison.
    /// </summary>
    [Fact]
    public void Each_item_tab_the_program_selects_is_a_tab_the_item_window_shows()
    {
        var root = MainMenuTests.RepositoryRoot();
        var selected = MainMenuTests.SourceFiles(Path.Combine(root, "OMS"), "*.cs")
            .SelectMany(file => Regex.Matches(File.ReadAllText(file), @"(?<![\w.])(?:OMS\.Domain\.Enums\.)?ItemTab\.(\w+)").Select(m => m.Groups[1].Value)).ToHashSet();
        var items = Path.Combine(root, "OMS", "UserControls", "Items");
        var tabs = XDocument.Load(Path.Combine(items, "ItemWindow.xaml")).Descendants().First(e => e.Name.LocalName == "TabControl");
        var inner = File.ReadAllText(Path.Combine(items, "ItemEditControl.xaml"));
        var parameter = new Regex(@"ConverterParameter=\{x:Static \w+:ItemTab\.(\w+)\}");
        var failures = new List<string>();
        foreach (var member in selected)
        {
            var outer = tabs.Elements().Where(e => e.Name.LocalName == "TabItem").Where(tab => tabs.Attribute("SelectedValue") is { } value
                ? tab.Elements().FirstOrDefault(e => e.Name.LocalName == "TabItem.Tag")?.Value == (parameter.Match(value.Value).Groups[1].Value == member).ToString()
                : parameter.Match((string?)tab.Attribute("IsSelected") ?? "").Groups[1].Value == member).Select(tab => (string?)tab.Attribute("Header")).ToList();
            var expected = member == "ItemVariations" ? "Variations" : "General";
            if (outer.Count != 1 || outer[0] != expected)
            {
                failures.Add($"ItemTab.{member} shows [{string.Join(", ", outer)}] of the item window, not {expected}");
            }

            if (member is not ("General" or "ItemVariations") && !inner.Contains($"ItemTab.{member}}}"))
            {
                failures.Add($"ItemTab.{member} selects no tab of the item's edit control");
            }
        }

        Assert.True(selected.Count > 5, "the tabs selected are not read");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// "Open search items dialog" of the bill of materials scan and the receipt scan hands the dialog the term typed in the scan
    /// box, and while the box is empty (a scan that finds nothing clears it, RefreshError) the term the failed scan kept.
    /// </summary>
    [Theory]
    [InlineData(typeof(ScanBomViewModel))]
    [InlineData(typeof(ItemReceiptScanViewModel))]
    public async Task Open_search_items_dialog_hands_the_typed_term_else_the_one_a_failed_scan_kept(Type scan)
    {
        var viewParams = new ViewParams();
        var viewModel = typeof(LaidViewModels).GetMethod(nameof(LaidViewModels.Lay))!.MakeGenericMethod(scan).Invoke(null, [viewParams])!;
        var model = scan.BaseType!.GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!;
        var kept = Activator.CreateInstance(model.FieldType)!;
        model.FieldType.GetProperty("SearchTerm")!.SetValue(kept, "kept");
        model.SetValue(viewModel, kept);

        foreach (var (typed, handed) in new (string, string)[] { ("typed", "typed"), (null, "kept") })
        {
            scan.GetField("_searchItemQuery", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, typed);
            // The dialog opens through the navigation, which is not laid here, once the parameters are written.
            await Record.ExceptionAsync(() => (Task)scan.GetMethod("OpenSearchItemsDialogAsync", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(viewModel, null)!);

            Assert.Equal(handed, viewParams["InputParameter"]);
        }
    }

    /// <summary>
    /// The small item dialogs show what their view models hold: the add-item options by their description, the label types
    /// of the print labels with barcode as a choice, and the bulk delete's warning, count and progress, which it writes.
    /// </summary>
    [Theory]
    [InlineData("AddItemOptionsDialog.xaml", "<ListBox ItemsSource=\"{Binding Options}\" SelectedItem=\"{Binding SelectedOption}\" DisplayMemberPath=\"OptionDescription\"")]
    [InlineData("Items/PrintItemLabelWithBarcodeSelectionControl.xaml", "<ComboBox ItemsSource=\"{Binding PrintItemLabelTypeList}\" SelectedItem=\"{Binding SelectedPrintItemLabelType}\"")]
    [InlineData("Items/Dialogs/BulkDeleteItemsControl.xaml", "{Binding WarningMessage}", "{Binding SelectedItemsCount}", "{Binding Processing", "{Binding Completed")]
    public void A_small_item_dialog_shows_what_its_view_model_holds(string view, params string[] shown)
    {
        var xaml = File.ReadAllText(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS", "UserControls", view));

        Assert.All(shown, text => Assert.Contains(text, xaml));
    }
}
