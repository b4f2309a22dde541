/*
 * Adds an optional from/to quantity range to a named dictionary entry.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries
{
    public class PackageUnitDto : NameDto
    {
        public decimal? FromQty { get; set; }
        public decimal? ToQty { get; set; }
    }
}
