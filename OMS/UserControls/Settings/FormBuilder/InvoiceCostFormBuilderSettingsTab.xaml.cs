namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InvoiceCostFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class InvoiceCostFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvoiceCostFormBuilderSettingsTab"/> class.
        /// </summary>
        public InvoiceCostFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor only
            // builds that.
            this.InitializeComponent();
        }
    }
}
