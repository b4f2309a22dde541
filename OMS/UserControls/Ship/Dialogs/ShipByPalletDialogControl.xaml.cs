/*
 * Child control that subscribes to its own Loaded event in the constructor and, once loaded, moves
 * keyboard focus to the barcode search box for immediate entry.
 */
using OMS.View.Core.UserControls.Base;

using System.Windows;

namespace OMS.UserControls.Ship.Dialogs
{
    /// <summary>
    /// Interaction logic for ShipByPalletDialogControl.xaml
    /// </summary>
    public partial class ShipByPalletDialogControl : BaseChildControl
    {
        public ShipByPalletDialogControl()
        {
            this.InitializeComponent();
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SearchBarcodeTextBox.Focus();
        }
    }
}
