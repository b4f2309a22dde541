/*
 * An id list handed to the IdsModel base constructor, paired with one item id; construction needs
 * both.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder
{
    public class CheckShipOrderItemNegativeModel : IdsModel
    {
        public CheckShipOrderItemNegativeModel(IList<long> ids, long itemId) : base(ids)
        {
            ItemId = itemId;
        }

        public long ItemId { get; set;}
    }
}
