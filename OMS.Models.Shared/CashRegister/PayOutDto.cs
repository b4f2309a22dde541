/*
 * Pay-out form data for a register: register and account names, warehouse, an owner given by name,
 * id and CustomerType, the current balance, an amount that may be empty, and a reason.
 */
using OMS.Models.Shared.Enums.Customer;

namespace OMS.Models.Shared.CashRegister;

public class PayOutDto
{
    public string CashRegister { get; set; }

    public long? WarehouseId { get; set; }

    public string ChartOfAccount { get; set; }

    public string Owner { get; set; }

    public long? OwnerId { get; set; }

    public CustomerType OwnerType { get; set; }

    public decimal Balance { get; set; }

    public decimal? Amount { get; set; }

    public string Reason { get; set; }
}
