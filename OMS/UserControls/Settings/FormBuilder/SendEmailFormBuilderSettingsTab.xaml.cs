/*
 * Code-behind for a settings tab, a plain UserControl, that only loads its XAML-declared content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Settings.FormBuilder
{
    /// <summary>
    /// Interaction logic for SendEmailFormBuilderSettingsTab.xaml
    /// </summary>
    public partial class SendEmailFormBuilderSettingsTab : UserControl
    {
        public SendEmailFormBuilderSettingsTab()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
