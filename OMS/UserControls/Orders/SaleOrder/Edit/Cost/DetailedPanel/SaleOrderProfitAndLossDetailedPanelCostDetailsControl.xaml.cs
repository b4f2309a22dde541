/*
 * Code-behind for a WPF user control whose constructor only builds the element tree declared in
 * its XAML. Many namespaces are imported, but nothing here uses them beyond the base UserControl
 * type.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.Core;
using OMS.Domain;
using OMS.Shared.Common.Enums;
using OMS.Utils.Extensions;
using DevExpress.Xpf.Grid;
using OMS.Controls;
using OMS.Shared.Common;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel
{
    /// <summary>
    /// Interaction logic for SaleOrderProfitAndLossDetailedPanelCostDetailsControl.xaml
    /// </summary>
    public partial class SaleOrderProfitAndLossDetailedPanelCostDetailsControl : UserControl
    {
        #region Constructors

        public SaleOrderProfitAndLossDetailedPanelCostDetailsControl()
        {
            // Builds the tree from the XAML; named elements stay null until this call returns, so
            // any code added here goes after it.
            InitializeComponent();
        }

        #endregion
    }
}
