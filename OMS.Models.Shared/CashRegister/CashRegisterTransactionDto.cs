using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CashRegister;

/// <summary>
/// One transaction row of a cash register period.
/// </summary>
public class CashRegisterTransactionDto : BaseDto
{
}
