using OMS.ViewModels.Core;
using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemEditWarehousesControl.xaml
/// </summary>
public partial class ItemEditWarehousesControl : UserControl
{
    /// <summary>
    /// Warehouse section of item editing; it has no logic beyond loading its markup.
    /// </summary>
    public ItemEditWarehousesControl()
    {
        InitializeComponent();
    }
}
