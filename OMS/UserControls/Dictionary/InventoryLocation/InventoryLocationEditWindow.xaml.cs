/*
 * Code-behind for a XAML view; it only loads its markup and adds no behaviour.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.InventoryLocation
{
    /// <summary>
    /// Interaction logic for InventoryLocationEditWindow.xaml
    /// </summary>
    public partial class InventoryLocationEditWindow : BaseChildControl
    {
        public InventoryLocationEditWindow()
        {
            InitializeComponent();
        }
    }
}
