/*
 * Entity kinds covered by global search, numbered implicitly from 0 (SaleOrder) to 13 (Project).
 */
namespace OMS.Models.Shared.GlobalSearch;

public enum GlobalSearchEntityType
{
    SaleOrder,
    PurchaseOrder,
    ShipOrder,
    PickOrder,
    Invoice,
    Bill,
    Rma,
    CreditMemo,
    JournalEntry,
    Customer,
    Vendor,
    Item,
    Task,
    Project
}
