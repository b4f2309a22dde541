/*
 * Pairs a carrier type with a warehouse id, which may be null.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LtlSettings
{
    public class CleanTokenModel
    {
        public long? WarehouseId { get; set; }
        public CarrierType CarrierType { get; set; }
    }
}
