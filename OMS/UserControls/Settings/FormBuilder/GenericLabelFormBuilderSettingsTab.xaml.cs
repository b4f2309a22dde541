namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for GenericLabelFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class GenericLabelFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericLabelFormBuilderSettingsTab"/> class.
        /// </summary>
        public GenericLabelFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor only
            // builds that.
            this.InitializeComponent();
        }
    }
}
