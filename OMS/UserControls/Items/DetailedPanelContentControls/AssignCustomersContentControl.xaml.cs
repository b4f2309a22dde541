/*
 * Code-behind for a WPF user control that only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls
{
    public partial class AssignCustomersContentControl : UserControl
    {
        public AssignCustomersContentControl()
        {
            InitializeComponent();
        }
    }
}
