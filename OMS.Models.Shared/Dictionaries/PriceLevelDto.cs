/*
 * A named price level carrying its level type enum and a code string.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries
{
    public class PriceLevelDto : NameDto
    {
        public PriceLevelType Type { get; set; }
        public string Code { get; set; }
    }
}
