/*
 * Holds one invoice as a selectable list row: its customer, warehouse, a single item's quantity,
 * price and amount, tax ids and rate, open balance and the QBId and QBSyncToken values. Only
 * Selected raises a change notification, through the inherited OnPropertyChanged, so a bound view
 * follows selection while the other properties change silently. Error and ErrorReason let a caller
 * mark the row as failed and say why.
 */
using OMS.Domain.Base;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.Invoice;

public class InvoiceInfoModel : SimpleNotifyModel, IBaseListItemModel, ISelectableItemViewModel
{
    private bool _selected;

    public long? Id { get; set; }
    public long? CustomerId { get; set; }
    public string Customer { get; set; }
    public string InvoiceNumber { get; set; }

    public InvoiceType InvoiceType { get; set; }

    public DateTime? InvoiceDate { get; set; }
    public long? WarehouseId { get; set; }
    public string Warehouse { get; set; }

    public long? ItemId { get; set; }
    public string ItemName { get; set; }
    public decimal ItemQty { get; set; }
    public decimal ItemPrice { get; set; }
    public decimal ItemAmount { get; set; }

    public long? TaxItemId { get; set; }
    public long? TaxCodeId { get; set; }
    public decimal TaxRate { get; set; }

    public decimal OpenBalance { get; set; }
    public string QBId { get; set; }
    public string QBSyncToken { get; set; }

    public bool Selected
    {
        get => _selected;
        set
        {
            // Notifies on every assignment, even when the value does not change.
            _selected = value;
            OnPropertyChanged(nameof(Selected));
        }
    }

    public bool Error { get; set; }
    public string ErrorReason { get; set; }
}
