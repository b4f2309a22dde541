/*
 * Unlink request holding a pallet id and the ship order item ids to unlink it from, both set once
 * through the constructor.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class UnlinkPalletContract : IdModel
{
    public UnlinkPalletContract(long? id, IList<long> unlinkFromShipOrderItemIds)
    {
        this.Id = id;
        UnlinkFromShipOrderItemIds = unlinkFromShipOrderItemIds;
    }
    
    public IList<long> UnlinkFromShipOrderItemIds { get; }
}
