/*
 * Exposes one vendor credit's return figures for a bill item as a read-only row; StatusName turns
 * the status value into its enum description for display.
 */
using OMS.Shared.Common.Extensions;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Bill.ProfitAndLoss;
using OMS.Shared.Common.Enums.Credits;

namespace OMS.ViewModels.Bill.Edit.ProfitAndLoss.VendorReturns;

public class BillVendorReturnItemViewModel : NotificationObject<BillItemVendorReturnDto>
{
    public long VendorCreditId => Model.VendorCreditId;

    public string? VendorCreditNumber => Model.VendorCreditNumber;

    public DateTime? VendorCreditDate => Model.VendorCreditDate;

    public VendorCreditStatus Status => Model.Status;

    public string StatusName => Model.Status.GetEnumDescription();

    public decimal ReturnedQty => Model.ReturnedQty;

    public decimal ReturnAmount => Model.ReturnAmount;

    public decimal ReturnAmountPerPiece => Model.ReturnAmountPerPiece;
}
