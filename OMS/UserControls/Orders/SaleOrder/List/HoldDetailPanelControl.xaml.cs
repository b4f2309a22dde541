/*
 * Code-behind for a WPF user control whose constructor only builds the element tree declared in
 * its XAML. Printing, grid, JSON and data-access namespaces are imported, but no member here uses
 * them, so the control adds no state or handlers of its own.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;
using System.Windows.Documents;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using System.Collections.Generic;
using OMS.Core;
using OMS.UserControls.Orders.SaleOrder.Edit;
using OMS.UserControls.Orders.SaleOrder.Lots;
using OMS.Domain.Enums;
using OMS.Utils.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.Shared.Common;
using OMS.Controls;
using OMS.Client.Data;
using OMS.Managers;
using OMS.View.Core.Windows;
using OMS.View.Core.Converters;
using Newtonsoft.Json;

namespace OMS.UserControls.Orders.SaleOrder.List;

/// <summary>
/// Interaction logic for HoldDetailPanelControl.xaml
/// </summary>
public partial class HoldDetailPanelControl : UserControl
{
    #region Constructors

    public HoldDetailPanelControl()
    {
        // Builds the tree from the XAML; named elements stay null until this call returns, so code
        // added here goes after it.
        InitializeComponent();
    }

    #endregion
}
