namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AssemblyOrderFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class AssemblyOrderFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyOrderFormBuilderSettingsTab"/> class.
        /// </summary>
        public AssemblyOrderFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor only
            // builds that.
            this.InitializeComponent();
        }
    }
}
