/*
 * Lower and upper bounds of a value type, either of which may be null.
 */
namespace OMS.Shared.Common
{
    public class RangeValue<T> where T : struct
    {
        public T? From { get; set; }
        public T? To { get; set; }
    }
}
