/*
 * Described name entry with an optional quantity; Action starts as AssemblyAction.Out unless it is
 * set.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Base
{
    public class NameQtyDescriptionDto : NameDescriptionDto
    {
        public decimal? Qty { get; set; }
        public AssemblyAction Action { get; set; } = AssemblyAction.Out;
    }
}
