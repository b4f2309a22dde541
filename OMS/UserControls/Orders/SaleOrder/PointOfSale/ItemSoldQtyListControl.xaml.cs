/*
 * Code-behind for a XAML user control whose only behaviour is to turn the caret and text selection
 * of its DevExpress text editors white as each one loads.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public partial class ItemSoldQtyListControl : UserControl
    {
        private readonly string[] _soldQtyColumns = { "Sold Last 30 d", "Sold Last 31-60 d", "Sold Last 61- 90 d", "Sold Last 91- 120 d", "Sold Qty" };

        public ItemSoldQtyListControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assumes the sender is a DevExpress TextEdit whose inner EditCore is a WPF TextBox;
        /// either cast throws InvalidCastException otherwise.
        /// </summary>
        private void TextEdit_Loaded(object sender, RoutedEventArgs e)
        {
            ((TextBox)((TextEdit)sender).EditCore).SelectionBrush = Brushes.White;
            ((TextBox)((TextEdit)sender).EditCore).CaretBrush = Brushes.White;
        }
    }
}
