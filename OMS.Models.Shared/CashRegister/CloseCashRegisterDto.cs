/*
 * Describes one cash register close: opening balance, counted checks, bills and coins, and what is
 * left in the drawer. It also holds sales, returns, discounts, taxes, payouts, totals per payment
 * method, and who opened and closed the register and when. CoinDetails and Checks hold the counted
 * lines, while Status, Note, BatchNumber and RegisterDayId tie the close to its state and day.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.CashRegister.Report;
using OMS.Models.Shared.Dictionaries.CashRegister;

namespace OMS.Models.Shared.CashRegister;

public class CloseCashRegisterDto : BaseDto
{
    public CloseCashRegisterDto()
    {
        // Both lists start empty rather than null, so counted lines can be added right after
        // construction.
        CoinDetails = new List<CloseCashRegisterCoinDetailDto>();
        Checks = new List<CloseCashRegisterCheckDto>();
    }

    public long CashRegisterId { get; set; }

    public decimal? OpeningBalance { get; set; }

    public decimal? CheckCount { get; set; }

    public decimal? CheckAmount { get; set; }

    public decimal? CashAmount { get; set; }

    public decimal TotalAmount { get; set; }

    public decimal? BillCount { get; set; }

    public decimal? CoinsCount { get; set; }

    public decimal? LeaveBills { get; set; }

    public decimal? LeaveCoins { get; set; }

    /// <summary>
    /// Uses lifted decimal addition, so the result is null if either part is null; LeaveCoins 5
    /// with LeaveBills null gives null, while 5 and 40 give 45.
    /// </summary>
    public decimal? TotalLeave => LeaveCoins + LeaveBills;

    public decimal Payouts { get; set; }

    public decimal Sales { get; set; }

    public decimal Returns { get; set; }

    public decimal Discount { get; set; }

    public decimal Taxes { get; set; }

    public decimal AppliedOnAccount { get; set; }

    public decimal OpenBalance { get; set; }

    public decimal? Deposit { get; set; }

    /// <summary>
    /// The account is nullable; ChartOfAccount carries its short info when it is set.
    /// </summary>
    public long? ChartOfAccountId { get; set; }

    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

    public decimal PaidIn { get; set; }

    public decimal PaidOut { get; set; }

    public decimal CheckTotal { get; set; }

    public decimal CashTotal { get; set; }

    public decimal CreditCardTotal { get; set; }

    public decimal GiftCardTotal { get; set; }

    public decimal VoucherTotal { get; set; }

    public decimal OnAccount { get; set; }

    public decimal TotalPayment { get; set; }

    public decimal Total { get; set; }

    public IList<CloseCashRegisterCoinDetailDto> CoinDetails { get; set; }

    public IList<CloseCashRegisterCheckDto> Checks { get; set; }

    public CashRegisterDto CashRegister { get; set; }

    public DateTime? OpenDate { get; set; }

    public DateTime? CloseDate { get; set; }

    public string OpenUserName { get; set; }

    public string CloseUserName { get; set; }

    public CloseCashRegisterStatus Status { get; set; }

    public string Note { get; set; }

    public bool IsCheckNotFound { get; set; }

    public string BatchNumber { get; set; }

    public long RegisterDayId { get; set; }
}
