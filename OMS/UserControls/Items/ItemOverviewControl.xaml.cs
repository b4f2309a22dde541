/*
 * ItemOverviewControl is a BaseChildControl whose constructor only loads its XAML layout; it adds
 * no members.
 */
using System.Windows;
using OMS.Client.Data;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemOverviewControl.xaml
/// </summary>
public partial class ItemOverviewControl : BaseChildControl
{
    public ItemOverviewControl()
    {
        InitializeComponent();
    }
}
