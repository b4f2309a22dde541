/*
 * Contract for filters that carry a single optional SalesRepId.
 */
namespace OMS.Models.Shared.Base.Filter.Interfaces
{
    public interface ISaleRepFilter
    {
        long? SalesRepId { get; set; }
    }
}
