/*
 * Request to delete pick order items by their ids, with a reason.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.PickOrder.DeleteItem;

public class DeletePickOrderItemsModel
{
    public IList<long> PickOrderItemIds { get; set; }
    public string Reason { get; set; }
}
