/*
 * Code-behind for the ship transfer order dialog; when a DevExpress TextEdit loads, its inner text
 * box gets white selection and caret brushes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    public partial class PosShipTransferOrderDialog
    {
        public PosShipTransferOrderDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires the sender to be a TextEdit with a TextBox as EditCore; the casts throw
        /// otherwise.
        /// </summary>
        private void TextEdit_Loaded(object sender, RoutedEventArgs e)
        {
            ((TextBox)((TextEdit) sender).EditCore).SelectionBrush = Brushes.White;
            ((TextBox)((TextEdit) sender).EditCore).CaretBrush = Brushes.White;
        }
    }
}
