/*
 * ItemListWindow is a BaseChildControl whose constructor only loads its XAML layout; it defines no
 * handlers or properties.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemListWindow.xaml
/// </summary>
public partial class ItemListWindow : BaseChildControl
{
    public ItemListWindow()
    {
        InitializeComponent();
    }
}
