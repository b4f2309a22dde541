namespace OMS.UserControls.Settings.FormBuilder
{
    using OMS.View.Core.UserControls.Base;

    /// <summary>
    /// Interaction logic for FormBuilderSettingsWindow.xaml
    /// </summary>
    public partial class FormBuilderSettingsWindow : BaseChildControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FormBuilderSettingsWindow"/> class.
        /// </summary>
        public FormBuilderSettingsWindow()
        {
            // Child control hosting the form builder tabs; the constructor only builds the XAML
            // tree.
            this.InitializeComponent();
        }
    }
}
