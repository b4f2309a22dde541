/*
 * Pairs an optional id, passed to the IdModel base, with a value of any type.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared
{
    public class IdValueModel<T> : IdModel
    {
        /// <summary>
        /// Leaves Value at the default of T.
        /// </summary>
        public IdValueModel()
        {
            
        }

        public IdValueModel(long? id, T value) : base(id)
        {
            Value = value;
        }

        public T Value { get; set; }
    }
}
