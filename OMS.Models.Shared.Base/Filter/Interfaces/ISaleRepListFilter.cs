/*
 * Contract for filters that carry a SalesRepIds list of ids.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base.Filter.Interfaces
{
    public interface ISaleRepListFilter
    {
        IList<long> SalesRepIds { get; set; }
    }
}
