/*
 * Shows a dialog where the user matches the columns of an imported order report to seven order
 * fields, and picks a fallback status. Each field's combo box starts from the column guessed from
 * the headers. Its first entry means "not mapped", so the mapping reads SelectedIndex minus one.
 * The window closes with a true DialogResult only after a trial conversion of every row with the
 * chosen mapping succeeds.
 */
namespace Oms.Desktop;

using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Oms.Application;
using Oms.Domain;
using Oms.Infrastructure;

public sealed class ImportMappingWindow : Window
{
    /// <summary>
    /// Box order matches the labels and guesses below and the argument order of Mapping, so the
    /// three arrays and this one must be kept in step.
    /// </summary>
    readonly ComboBox[] boxes = new ComboBox[7];
    readonly ComboBox fallbackStatus;
    /// <summary>
    /// Entry 0, "Status not supplied", maps to an empty string rather than to its text.
    /// </summary>
    public string FallbackStatus => fallbackStatus.SelectedIndex <= 0 ? "" : fallbackStatus.SelectedItem?.ToString() ?? "";
    /// <summary>
    /// Subtracting one turns the "(not mapped)" entry into -1 and the entry "3. Qty" into column
    /// index 2.
    /// </summary>
    public ColumnMapping Mapping => new(boxes[0].SelectedIndex - 1, boxes[1].SelectedIndex - 1, boxes[2].SelectedIndex - 1, boxes[3].SelectedIndex - 1, boxes[4].SelectedIndex - 1, boxes[5].SelectedIndex - 1, boxes[6].SelectedIndex - 1);
    public ImportMappingWindow(ImportTable table)
    {
        fallbackStatus = new ComboBox { ItemsSource = new[] { "Status not supplied", "Pending", "On Hold", "Ready to Ship", "Shipped", "Cancelled" }, SelectedIndex = 0, Padding = new(6) };
        Title = "Confirm order report columns"; Width = 760; Height = 600; WindowStartupLocation = WindowStartupLocation.CenterOwner;
        var panel = new StackPanel { Margin = new(22) };
        var scroller = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        Content = scroller;
        // Reads the first row, so the table must hold at least one row; at most six of its cells
        // are shown.
        panel.Children.Add(new TextBlock { Text = $"{table.Rows.Count} rows • Nothing imports until you confirm.\nFirst row: {string.Join(" | ", table.Rows[0].Take(6))}", TextWrapping = TextWrapping.Wrap, Margin = new(0,0,0,18) });
        var guess = OrderImport.Guess(table.Headers);
        int[] selected = [guess.OrderId, guess.Sku, guess.Quantity, guess.Courier, guess.LineId, guess.Status, guess.Date];
        string[] labels = ["Order / Suborder ID (required)", "SKU (required)", "Quantity (required)", "Courier partner (optional)", "Unique order line ID (recommended)", "Marketplace status (optional)", "Order date (optional)"];
        for (int i = 0; i < 7; i++)
        {
            var row = new DockPanel { Margin = new(0,0,0,10) };
            row.Children.Add(new TextBlock { Text = labels[i], Width = 280, VerticalAlignment = VerticalAlignment.Center });
            // Shifting the guess by one lines up with the extra first entry: a guess of 1 selects
            // "2. …", and a guess of -1 selects "(not mapped)".
            boxes[i] = new ComboBox { ItemsSource = new[] { "(not mapped)" }.Concat(table.Headers.Select((h, n) => $"{n + 1}. {h}")), SelectedIndex = selected[i] + 1, Padding = new(6) };
            row.Children.Add(boxes[i]); panel.Children.Add(row);
        }
        panel.Children.Add(new TextBlock { Text = "If the report has no status column, choose the portal tab it came from:", TextWrapping = TextWrapping.Wrap, Margin = new(0,4,0,6) });
        panel.Children.Add(fallbackStatus);
        panel.Children.Add(new TextBlock { Text = "Use the same Order/Suborder ID column on every import so status updates match existing orders. PDF page counts do not represent marketplace orders.", TextWrapping = TextWrapping.Wrap, Margin = new(0,10,0,12), Foreground = System.Windows.Media.Brushes.DimGray });
        var ok = new Button { Content = "Validate and import", Padding = new(18,10,18,10), HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
        // The converted rows are discarded; this call only validates. On an exception its message
        // is shown and the dialog stays open for correction.
        ok.Click += (_,_) => { try { OrderImport.ConvertRows(table, Mapping); DialogResult = true; } catch (Exception ex) { MessageBox.Show(this, ex.Message, "Check mapping"); } };
        panel.Children.Add(ok);
    }
}
