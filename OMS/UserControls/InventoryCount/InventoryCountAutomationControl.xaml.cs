/*
 * Code-behind for a child control derived from BaseChildControl, whose constructor only calls
 * InitializeComponent to build the layout from its markup.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.InventoryCount;

namespace OMS.UserControls.InventoryCount;

/// <summary>
/// Interaction logic for InventoryCountAutomationControl.xaml
/// </summary>
public partial class InventoryCountAutomationControl : BaseChildControl
{
    public InventoryCountAutomationControl()
    {
        InitializeComponent();
    }
}
