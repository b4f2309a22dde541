using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.ComparePrices
{
    /// <summary>
    ///     Логика взаимодействия для BottomButtonsPanelControl.xaml
    /// </summary>
    public partial class BottomButtonsPanelControl : UserControl
    {
        /// <summary>
        /// Bottom buttons panel for price comparison, defined in XAML.
        /// </summary>
        public BottomButtonsPanelControl()
        {
            InitializeComponent();
        }
    }
}
