/*
 * ItemQuickSearchListWindow is a BaseChildControl whose constructor only loads its XAML layout; it
 * adds no members.
 */
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemQuickSearchListWindow.xaml
/// </summary>
public partial class ItemQuickSearchListWindow : BaseChildControl
{
    public ItemQuickSearchListWindow()
    {
        InitializeComponent();
    }
}
