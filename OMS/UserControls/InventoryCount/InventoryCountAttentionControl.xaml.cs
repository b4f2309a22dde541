/*
 * Code-behind for a child control built on BaseChildControl; its constructor does nothing beyond
 * loading the XAML markup through InitializeComponent.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.InventoryCount;

/// <summary>
/// Interaction logic for InventoryCountAttentionControl.xaml
/// </summary>
public partial class InventoryCountAttentionControl : BaseChildControl
{
    public InventoryCountAttentionControl()
    {
        InitializeComponent();
    }
}
