/*
 * Code-behind for a child control derived from the view core BaseChildControl; the constructor
 * adds nothing past InitializeComponent, which loads the markup.
 */
using System.Windows.Controls;
using OMS.Domain;
using OMS.ViewModels.InventoryCount;

namespace OMS.UserControls.InventoryCount;

/// <summary>
/// Interaction logic for InventoryCountOrderListControl.xaml
/// </summary>
public partial class InventoryCountOrderListControl : OMS.View.Core.UserControls.Base.BaseChildControl
{

    public InventoryCountOrderListControl()
    {
        InitializeComponent();

    }
}
