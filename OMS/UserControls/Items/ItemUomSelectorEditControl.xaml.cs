using OMS.ViewModels.Core;
using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemUomSelectorEditControl.xaml
/// </summary>
public partial class ItemUomSelectorEditControl : UserControl
{
    /// <summary>
    /// Unit of measure selector used inside item editing, driven by the inherited DataContext.
    /// </summary>
    public ItemUomSelectorEditControl()
    {
        InitializeComponent();
    }
}
