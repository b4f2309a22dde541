using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using OMS.ViewModels.Item.ScanLogHistory;


namespace OMS.UserControls.Items.ScanLogHistory
{
    /// <summary>
    /// Interaction logic for ScanItemsEditControl.xaml
    /// </summary>
    public partial class ScanItemsEditControl
    {
        public ScanItemsEditControl()
        {
            InitializeComponent();
            // Focus is set on Loaded rather than here because the element cannot take keyboard
            // focus before it is in the visual tree.
            Loaded += OnLoaded;            
        }

        /// <summary>
        /// OnLoaded event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Puts the cursor in the search box so a scan can be entered straight away.
            this.SearchItemText.Focus();
        }

        /// <summary>
        /// Executes the enter command when Enter is pressed in the scanned quantity editor.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">KeyEventArgs</param>
        private void ScannedQty_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Only a DevExpress TextEdit may trigger the command; Enter from any other sender
                // is ignored.
                if (!(sender is TextEdit))
                {
                    return;
                }

                // CanEnter is checked first so the command never runs when the view model reports
                // it may not.
                if (DataContext is ScanItemsViewModel viewModel && viewModel.CanEnter())
                {
                    viewModel.EnterCommand.Execute(this);
                }
            }
        }
    }
}
