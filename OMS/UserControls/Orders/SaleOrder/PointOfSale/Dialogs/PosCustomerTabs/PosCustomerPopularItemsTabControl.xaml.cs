/*
 * Code-behind for the popular items tab, whose only logic restyles DevExpress text editors as they
 * load. It reaches each editor's inner WPF text box and makes its caret and selection white.
 */
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosCustomerTabs
{
    /// <summary>
    /// Interaction logic for PosCustomerPopularItemsTabControl.xaml
    /// </summary>
    public partial class PosCustomerPopularItemsTabControl : UserControl
    {
        public PosCustomerPopularItemsTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs for each TextEdit wired to it; other senders are ignored.
        /// </summary>
        private void TextEdit_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not TextEdit c) return;
            // The cast throws InvalidCastException if EditCore is not a TextBox; the caret and
            // selection brushes exist only on the inner text box.
            var t = (TextBox)c.EditCore;
            t.SelectionBrush = Brushes.White;
            t.CaretBrush = Brushes.White;
        }
    }
}
