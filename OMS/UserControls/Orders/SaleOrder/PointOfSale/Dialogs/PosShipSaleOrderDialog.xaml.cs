/*
 * Code-behind for the ship sale order dialog; when a DevExpress TextEdit loads, its inner text box
 * gets white selection and caret brushes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    public partial class PosShipSaleOrderDialog
    {
        public PosShipSaleOrderDialog()
        {
            InitializeComponent();
        }

        private void TextEdit_Loaded(object sender, RoutedEventArgs e)
        {
            // A null EditCore passes the cast as null and skips the brush change, but a
            // non-TextBox EditCore still throws.
            if ((TextBox)((TextEdit) sender).EditCore is not null)
            {
                ((TextBox)((TextEdit) sender).EditCore).SelectionBrush = Brushes.White;
                ((TextBox)((TextEdit) sender).EditCore).CaretBrush = Brushes.White;
            }
        }
    }
}
