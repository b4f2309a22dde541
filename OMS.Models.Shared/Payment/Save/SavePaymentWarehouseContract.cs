/*
 * Pairs an inherited id with an optional warehouse id for saving a payment's warehouse.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Payment.Save
{
    public class SavePaymentWarehouseContract : IdModel
    {
        public long? WarehouseId { get; set; }
    }
}
