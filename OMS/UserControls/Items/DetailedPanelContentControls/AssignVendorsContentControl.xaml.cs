/*
 * Code-behind for a WPF user control whose constructor only loads the layout declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls
{
    public partial class AssignVendorsContentControl : UserControl
    {
        public AssignVendorsContentControl()
        {
            InitializeComponent();
        }
    }
}
