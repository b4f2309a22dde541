/*
 * On its first Loaded event, selects each tab of TabControlMain in turn and forces a layout pass,
 * so each tab's content gets built and laid out once. It then restores the tab the user had
 * selected.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Settings
{
    /// <summary>
    /// Interaction logic for CompanySettingsWindow.xaml
    /// </summary>
    public partial class CompanySettingsWindow : BaseChildControl
    {
        bool _initialized = false;

        public CompanySettingsWindow()
        {
            InitializeComponent();
            Loaded += CompanySettingsWindow_Loaded;
        }

        private void CompanySettingsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, and the flag keeps
            // the tab sweep to the first time.
            if (_initialized)
                return;

            _initialized = true;
            int index = TabControlMain.SelectedIndex;

            for (int i = 0; i < TabControlMain.Items.Count; i++)
            {
                TabControlMain.SelectedIndex = i;

                // Without this call, layout could be deferred and switching tabs alone might not
                // lay out the hidden tabs.
                TabControlMain.UpdateLayout();
            }

            TabControlMain.SelectedIndex = index;
        }
    }
}
