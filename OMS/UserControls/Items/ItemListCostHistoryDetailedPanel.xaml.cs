/*
 * Code-behind that only loads its XAML layout, with no logic of its own.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemListCostHistoryDetailedPanel.xaml
/// </summary>
public partial class ItemListCostHistoryDetailedPanel : BaseChildControl
{
    public ItemListCostHistoryDetailedPanel()
    {
        // Named elements from the markup are created by this call.
        InitializeComponent();
    }
}
