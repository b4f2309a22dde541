/*
 * Creates a vendor credit from the selected lines of a saved bill, and carries out the follow-up
 * chosen in an actions manager dialog: save, print, email, refresh or close. Both handlers set the
 * busy state with Wait and clear it in a finally block. Both reload the bill through
 * RefreshDataInternal when the bill view stays in use.
 */
#pragma warning disable IDE0060 // Remove unused parameter

using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using ActionModel = OMS.Models.Shared.ActionModel;
using BillModel = OMS.Domain.Models.Bill.BillModel;
using BillItemModel = OMS.Domain.Models.Bill.BillItemModel;


namespace OMS.ViewModels.Bill.Edit
{
    public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>, ISyncEntityViewModel,
        IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
    {
        #region === OVERRIDES ===

        #region RECALCULATE
        protected async Task OnCreateVendorCreditClick()
        {
            // Only a bill that already has an id can be credited; for an unsaved bill the handler
            // does nothing.
            if (Model.Id != null)
            {
                Wait();

                try
                {
                    var resultValue = OrderItems
                        .Where(x => !x.IsEmptyItem && x.Selected)
                        .ToList();

                    // A plain selected line contributes its own id, while a line with merged items
                    // is skipped here.
                    var orderItemsSelected = resultValue.Where(x => x.Model.Id.HasValue && x.Model.MergedItems.IsEmpty())
                        .Select(x => x.Model.Id!.Value).ToList();

                    // A merged line contributes the ids of its merged items instead of its own, so
                    // a line merging items 7 and 9 adds 7 and 9.
                    var builtItems = resultValue
                        .Where(x => x.Model.MergedItems.IsNotEmpty())
                        .SelectMany(x => x.Model.MergedItems)
                        .Where(x => x.Id.HasValue)
                        .Select(x => x.Id!.Value)
                        .ToList();

                    // Union drops duplicates, so [3, 7] and [7, 9] become [3, 7, 9].
                    orderItemsSelected = orderItemsSelected.Union(builtItems).ToList();

                    var validationResult = await _vendorCreditService.CreateVendorCreditByBill(Model.Id!.Value, orderItemsSelected);

                    // A null VendorCredit means no credit was created, and ErrorReason is shown
                    // instead.
                    if (validationResult.VendorCredit != null)
                    {
                        // Id is cleared and the returned credit and a flag are stored in
                        // ViewParams before the dialog call.
                        ViewParams["Id"] = null;
                        ViewParams["InputModel"] = validationResult.VendorCredit;
                        ViewParams["CreatedFromBill"] = true;
                        _navigationExplorer.ShowVendorCreditDialog();
                        await RefreshDataInternal();
                    }
                    else
                    {
                        _messageDialog.Show(validationResult.ErrorReason);
                    }
                }
                finally
                {
                    Wait(false);
                }
            }
        }

        #endregion RECALCULATE
        #endregion === OVERRIDES ===

        #region Actions

        protected async Task OnActionsManagerRefreshActionExecuteInternal()
        {
            // With no stored result, the handler only clears the busy state.
            var result = ViewParams.Get<ActionModel>("ActionsManagerResult");
            if (result != null)
            {
                Wait(true);

                try
                {
                var skipClose = false;

                // Any output action or an explicit SkipClose keeps the view open. The flag is
                // passed to SaveInternal and checked again at the end.
                if (result.OutputAction != ActionsManagerNextActionOutput.None || result.SkipClose)
                {
                    skipClose = true;
                }

                if (result.NextAction == ActionsManagerNextAction.SaveAndNew || result.NextAction == ActionsManagerNextAction.SaveAndStay)
                {
                    // SaveAndNew and SaveAndStay pass false as the second argument, while
                    // SaveAndClose passes true; the other arguments match.
                    var saveResult = await SaveInternal(null, false, true, result.Reason, result.DeleteLinkedFreightItems, false, ActionsManagerNextActionOutput.None, skipClose);

                    // A failed save stops here, so no print, email, message or close follows.
                    if (!saveResult)
                    {
                        Wait(false);
                        return;
                    }
                }
                else if (result.NextAction == ActionsManagerNextAction.SaveAndClose)
                {
                    var saveResult =
                        await SaveInternal(null, true, true, result.Reason, result.DeleteLinkedFreightItems, false, ActionsManagerNextActionOutput.None, skipClose);

                    if (!saveResult)
                    {
                        Wait(false);
                        return;
                    }
                }

                // Print and email run after a successful save, or without any save when NextAction
                // is none of the three save actions.
                if (result.OutputAction == ActionsManagerNextActionOutput.Print)
                {
                    await PrintReport(null);
                }

                if (result.OutputAction == ActionsManagerNextActionOutput.Email)
                {
                    await EmailReport(null);
                }

                Messenger.Send(EventMessageTypes.BillChanged, Model);

                // Only SaveAndStay reloads the bill. Any other action closes the owner unless
                // skipClose is set, so SaveAndClose with Print leaves the view open.
                if (result.NextAction == ActionsManagerNextAction.SaveAndStay)
                {
                    await RefreshDataInternal();
                }
                else
                {
                    if (!skipClose)
                    {
                        _navigationExplorer.CloseOwnerByViewModel(this);
                    }
                }
                }
                finally
                {
                    Wait(false);
                }
            }
            else
            {
                Wait(false);
            }
        }

        #endregion
    }
}
