/*
 * Code-behind for a WPF user control whose constructor only builds the element tree declared in
 * its XAML. Printing, bar, grid and editor namespaces are imported but unused by any member here,
 * so the control keeps no state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using System.Collections.Generic;
using DevExpress.XtraPrinting.Drawing;
using OMS.Core;
using OMS.Domain.Enums;
using OMS.Core.Base;
using OMS.UserControls.Orders.SaleOrder.Edit;
using OMS.Utils.Extensions;
using OMS.View.Core.Converters;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder.List;

/// <summary>
/// Interaction logic for SaleOrderListContentControl.xaml
/// </summary>
public partial class SaleOrderListContentControl : UserControl
{
    #region Constructors

    public SaleOrderListContentControl()
    {
        // Builds the tree from the XAML; named elements stay null until this call returns, so code
        // added here goes after it.
        InitializeComponent();
    }

    #endregion
}
