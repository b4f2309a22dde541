namespace OMS.Models.Shared.CashRegister;

/// <summary>
/// Selects the transactions of one register and warehouse in a period, optionally of one closing.
/// </summary>
public class CashRegisterTransactionFilterModel
{
    public long? CloseCashRegisterId { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public long? WarehouseId { get; set; }

    public long? CashRegisterId { get; set; }

    public bool ShowArchived { get; set; }
}
