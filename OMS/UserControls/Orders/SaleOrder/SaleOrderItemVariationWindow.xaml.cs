/*
 * Code-behind for a BaseChildControl-derived view that builds its XAML content directly in the
 * constructor and adds nothing else.
 */
using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder;

/// <summary>
/// Interaction logic for SaleOrderItemVariationWindow.xaml
/// </summary>
public partial class SaleOrderItemVariationWindow : BaseChildControl
{
    public SaleOrderItemVariationWindow()
    {
        InitializeComponent();
    }
}
