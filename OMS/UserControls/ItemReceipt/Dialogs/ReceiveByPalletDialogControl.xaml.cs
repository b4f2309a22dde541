/*
 * Code-behind whose only logic sends keyboard focus to SearchBarcodeTextBox once the control has
 * loaded.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;

namespace OMS.UserControls.ItemReceipt.Dialogs
{
    /// <summary>
    /// Interaction logic for ReceiveByPalletDialogControl.xaml
    /// </summary>
    public partial class ReceiveByPalletDialogControl : BaseChildControl
    {
        public ReceiveByPalletDialogControl()
        {
            InitializeComponent();
            // Loaded can fire again whenever the control re-enters a visual tree, so focus is
            // restored each time.
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Runs only after the text box is in a live visual tree, where it can accept focus.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SearchBarcodeTextBox.Focus();
        }
    }
}
