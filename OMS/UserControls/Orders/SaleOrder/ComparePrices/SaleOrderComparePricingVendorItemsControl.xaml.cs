/*
 * Hosts the vendor-items pricing comparison view and widens its columns for certain price display
 * modes. The ColumnWidth dependency property, 180 by default, is switched by the selection in the
 * CustomerPriceShowType combo box.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.ComparePrices
{
    /// <summary>
    /// Interaction logic for SaleOrderComparePricingVendorItemsControl.xaml
    /// </summary>
    public partial class SaleOrderComparePricingVendorItemsControl : UserControl
    {
        /// <summary>
        /// Defaults to 180; the shown code changes it only in the selection handler below.
        /// </summary>
        public static readonly DependencyProperty ColumnWidthProperty =
            DependencyProperty.Register("ColumnWidth",
                typeof(double),
                typeof(SaleOrderComparePricingVendorItemsControl),
                new PropertyMetadata(180.0));

        public double ColumnWidth
        {
            get => (double)GetValue(ColumnWidthProperty);
            set => SetValue(ColumnWidthProperty, value);
        }

        public SaleOrderComparePricingVendorItemsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A selection at index 4 or 5 widens ColumnWidth to 220, and any other index, including -1
        /// when nothing is selected, restores 180. Only the combo box's SelectedIndex is read; the
        /// sender and the event args are ignored.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CustomerPriceShowType.SelectedIndex == 4 || CustomerPriceShowType.SelectedIndex == 5)
            {
                ColumnWidth = 220;
                return;
            }
            ColumnWidth = 180;
        }
    }
}
