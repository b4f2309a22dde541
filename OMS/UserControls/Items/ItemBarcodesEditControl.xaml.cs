/*
 * ItemBarcodesEditControl is a plain UserControl with no code-behind logic: the constructor only
 * loads its XAML layout.
 */
using System.Windows.Controls;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemBarcodesEditControl.xaml
/// </summary>
public partial class ItemBarcodesEditControl : UserControl
{
    public ItemBarcodesEditControl()
    {
        InitializeComponent();
    }
}
