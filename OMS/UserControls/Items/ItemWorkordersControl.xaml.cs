using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemWorkordersControl.xaml
/// </summary>
public partial class ItemWorkordersControl : UserControl
{
    /// <summary>
    /// Work order panel for an item, with no code-behind logic.
    /// </summary>
    public ItemWorkordersControl()
    {
        InitializeComponent();
    }
}
