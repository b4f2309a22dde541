/*
 * Code-behind for a plain WPF UserControl panel; the constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.InventoryCount.Panels;

/// <summary>
/// Interaction logic for InventoryCountOrderMergeItemsPanel.xaml
/// </summary>
public partial class InventoryCountOrderMergeItemsPanel : UserControl
{
    public InventoryCountOrderMergeItemsPanel()
    {
        InitializeComponent();
    }
}
