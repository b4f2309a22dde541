/*
 * WPF user control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items
{
    public partial class LinkedVendorEditControl : UserControl
    {
        public LinkedVendorEditControl()
        {
            InitializeComponent();
        }
    }
}
