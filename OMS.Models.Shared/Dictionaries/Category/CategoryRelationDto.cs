/*
 * Attaches NameDescriptionDto categories to a BaseDto through ICategoryRelation.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

namespace OMS.Models.Shared.Dictionaries.Category
{
    public class CategoryRelationDto : BaseDto, ICategoryRelation
    {
        public List<NameDescriptionDto> Categories { get; set; }
    }
}
