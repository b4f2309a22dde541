/*
 * Contract for objects that hold a zone both as an id and as a NameDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Zones
{
    public interface IContainsZone
    {
        long? ZoneId { get; set; }

        NameDto Zone { get; set; }
    }
}
