using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Shared.Bill.ProfitAndLoss;

/// <summary>
/// A single vendor-credit allocation line that returns stock for a given bill line.
/// One row per vendor-credit item that has <c>ItemBillId</c> set, independent of credit status.
/// Pushed -V entries are represented by <see cref="VendorCreditStatus.Pushed"/>; drafts use <see cref="VendorCreditStatus.Draft"/>.
/// The UI applies the "Include DRAFT" toggle to filter out drafts. Server callers receive all rows.
/// </summary>
public class BillItemVendorReturnDto
{
    public long VendorCreditId { get; set; }
    public long VendorCreditItemId { get; set; }
    public string? VendorCreditNumber { get; set; }
    public DateTime? VendorCreditDate { get; set; }
    public VendorCreditStatus Status { get; set; }
    public decimal ReturnedQty { get; set; }
    public decimal ReturnAmount { get; set; }
    /// <summary>
    /// Computed via the shared helper, so zero-quantity handling is decided there.
    /// </summary>
    public decimal ReturnAmountPerPiece => BillProfitAndLossMathHelper.PerPiece(ReturnAmount, ReturnedQty);
    /// <summary>
    /// Total row count for paging, repeated on each row.
    /// </summary>
    public long TotalCount { get; set; }
}
