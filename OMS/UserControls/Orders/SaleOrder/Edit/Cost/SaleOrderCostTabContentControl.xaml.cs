/*
 * Code-behind for the cost tab's content control; constructing it only builds the element tree
 * declared in its XAML.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using OMS.Core;
using OMS.Domain;
using OMS.Utils.Extensions;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost;

public partial class SaleOrderCostTabContentControl : UserControl
{
    public SaleOrderCostTabContentControl()
    {
        // Named elements are null until this returns.
        InitializeComponent();
    }
}
