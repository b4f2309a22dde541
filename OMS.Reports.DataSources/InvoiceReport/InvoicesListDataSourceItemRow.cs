/*
 * One row of an invoice list report, spanning invoice header data, sale order figures, a single
 * item line, cost and profit figures, and a custom ship-date field. Status fields use shared enums
 * for sync state, invoice type and sale order status, and only the order status is nullable. Money
 * and quantity fields are mostly non-nullable decimals that read zero when unset, while
 * OpenBalance, ItemQty and TotalLandedCost can stay blank.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.Invoice.Models;

namespace OMS.Reports.DataSources.InvoiceReport;

[HighlightedClass]
public class InvoicesListDataSourceItemRow
{
    [HighlightedMember]
    public long? Id { get; set; }

    [HighlightedMember]
    public string? CustomerName { get; set; }

    [HighlightedMember]
    public string? WarehouseName { get; set; }

    [HighlightedMember]
    public string? InvoiceNumber { get; set; }

    [HighlightedMember]
    public DateTime? CreateDate { get; set; }

    [HighlightedMember]
    public EntitySyncStatus SyncStatus { get; set; }
    
    [HighlightedMember]
    public string? CustomerPoNumber { get; set; }

    [HighlightedMember]
    public string? SalesOrderNumber { get; set; }

    [HighlightedMember]
    public string? ItemReceiptNumber { get; set; }

    [HighlightedMember]
    public DateTime? InvoiceDate { get; set; }

    [HighlightedMember]
    public DateTime? RequestedShipDate { get; set; }

    [HighlightedMember]
    public DateTime? ShippedDate { get; set; }

    [HighlightedMember]
    public string? ShippingAddress { get; set; }

    [HighlightedMember]
    public string? BillingAddress { get; set; }

    [HighlightedMember]
    public string? TaxName { get; set; }

    [HighlightedMember]
    public DateTime? DueDate { get; set; }

    [HighlightedMember]
    public string? Terms { get; set; }

    [HighlightedMember]
    public InvoiceType InvoiceStatus { get; set; }
    
    [HighlightedMember]
    public SaleOrderStatus? OrderStatus { get; set; }

    [HighlightedMember]
    public decimal TotalSales { get; set; }

    /// <summary>
    /// ProfitAndLossSummary starts null despite its non-nullable type, so each row needs a summary
    /// assigned before the report reads its members.
    /// </summary>
    [HighlightedMember]
    public InvoiceProfitAndLossSummary ProfitAndLossSummary { get; set; } = null!;

    [HighlightedMember]
    public decimal OriginalAmount { get; set; }

    [HighlightedMember]
    public decimal Payment { get; set; }

    [HighlightedMember]
    public decimal? OpenBalance { get; set; }

    /// <summary>
    /// The four So-prefixed values are stored beside the invoice's own amounts; none of them is
    /// computed here.
    /// </summary>
    [HighlightedMember]
    public decimal SoTotalAmount { get; set; }

    [HighlightedMember]
    public decimal SoBalanceToShip { get; set; }

    [HighlightedMember]
    public decimal SoQty { get; set; }

    [HighlightedMember]
    public decimal SoQtyToShip { get; set; }

    [HighlightedMember]
    public decimal ShippedInvoicedAmount { get; set; }

    [HighlightedMember]
    public decimal ShippedInvoicedQty { get; set; }

    /// <summary>
    /// Aging is a plain int that reads zero when unset; nothing in this class computes it from the
    /// dates above.
    /// </summary>
    [HighlightedMember]
    public int Aging { get; set; }

    [HighlightedMember]
    public string? Brands { get; set; }

    [HighlightedMember]
    public string? Categories { get; set; }

    /// <summary>
    /// The item fields describe one item line, so a single row can carry item detail next to the
    /// invoice totals.
    /// </summary>
    [HighlightedMember]
    public string? ItemName { get; set; }

    [HighlightedMember]
    public string? ItemDescription { get; set; }

    [HighlightedMember]
    public decimal? ItemQty { get; set; }

    [HighlightedMember]
    public string? ItemUnitOfMeasureAbbreviation { get; set; }

    [HighlightedMember]
    public decimal ItemPrice { get; set; }

    [HighlightedMember]
    public decimal ItemAmount { get; set; }

    [HighlightedMember]
    public bool IsCheck { get; set; }

    [HighlightedMember]
    public decimal Cogs { get; set; }

    [HighlightedMember]
    public decimal TotalCogs { get; set; }

    [HighlightedMember]
    public decimal LandedCost { get; set; }

    [HighlightedMember]
    public decimal? TotalLandedCost { get; set; }

    /// <summary>
    /// TotalCost is stored on its own; nothing here adds Cogs, TotalCogs or LandedCost into it.
    /// </summary>
    [HighlightedMember]
    public decimal TotalCost { get; set; }
    
    /// <summary>
    /// The custom ship date is held as text rather than a DateTime, so the report shows it as
    /// given. Its column caption travels with every row in CustomFieldShipDateColumnName, and
    /// ShowCustomFieldShipDate starts false.
    /// </summary>
    [HighlightedMember]
    public string? CustomFieldShipDate { get; set; }
    
    [HighlightedMember]
    public string? CustomFieldShipDateColumnName { get; set; }
    
    [HighlightedMember]
    public bool ShowCustomFieldShipDate { get; set; } = false;
    
    [HighlightedMember]
    public decimal TaxAmount { get; set; }
}
