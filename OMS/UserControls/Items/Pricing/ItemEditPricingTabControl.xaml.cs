/*
 * WPF user control code-behind; the constructor just calls InitializeComponent, which builds the
 * XAML-defined element tree.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items.Pricing
{
    /// <summary>
    /// Interaction logic for ItemEditPricingTabControl.xaml
    /// </summary>
    public partial class ItemEditPricingTabControl : UserControl
    {
        public ItemEditPricingTabControl()
        {
            InitializeComponent();
        }
    }
}
