/*
 * Dialog content that shows an item's old and new names and returns the user's decision through
 * DialogContainer.SetResult. Yes and No return a ChangeItemUpdatesOutputParam with NeedChange set
 * to true or false. Cancel returns null, which callers must handle as no answer at all.
 */
using System.Windows;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.Edit.DialogModels.ChangeItemUpdates;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs;


public partial class ChangeItemWithUpdatesControl : BaseDialogContent<ChangeItemUpdatesInputParam>
{
    #region Methods

    #region Public

    public ChangeItemWithUpdatesControl()
    {
        InitializeComponent();
    }

    #endregion

    #region Private

    private void CancelButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
        DialogContainer.SetResult(null);
    }

    private void NoButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
        var result = new ChangeItemUpdatesOutputParam
        {
            NeedChange = false
        };
        DialogContainer.SetResult(result);
    }

    private void YesButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
        var result = new ChangeItemUpdatesOutputParam
        {
            NeedChange = true
        };
        DialogContainer.SetResult(result);
    }

    #endregion

    #region Public

    public override Task InitializeAsync(ChangeItemUpdatesInputParam param)
    {
        Initialize(param);

        return base.InitializeAsync(param);
    }

    public override void Initialize(ChangeItemUpdatesInputParam param)
    {
        // The null-conditional reads let a null param through: both name texts are then set to
        // null instead of throwing.
        OldItemName.Text = param?.OldItemName;
        NewItemName.Text = param?.NewItemName;
    }

    #endregion

    #endregion
}
