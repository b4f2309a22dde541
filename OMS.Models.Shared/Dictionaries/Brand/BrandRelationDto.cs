/*
 * Attaches a list of BrandDto entries to a BaseDto through IBrandRelation.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

namespace OMS.Models.Shared.Dictionaries.Brand
{
    public class BrandRelationDto : BaseDto, IBrandRelation
    {
        public List<BrandDto> Brands { get; set; }
    }
}
