namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CustomerCreditFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class CustomerCreditFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerCreditFormBuilderSettingsTab"/> class.
        /// </summary>
        public CustomerCreditFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor only
            // builds that.
            this.InitializeComponent();
        }
    }
}
