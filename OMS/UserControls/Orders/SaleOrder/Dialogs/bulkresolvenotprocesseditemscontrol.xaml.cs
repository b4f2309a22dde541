/*
 * Code-behind for a BaseChildControl-based child control whose only logic is the constructor,
 * which loads its XAML layout via InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs;

public partial class BulkResolveNotProcessedItemsControl : BaseChildControl
{
    #region Methods

    #region Public

    public BulkResolveNotProcessedItemsControl()
    {
        InitializeComponent();
    }

    #endregion

    #endregion
}
