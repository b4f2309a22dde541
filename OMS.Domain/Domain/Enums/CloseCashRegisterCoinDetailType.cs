/*
 * Separates bill details from coin details when a cash register is closed.
 */
namespace OMS.Domain.Enums;

public enum CloseCashRegisterCoinDetailType
{
    BillDetails,
    CoinDetails,
}
