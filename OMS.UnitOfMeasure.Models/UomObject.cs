/*
 * Bare unit reference with only an id, used as FromMeasure in the convert parameters.
 */
namespace OMS.UnitOfMeasure.Models
{
    public class UomObject : IUomObject
    {
        public long? UnitOfMeasureId { get; set; }
    }
}
