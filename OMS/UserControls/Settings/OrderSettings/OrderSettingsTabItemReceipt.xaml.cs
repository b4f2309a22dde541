namespace OMS.UserControls.Settings.OrderSettings
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OrderSettingsTabItemReceipt.xaml
    /// </summary>
    public partial class OrderSettingsTabItemReceipt : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderSettingsTabItemReceipt"/> class.
        /// </summary>
        public OrderSettingsTabItemReceipt()
        {
            // Everything this tab shows is declared in its XAML; the constructor only builds that
            // tree.
            this.InitializeComponent();
        }
    }
}
