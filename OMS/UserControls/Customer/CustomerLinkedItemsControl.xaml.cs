using System.Windows.Controls;

namespace OMS.UserControls.Customer
{
    /// <summary>
    /// Interaction logic for CustomerLinkedItemsControl.xaml
    /// </summary>
    public partial class CustomerLinkedItemsControl : UserControl
    {
        public CustomerLinkedItemsControl()
        {
            InitializeComponent();
        }
    }
}
