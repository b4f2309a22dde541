/*
 * Adds an optional quantity to BaseDto; null means no quantity was given.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared
{
    public class QtyModel : BaseDto
    {
        public decimal? Qty { get; set; }
    }
}
