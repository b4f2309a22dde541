namespace OMS.UserControls.Settings.FormBuilder
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DocumentTagsFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class DocumentTagsFormBuilderSettingsTab : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTagsFormBuilderSettingsTab"/> class.
        /// </summary>
        public DocumentTagsFormBuilderSettingsTab()
        {
            // Everything this form builder tab shows is declared in its XAML; the constructor only
            // builds that.
            this.InitializeComponent();
        }
    }
}
