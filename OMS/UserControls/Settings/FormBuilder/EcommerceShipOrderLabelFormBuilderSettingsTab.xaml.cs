namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for EcommerceShipOrderLabelFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class EcommerceShipOrderLabelFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EcommerceShipOrderLabelFormBuilderSettingsTab"/> class.
        /// </summary>
        public EcommerceShipOrderLabelFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor only
            // builds that tree, nothing more.
            this.InitializeComponent();
        }
    }
}
