/*
 * Loads the InventoryAdjustment layout and turns each scroll change into a request for more rows
 * from its view model.
 */
using System.Windows;
using OMS.Controls;
using OMS.ViewModels.InventoryAdjustment;
using OMS.Reports.Client;
using OMS.Domain;
using OMS.Utils;
using OMS.Resources;
using OMS.Client.Data;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.Domain.Base;
using DevExpress.Xpf.Grid;

namespace OMS.UserControls.Items;

public partial class InventoryAdjustment : BaseChildControl
{
    public InventoryAdjustment()
    {
        InitializeComponent();
    }
    #region Events
    /// <summary>
    /// Runs on any scroll, extent or viewport change; DataContext must be an
    /// InventoryAdjustmentViewModel or the cast throws.
    /// </summary>
    private void ScrollViewer_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
    {
        ((InventoryAdjustmentViewModel)DataContext).LoadMoreCommand.Execute(null);
    }
    #endregion
}
