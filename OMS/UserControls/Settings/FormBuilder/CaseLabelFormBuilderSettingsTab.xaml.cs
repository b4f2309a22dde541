namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CaseLabelFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class CaseLabelFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CaseLabelFormBuilderSettingsTab"/> class.
        /// </summary>
        public CaseLabelFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor only
            // builds that.
            this.InitializeComponent();
        }
    }
}
