/*
 * Converts vendor contact group data between shared name and filter models and domain objects by
 * copying fields one to one. A search model's text becomes the filter's name, and its paging
 * values are kept.
 */
namespace OMS.Remote.Mappers.Vendor;

using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;

public class VendorContactGroupMapper
{
    public NameFilter MapFilter(SearchFilterModel model)
    {
        var filter = new NameFilter
        {
            Name = model.Search,
            Skip = model.Skip,
            Take = model.Take,
        };

        return filter;
    }

    public NameModel Map(NameDto dto)
    {
        // A null DTO yields null, not an empty model.
        if (dto == null)
        {
            return null;
        }

        var model = new NameModel(dto);
        return model;
    }

    public NameDto Map(NameModel model)
    {
        var dto = new NameDto
        {
            Id = model.Id,
            Name = model.Name,
        };

        return dto;
    }
}
