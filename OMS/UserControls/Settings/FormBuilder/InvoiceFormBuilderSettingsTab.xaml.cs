namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InvoiceFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class InvoiceFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvoiceFormBuilderSettingsTab"/> class.
        /// </summary>
        public InvoiceFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor
            // builds that.
            this.InitializeComponent();
        }
    }
}
