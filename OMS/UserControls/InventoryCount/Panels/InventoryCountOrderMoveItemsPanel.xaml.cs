/*
 * Code-behind for a plain WPF UserControl panel whose constructor just loads its markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.InventoryCount.Panels;

/// <summary>
/// Interaction logic for InventoryCountOrderMoveItemsPanel.xaml
/// </summary>
public partial class InventoryCountOrderMoveItemsPanel : UserControl
{
    public InventoryCountOrderMoveItemsPanel()
    {
        InitializeComponent();
    }
}
