/*
 * BaseChildControl subclass that only loads its XAML-declared layout when constructed.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Warehouse;

public partial class WarehouseEditWindow : BaseChildControl
{
    public WarehouseEditWindow()
    {
        InitializeComponent();
    }
}
