/*
 * Copies a vendor item group's id, name and type between its domain DTO and its shared model, in
 * both directions.
 */
namespace OMS.Remote.Mappers.Vendor;

using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.VendorItem;

public class VendorItemGroupMapper
{
    public VendorItemGroupModel Map(VendorItemGroupDto contract)
    {
        var model = new VendorItemGroupModel
        {
            Id = contract.Id,
            Name = contract.Name,
            Type = contract.Type,
        };

        return model;
    }

    public VendorItemGroupDto Map(VendorItemGroupModel model)
    {
        var dto = new VendorItemGroupDto
        {
            Id = model.Id,
            Name = model.Name,
            Type = model.Type.GetValueOrDefault(),
        };

        return dto;
    }
}
