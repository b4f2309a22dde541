using System.Windows.Controls;

namespace OMS.UserControls.Customer
{
    /// <summary>
    /// Interaction logic for CustomerContactEmailSettingsControl.xaml
    /// </summary>
    public partial class CustomerContactEmailSettingsControl : UserControl
    {
        public CustomerContactEmailSettingsControl()
        {
            InitializeComponent();
        }
    }
}
