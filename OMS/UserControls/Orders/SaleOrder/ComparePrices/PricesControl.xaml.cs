/*
 * Constructs the control's XAML layout and nothing more; as a plain UserControl it has no
 * code-side behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.ComparePrices
{
    /// <summary>
    ///     Логика взаимодействия для PricesControl.xaml
    /// </summary>
    public partial class PricesControl : UserControl
    {
        public PricesControl()
        {
            InitializeComponent();
        }
    }
}
