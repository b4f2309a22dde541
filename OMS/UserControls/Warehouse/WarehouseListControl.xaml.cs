/*
 * Constructs a BaseChildControl whose layout is defined by its XAML markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Warehouse;

public partial class WarehouseListControl : BaseChildControl
{
    public WarehouseListControl()
    {
        InitializeComponent();
    }
}
