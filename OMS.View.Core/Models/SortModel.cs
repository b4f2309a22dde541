using OMS.Shared.Common.Enums;

namespace OMS.Domain.Base
{
    /// <summary>
    /// The sorting a grid header click asks for: the field to order by and the direction. Handed to a list's
    /// sort command, which copies both onto its filter.
    /// </summary>
    public class SortModel
    {
        public string OrderBy { get; set; }

        public OrderDirection OrderDirection { get; set; }
    }
}
