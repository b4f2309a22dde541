/*
 * Count and amount of one coin type at a register close, both nullable.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared.CashRegister;

public class CloseCashRegisterCoinDetailDto : BaseDto
{
    public CoinType CoinType { get; set; }

    public decimal? Count { get; set; }

    public decimal? Amount { get; set; }
}
