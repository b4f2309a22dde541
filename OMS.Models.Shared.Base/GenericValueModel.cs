/*
 * Wraps a single value of any type inside an object.
 */
namespace OMS.Models.Shared.Base
{
    public class GenericValueModel<T>
    {
        public T Value { get; set; }
    }
}
