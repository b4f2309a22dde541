/*
 * Order address that also carries its ship contact object, next to the inherited ShipContactId.
 */
namespace OMS.Shared.Common.Models.Address;

public interface IOrderAddressWithContact : IOrderAddress, IUIdModel
{
    ShipContactDto ShipContact { get; set; }
}
