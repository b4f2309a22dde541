/*
 * Order default as read: the business object type with its unit id and, optionally, that measure's
 * DTO.
 */
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureSetOrderDefaultDto : BaseDto
    {
        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureSetMeasureDto? MeasureDto { get; set; }

        public UnitOfMeasureBusinessObjectType Type { get; set; }
    }
}
