/*
 * Carries an order id, its business object type and a draft flag.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Orders.Models;

public class OrderLinkedDocumentsInputModel
{
    public long? OrderId { get; set; }

    public BusinessObjectType OrderType { get; set; }

    public bool IsDraft { get; set; }
}
