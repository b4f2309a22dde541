/*
 * Code-behind for a child control derived from BaseChildControl; construction just loads the
 * markup-defined layout with InitializeComponent and adds no behavior.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs;

public partial class BulkShipSaleOrderItemsFromExcelControl : BaseChildControl
{
    #region Methods

    #region Public

    public BulkShipSaleOrderItemsFromExcelControl()
    {
        InitializeComponent();
    }

    #endregion

    #endregion
}
