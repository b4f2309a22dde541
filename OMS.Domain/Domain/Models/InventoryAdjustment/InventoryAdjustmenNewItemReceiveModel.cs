/*
 * Extends IdModel with one nullable new quantity value.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.InventoryAdjustment
{
    public class InventoryAdjustmenNewItemReceiveModel : IdModel
    {
        public decimal? NewQty { get; set; }
    }
}
