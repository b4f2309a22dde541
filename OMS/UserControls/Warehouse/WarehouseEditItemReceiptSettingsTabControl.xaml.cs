/*
 * The constructor only runs InitializeComponent to create the elements declared in the XAML; this
 * partial class holds no other code.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse
{
    /// <summary>
    /// Interaction logic for WarehouseEditItemReceiptSettingsTabControl.xaml
    /// </summary>
    public partial class WarehouseEditItemReceiptSettingsTabControl : UserControl
    {
        public WarehouseEditItemReceiptSettingsTabControl()
        {
            InitializeComponent();
        }
    }
}
