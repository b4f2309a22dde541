/*
 * Code-behind for the receive transfer order dialog; when a DevExpress TextEdit loads, its inner
 * editor's selection and caret brushes are set to white.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    public partial class PosReceiveTransferOrderDialog
    {
        public PosReceiveTransferOrderDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires the sender to be a TextEdit whose EditCore is a TextBox; the casts throw
        /// otherwise.
        /// </summary>
        private void TextEdit_Loaded(object sender, RoutedEventArgs e)
        {
            ((TextBox)((TextEdit) sender).EditCore).SelectionBrush = Brushes.White;
            ((TextBox)((TextEdit) sender).EditCore).CaretBrush = Brushes.White;
        }
    }
}
