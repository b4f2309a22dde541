/*
 * Pairs an IUomObject-derived value with a FromMeasure unit object; both are optional.
 */
namespace OMS.UnitOfMeasure.Models
{
    public class ConvertUomParameter<T> where T : IUomObject
    {
        public T? Object { get; set; }

        public UomObject? FromMeasure { get; set; }
    }
}
