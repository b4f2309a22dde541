/*
 * Batch convert request: items of one IUomObject type and the target unit id.
 */
namespace OMS.UnitOfMeasure.Models
{
    public class UomConvertActionParameter<T> where T : IUomObject
    {
        public IList<T>? Items { get; set; }

        public long? NewUnitOfMeasureId { get; set; }
    }
}
