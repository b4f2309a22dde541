/*
 * ItemPriceListCostHistoryControl loads its XAML layout and adds one bindable bool, ShowTabs.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.UserControls.Items.DetailedPanelContentControls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemPriceListCostHistoryControl.xaml
/// </summary>
public partial class ItemPriceListCostHistoryControl : UserControl
{
    public bool ShowTabs
    {
        get => (bool)GetValue(ShowTabsProperty);
        set => SetValue(ShowTabsProperty, value);
    }
    /// <summary>
    /// No metadata, so the default is false and no callback runs; bindings bypass the wrapper, so
    /// it must stay a bare GetValue/SetValue.
    /// </summary>
    public static readonly DependencyProperty ShowTabsProperty =
        DependencyProperty.Register(nameof(ShowTabs), 
            typeof(bool), 
            typeof(ItemPriceListCostHistoryControl));

    public ItemPriceListCostHistoryControl()
    {
        InitializeComponent();
    } 
}
