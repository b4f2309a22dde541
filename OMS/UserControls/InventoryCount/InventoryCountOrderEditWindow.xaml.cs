/*
 * Code-behind for a child control based on BaseChildControl; construction consists solely of
 * loading its XAML markup.
 */
using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.InventoryCount;

/// <summary>
/// Interaction logic for InventoryCountOrderEditWindow.xaml
/// </summary>
public partial class InventoryCountOrderEditWindow : BaseChildControl
{
    public InventoryCountOrderEditWindow()
    {
        InitializeComponent();
    }
}
