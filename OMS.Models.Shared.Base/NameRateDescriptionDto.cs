/*
 * Described name entry with an optional decimal rate.
 */
namespace OMS.Models.Shared.Base
{
    public class NameRateDescriptionDto : NameDescriptionDto
    {
        public decimal? Rate { get; set; }
    }
}
