namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for BillPaymentEditFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class BillPaymentEditFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BillPaymentEditFormBuilderSettingsTab"/> class.
        /// </summary>
        public BillPaymentEditFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor only
            // builds that.
            this.InitializeComponent();
        }
    }
}
