/*
 * Dialog content that asks whether a channel should apply to this order only or become the
 * customer's default. InitializeAsync fills the channel and customer name runs. Each button
 * returns a ConfirmChannelAssignmentOutputParam through DialogContainer.SetResult.
 */
using System.Windows;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.Edit.DialogModels.ConfirmChannelAssignment;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs;

/// <summary>
/// Control for confirming whether to assign a channel to customer or just this order
/// </summary>
public partial class ConfirmChannelAssignmentControl : BaseDialogContent<ConfirmChannelAssignmentInputParam>
{
    #region Methods

    #region Public

    public ConfirmChannelAssignmentControl()
    {
        InitializeComponent();
    }

    #endregion

    #region Public

    /// <summary>
    /// The names are set here directly, with no separate Initialize override. param must be
    /// non-null, since its properties are read without a check.
    /// </summary>
    public override Task InitializeAsync(ConfirmChannelAssignmentInputParam param)
    {
        ChannelNameRun.Text = param.ChannelName;
        CustomerNameRun.Text = param.CustomerName;
        return base.InitializeAsync(param);
    }

    #endregion

    #region Private

    /// <summary>
    /// AssignToCustomer false limits the channel to this order. Both handlers return a non-null
    /// result.
    /// </summary>
    private void ThisOrderOnlyButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
        var result = new ConfirmChannelAssignmentOutputParam
        {
            AssignToCustomer = false
        };
        DialogContainer.SetResult(result);
    }

    private void SetAsCustomerDefaultButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
        var result = new ConfirmChannelAssignmentOutputParam
        {
            AssignToCustomer = true
        };
        DialogContainer.SetResult(result);
    }

    #endregion

    #endregion
}
