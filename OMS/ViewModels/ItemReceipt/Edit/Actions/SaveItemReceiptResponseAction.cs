/*
 * After an item receipt is saved, opens the transactions named in the save response: each bill
 * when OpenBill is set, and each damage-replacement purchase order. CanInvokeInternal allows the
 * action only when there is at least one such transaction to open. InvokeInternal starts one open
 * per id through the navigation helper.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Managers.ResponseActions;
using OMS.Server.ApiResponse.Shared.Models.ItemReceipt;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.ItemReceipt.Edit.Actions;

public class SaveItemReceiptResponseAction : ResponseActionBase<SaveItemReceiptResponseModel>
{
    #region Fields

    private readonly ViewParams _viewParams;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    #endregion Fields

    #region Constructors

    public SaveItemReceiptResponseAction(ITransactionNavigationHelper transactionNavigationHelper, ViewParams viewParams)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _viewParams = viewParams;
    }

    #endregion Constructors

    #region BaseOverride

    protected override bool CanInvokeInternal(SaveItemReceiptResponseModel param)
    {
        // && binds tighter than ||, so this reads as (OpenBill and at least one bill id) or at
        // least one replacement PO id.
        return param.OpenBill && param.BillIds != null && param.BillIds.Count > 0 || 
               param.DamageReplacementPoIds != null && param.DamageReplacementPoIds.Count > 0;
    }

    protected override void InvokeInternal(SaveItemReceiptResponseModel param)
    {
        if (param.OpenBill && param.BillIds != null)
        {
            foreach (var billId in param.BillIds)
            {
                // Forget() starts each open without awaiting it, so the loop does not wait for one
                // transaction to open before starting the next.
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, billId).Forget();
            }
        }

        if (param.DamageReplacementPoIds != null)
        {
            foreach (var poId in param.DamageReplacementPoIds)
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, poId).Forget();
            }
        }
    }

    #endregion
}
