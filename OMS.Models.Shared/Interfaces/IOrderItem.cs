/*
 * Read-only order line: a selling item, a description and a Guid internal id.
 */
using OMS.Models.Shared.Item.SellingItem;
using System;

namespace OMS.Models.Shared.Interfaces;

public interface IOrderItem
{
    SellingItemModel Item { get; }
    string Description { get; }
    public Guid InternalId { get; }
}
