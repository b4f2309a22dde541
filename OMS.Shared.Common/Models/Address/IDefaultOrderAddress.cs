/*
 * Order address with contact that can also be flagged to save as a default, linked to a customer
 * address and a zone.
 */
namespace OMS.Shared.Common.Models.Address;

public interface IDefaultOrderAddress : IOrderAddressWithContact, IOrderAddress, IUIdModel
{
    bool SaveAsDefault { get; set; }

    long? CustomerAddressId { get; set; }

    long? ZoneId { get; set; }

    string ZoneName { get; set; }
}
