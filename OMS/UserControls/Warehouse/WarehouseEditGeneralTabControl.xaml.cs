/*
 * Code-behind with one job: the constructor calls InitializeComponent so the markup's elements
 * exist before the control is shown.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse
{
    /// <summary>
    /// Interaction logic for WarehouseEditGeneralTabControl.xaml
    /// </summary>
    public partial class WarehouseEditGeneralTabControl : UserControl
    {
        public WarehouseEditGeneralTabControl()
        {
            InitializeComponent();
        }
    }
}
