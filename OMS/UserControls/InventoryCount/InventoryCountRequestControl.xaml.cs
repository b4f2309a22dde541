/*
 * Code-behind for a child control based on BaseChildControl, whose constructor just builds the
 * visual tree from its XAML markup.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.InventoryCount;

namespace OMS.UserControls.InventoryCount;

/// <summary>
/// Interaction logic for InventoryCountRequestControl.xaml
/// </summary>
public partial class InventoryCountRequestControl : BaseChildControl
{
    public InventoryCountRequestControl()
    {
        InitializeComponent();
    }
}
