/*
 * Lets the user choose which PDF pages to print by picking SKUs. Each page's SKU text is split
 * into SKUs, and pages with none go into a single empty-SKU entry. Entries are grouped without
 * regard to case, so one checkbox row stands for every page that carries that SKU. On confirm,
 * each ticked SKU is mapped back to the pages that carry it. SelectedPages then holds those pages
 * as "DocumentId:Page" keys, with a page that has several SKUs listed only once.
 */
using Oms.Application;
using System.Windows;
using System.Windows.Controls;

namespace Oms.Desktop;

/// <summary>
/// One grid row; the checkbox binds to Selected, while Sku and Pages are fixed once the window is
/// built.
/// </summary>
public sealed class SkuChoice
{
    public string Sku { get; init; } = "";
    public int Pages { get; init; }
    public bool Selected { get; set; } = true;
    public string Display => Sku.Length == 0 ? "SKU not identified" : Sku;
}

public sealed class SkuSelectionWindow : Window
{
    /// <summary>The user's requested SKU print selection.</summary>
    public HashSet<string> SelectedPages { get; private set; } = [];

    /// <summary>
    /// The same page number can occur in several documents, so the key pairs the page with its
    /// document id.
    /// </summary>
    private static string Key(PageRow page) => page.Source.DocumentId + ":" + page.Page;
    /// <summary>
    /// A page with no detected SKU maps to the empty string, so those pages share one "SKU not
    /// identified" row.
    /// </summary>
    private static string[] Skus(PageRow page)
    {
        var skus = SkuDetector.Split(page.Sku);
        return skus.Length == 0 ? new[] { "" } : skus;
    }

    public SkuSelectionWindow(IReadOnlyList<PageRow> pages)
    {
        Title = "Choose SKU to print • all pages selected by default";
        Width = 640;
        Height = 660;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;

        // Example: p1 has SKU A, p2 has A and B, p3 has none. The rows are "" (1), A (2) and B
        // (1), and the empty key sorts first. A row starts ticked if any of its pages already has
        // Include set.
        var options = pages
            .SelectMany(p => Skus(p).Select(s => (Sku: s, Page: p)))
            .GroupBy(x => x.Sku, StringComparer.OrdinalIgnoreCase)
            .OrderBy(g => g.Key)
            .Select(g => new SkuChoice
            {
                Sku = g.Key,
                Pages = g.Count(),
                Selected = g.Any(x => x.Page.Include),
            })
            .ToArray();

        var root = new DockPanel { Margin = new Thickness(20) };
        var intro = new TextBlock
        {
            Text = $"{pages.Count} PDF pages • {options.Count(o => o.Sku.Length > 0)} detected SKU\n" +
                   "Leave every SKU checked to print all pages, or clear and tick only the SKU you need. " +
                   "Unidentified pages have their own entry. A page with multiple SKU is printed once as a whole page.",
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(0, 0, 0, 16),
        };
        DockPanel.SetDock(intro, Dock.Top);
        root.Children.Add(intro);

        var actions = new WrapPanel { Margin = new Thickness(0, 14, 0, 0) };
        DockPanel.SetDock(actions, Dock.Bottom);
        root.Children.Add(actions);

        var grid = new DataGrid
        {
            ItemsSource = options,
            AutoGenerateColumns = false,
            CanUserAddRows = false,
        };
        // A plain CheckBox template, not a DataGridCheckBoxColumn, so one click toggles the value,
        // and PropertyChanged writes it back at once.
        var checkboxFactory = new FrameworkElementFactory(typeof(CheckBox));
        checkboxFactory.SetBinding(
            System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
            new System.Windows.Data.Binding(nameof(SkuChoice.Selected))
            {
                Mode = System.Windows.Data.BindingMode.TwoWay,
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
            });
        checkboxFactory.SetValue(HorizontalAlignmentProperty, System.Windows.HorizontalAlignment.Center);
        checkboxFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

        grid.Columns.Add(new DataGridTemplateColumn
        {
            Header = "Print",
            CellTemplate = new DataTemplate { VisualTree = checkboxFactory },
            Width = 60,
        });
        grid.Columns.Add(
            new DataGridTextColumn
            {
                Header = "SKU",
                Binding = new System.Windows.Data.Binding(nameof(SkuChoice.Display)),
                IsReadOnly = true,
                Width = new(1, DataGridLengthUnitType.Star),
            });
        grid.Columns.Add(
            new DataGridTextColumn
            {
                Header = "Pages",
                Binding = new System.Windows.Data.Binding(nameof(SkuChoice.Pages)),
                IsReadOnly = true,
                Width = 80,
            });
        root.Children.Add(grid);

        Button AddAction(string text, Action action)
        {
            var b = new Button
            {
                Content = text,
                Padding = new Thickness(14, 9, 14, 9),
                Margin = new Thickness(0, 0, 8, 8),
            };
            b.Click += (_, _) => action();
            actions.Children.Add(b);
            return b;
        }
        AddAction("Select all SKU", () =>
        {
            foreach (var item in options) item.Selected = true;
            // SkuChoice raises no change notifications, so the grid must be refreshed to show the
            // new checkbox states.
            grid.Items.Refresh();
        });
        AddAction("Clear", () =>
        {
            foreach (var item in options) item.Selected = false;
            grid.Items.Refresh();
        });
        AddAction("Use selected SKU", () =>
        {
            // Commits any cell still being edited so its checkbox value reaches SkuChoice before
            // it is read.
            grid.CommitEdit(DataGridEditingUnit.Cell, true);
            grid.CommitEdit(DataGridEditingUnit.Row, true);

            var selected = options.Where(o => o.Selected).Select(o => o.Sku)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);
            // With only B ticked in the example above, this yields just p2's key; ticking A and B
            // still yields p1 and p2 once each.
            SelectedPages = pages
                .Where(p => Skus(p).Any(selected.Contains))
                .Select(Key)
                .ToHashSet(StringComparer.Ordinal);
            // The window stays open so the user can correct an empty choice.
            if (SelectedPages.Count == 0)
            {
                MessageBox.Show(this, "Select at least one SKU or the unidentified-pages entry.");
                return;
            }
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return true.
            DialogResult = true;
        });

        Content = root;
    }
}
