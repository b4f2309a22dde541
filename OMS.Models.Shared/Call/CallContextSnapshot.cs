/*
 * Captures a customer's account figures for a call: open balance, open task and order counts, the
 * last order summary and a contact email. It also holds counts and item lists of sale orders,
 * invoices, payments and ship orders over windows named 90d and 120d.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Call;

/// <summary>
/// A snapshot of a customer's account and activity state, captured at the
/// time of an inbound call for the call popup/preview.
/// </summary>
public class CallContextSnapshot
{
    public decimal? OpenBalance { get; set; }
    public int? OpenTasksCount { get; set; }
    public int? OrdersCount90d { get; set; }
    public string? LastOrderSummary { get; set; }
    public string? ContactEmail { get; set; }

    public int? SaleOrdersCount120d { get; set; }
    public int? InvoicesCount120d { get; set; }
    public int? PaymentsCount120d { get; set; }
    public int? ShipOrdersCount120d { get; set; }

    public IList<CallDocumentSnapshotItem> SaleOrders120d { get; set; }
    public IList<CallDocumentSnapshotItem> Invoices120d { get; set; }
    public IList<CallDocumentSnapshotItem> Payments120d { get; set; }
    public IList<CallDocumentSnapshotItem> ShipOrders120d { get; set; }
}

/// <summary>
/// One document row in a snapshot list, with name, date, status text, status id and colour, amount
/// and open balance; every field but Id may be null.
/// </summary>
public class CallDocumentSnapshotItem
{
    public long Id { get; set; }
    public string? Name { get; set; }
    public DateTime? Date { get; set; }
    public string? Status { get; set; }
    public decimal? Amount { get; set; }
    public int? StatusId { get; set; }
    public decimal? OpenBalance { get; set; }
    public string? StatusColor { get; set; }
}
