/*
 * Pairs a name with a value of any type.
 */
namespace OMS.Models.Shared
{
    public class NameValueModel<T>
    {
        public string Name { get; set; }
        public T Value { get; set; }
    }
}
