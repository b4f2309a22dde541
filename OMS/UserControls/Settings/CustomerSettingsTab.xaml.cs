/*
 * Loads the customer settings tab from XAML and, on first load, selects each inner tab in turn and
 * forces a layout pass. It then returns to the first tab.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Settings;

public partial class CustomerSettingsTab : UserControl
{
    private bool _initialized;

    public CustomerSettingsTab()
    {
        this.InitializeComponent();

        this.Loaded += this.OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire again when the control re-enters the visual tree, so this flag limits
        // the pass to once.
        if (this._initialized)
        {
            return;
        }

        this._initialized = true;

        for (var i = 0; i < this.CustomerTabControl.Items.Count; i++)
        {
            this.CustomerTabControl.SelectedIndex = i;
            this.CustomerTabControl.UpdateLayout();
        }

        this.CustomerTabControl.SelectedIndex = 0;
    }
}
