/*
 * Named checklist of items with a note, the order types it applies to as enum values and as
 * NameDto entries, and brand and category links.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.OrderChecklist;

public class OrderChecklistDto: NameDto, IBrandRelation, ICategoryRelation
{
    public IList<OrderChecklistItemDto> Items { get; set; }
    public string Note { get; set; }

    public IList<BusinessObjectType> OrderTypes { get; set; }
    public IList<NameDto> OrderTypesDto { get; set; }
    
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
}
