/*
 * Code-behind for a WPF user control whose constructor just builds its XAML-defined layout and
 * adds no further logic.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for LinkedCustomerEditControl.xaml
    /// </summary>
    public partial class LinkedCustomerEditControl : UserControl
    {
        public LinkedCustomerEditControl()
        {
            InitializeComponent();
        }
    }
}
