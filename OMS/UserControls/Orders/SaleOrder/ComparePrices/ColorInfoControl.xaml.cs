/*
 * Only loads the control's XAML-defined content at construction; as a plain UserControl it carries
 * no code-side logic.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.ComparePrices
{
    /// <summary>
    ///     Логика взаимодействия для ColorInfoControl.xaml
    /// </summary>
    public partial class ColorInfoControl : UserControl
    {
        public ColorInfoControl()
        {
            InitializeComponent();
        }
    }
}
