/*
 * Base contract shared by the IUom* interfaces here, contributing only the nullable
 * UnitOfMeasureId.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomObject
    {
        public long? UnitOfMeasureId { get; set; }
    }
}
