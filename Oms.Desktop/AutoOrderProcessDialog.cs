/*
 * Builds, in code, a fixed-size modal dialog that asks whether to process only the selected orders
 * or the selected plus pending ones, and whether labels should be downloaded and printed. Clicking
 * Process copies both choices into IncludePending and AutoPrint and closes with a true result.
 * Cancel or Escape closes with false and leaves both properties false, so callers should read them
 * only after a true result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Oms.Desktop;

internal sealed class AutoOrderProcessDialog : System.Windows.Window
{
    public bool IncludePending { get; private set; }
    public bool AutoPrint { get; private set; }

    /// <summary>
    /// The selected count appears only in the heading text.
    /// </summary>
    public AutoOrderProcessDialog(string marketplace, int selected, int? pending)
    {
        Title = marketplace + " - Auto order process";
        Width = 390; Height = 250; MinWidth = 360; ResizeMode = System.Windows.ResizeMode.NoResize;
        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner; Background = System.Windows.Media.Brushes.White;
        var body = new StackPanel { Margin = new Thickness(22, 18, 22, 14) };
        body.Children.Add(new System.Windows.Controls.TextBlock { Text = selected + " orders selected", FontSize = 16, FontWeight = System.Windows.FontWeights.SemiBold, Margin = new Thickness(0, 0, 0, 16) });
        // Both radio buttons share the Scope group, so checking one unchecks the other;
        // selected-only starts checked, so the default scope excludes pending orders.
        var selectedOnly = new System.Windows.Controls.RadioButton { Content = "Selected orders only", IsChecked = true, GroupName = "Scope", Margin = new Thickness(0, 0, 0, 12) };
        var selectedAndPending = new System.Windows.Controls.RadioButton { Content = "Selected + pending orders", GroupName = "Scope", Margin = new Thickness(0, 0, 0, 14) };
        body.Children.Add(selectedOnly); body.Children.Add(selectedAndPending);
        var print = new System.Windows.Controls.CheckBox { Content = "Auto download and print labels", ToolTip = "Download labels for this operation and submit them to the selected OMS printer after import.", Margin = new Thickness(0, 0, 0, 18) };
        body.Children.Add(print);
        var actions = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
        // IsCancel lets Escape act as Cancel, and IsDefault on Process lets Enter submit.
        var cancel = new System.Windows.Controls.Button { Content = "Cancel", MinWidth = 82, Padding = new Thickness(12, 6, 12, 6), Margin = new Thickness(0, 0, 8, 0), IsCancel = true };
        var process = new System.Windows.Controls.Button { Content = "Process", MinWidth = 82, Padding = new Thickness(12, 6, 12, 6), IsDefault = true };
        cancel.Click += (_, _) => DialogResult = false;
        // IsChecked is a nullable bool, so comparing with true maps null to false; setting
        // DialogResult closes the dialog.
        process.Click += (_, _) => { IncludePending = selectedAndPending.IsChecked == true; AutoPrint = print.IsChecked == true; DialogResult = true; };
        actions.Children.Add(cancel); actions.Children.Add(process); body.Children.Add(actions); Content = body;
    }
}
