using System.Windows.Controls;

namespace OMS.UserControls.Customer
{
    /// <summary>
    /// Interaction logic for CustomerNumberGenerationSettingsControl.xaml
    /// </summary>
    public partial class CustomerNumberGenerationSettingsControl : UserControl
    {
        public CustomerNumberGenerationSettingsControl()
        {
            InitializeComponent();
        }
    }
}
