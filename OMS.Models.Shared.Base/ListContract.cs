/*
 * Wraps a list of items of any type.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base
{
    public class ListContract<T>
    {
        public IList<T> List { get; set; }
    }
}
