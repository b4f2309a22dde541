namespace OMS.Models.Shared.PurchaseOrder;

/// <summary>
/// An amount charged on an order.
/// </summary>
public class PurchaseOrderChargeDto
{
    public decimal? Amount { get; set; }
}

/// <summary>
/// Whether the order can be closed now, and why not.
/// </summary>
public class PurchaseOrderClosingStateDto
{
    public bool CanBeClosed { get; set; }

    public string Message { get; set; }
}

/// <summary>
/// An address the order's e-mails were not sent to, with the reason.
/// </summary>
public class EmailSkipLogDto
{
    public string Email { get; set; }

    public string Reason { get; set; }

    public DateTime? Date { get; set; }
}
