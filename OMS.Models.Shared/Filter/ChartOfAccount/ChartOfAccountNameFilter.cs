/*
 * Name filter for accounts with an option to include system types.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.ChartOfAccount;

public class ChartOfAccountNameFilter : NameFilter
{
    public bool IncludeSystemTypes { get; set; }
}
