/*
 * Code-behind for a child control derived from BaseChildControl; the constructor does nothing
 * except load the XAML markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.InventoryLocation;

/// <summary>
/// Interaction logic for InventoryLocationHasDefaultMessageWindow.xaml
/// </summary>
public partial class InventoryLocationHasDefaultMessageWindow : BaseChildControl
{
    public InventoryLocationHasDefaultMessageWindow()
    {
        InitializeComponent();
    }
}
