/*
 * Contract for filters that carry an AltSalesRepIds list of ids.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base.Filter.Interfaces
{
    public interface IAltSalesRepListFilter
    {
        IList<long> AltSalesRepIds { get; set; }
    }
}
