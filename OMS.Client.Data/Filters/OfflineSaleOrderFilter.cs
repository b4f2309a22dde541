/*
 * A name filter that adds an IsSynced flag. ToString returns only Name, so IsSynced does not show
 * in it.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Client.Data.Filters;

public class OfflineSaleOrderFilter : NameFilter
{
    public bool IsSynced { get; set; }

    public override string ToString() => Name;
}
