/*
 * Loads the vendor settings tab from XAML and, on first load, selects each inner tab in turn with
 * a forced layout pass. It then shows the first tab again.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Settings;

public partial class VendorSettingsTab : UserControl
{
    private bool _initialized;

    public VendorSettingsTab()
    {
        this.InitializeComponent();

        this.Loaded += this.OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (this._initialized)
        {
            return;
        }

        this._initialized = true;

        // Selecting a tab and calling UpdateLayout makes WPF build and lay out that tab's content
        // now, rather than on its first display.
        for (var i = 0; i < this.VendorTabControl.Items.Count; i++)
        {
            this.VendorTabControl.SelectedIndex = i;
            this.VendorTabControl.UpdateLayout();
        }

        this.VendorTabControl.SelectedIndex = 0;
    }
}
