/*
 * Shape carrying both a unit id and, optionally, the full unit DTO.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUnitOfMeasured
    {
        public long? UnitOfMeasureId { get; set; }

        UnitOfMeasureDto? UnitOfMeasure { get; set; }
    }
}
