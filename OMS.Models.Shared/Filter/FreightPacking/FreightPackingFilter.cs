using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.FreightPacking;

namespace OMS.Models.Shared.Filter.FreightPacking
{
    /// <summary>
    /// Freight packings, optionally with available quantity for one location.
    /// </summary>
    public class FreightPackingFilter : NameFilter
    {
        /// <summary>
        /// Packing types to match; null or empty means no type criterion.
        /// </summary>
        public FreightPackingType[] Types { get; set; }

        public long? ItemId { get; set; }

        /// <summary>
        /// Должен приходить fromLocationId из отгрузки (актуально только для Pallets, cases, Gaylord)
        /// </summary>
        public long? InventoryLocationId { get; set; }

        /// <summary>
        /// Расчитывать доступное кол-во (актуально только для Pallets, cases, Gaylord)
        /// </summary>
        public bool LoadQty { get; set; }

        /// <summary>
        /// Load packings specified for inventory location only
        /// </summary>
        public bool LoadBySpecifiedLocation { get; set; }
    }
}
