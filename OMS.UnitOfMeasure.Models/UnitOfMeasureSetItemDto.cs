using OMS.Shared.Common.Enums;

namespace OMS.UnitOfMeasure.Models
{
    /// <summary>
    /// The unit-of-measure set measure chosen for one business object, with the custom setting values picked for it.
    /// </summary>
    public class UnitOfMeasureSetItemDto
    {
        public long BusinessObjectId { get; set; }

        public BusinessObjectType BusinessObjectType { get; set; }

        public long? UnitOfMeasureSetMeasureId { get; set; }

        public bool ConvertQty { get; set; }

        public bool ConvertQtyUpMultiple { get; set; }

        public IList<UnitOfMeasureSetMeasureItemCustomSettingItemDto>? CustomSettings { get; set; }
    }
}
