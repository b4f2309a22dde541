namespace OMS.Domain.Enums;

/// <summary>
/// Selects whether the bill or the coin breakdown is shown.
/// </summary>
public enum CloseCashRegisterCoinDetailType
{
    BillDetails,
    CoinDetails,

    // Read by the code under other names: the same breakdowns.
    Bill = BillDetails,
    Coin = CoinDetails,
}
