using System.Windows.Controls;

namespace OMS.UserControls.Settings.OrderSettings
{
    /// <summary>
    /// Interaction logic for OrderSettingsTabPickOrder.xaml
    /// </summary>
    public partial class OrderSettingsTabPickOrder : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderSettingsTabPickOrder"/> class.
        /// </summary>
        public OrderSettingsTabPickOrder()
        {
            // Everything this tab shows is declared in its XAML; the constructor only builds that
            // tree.
            this.InitializeComponent();
        }
    }
}
