/*
 * Reduces a dimension to its NameDto base plus its values as NameDto entries.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class DimensionShortDto : NameDto
    {
        public IList<NameDto> DimensionValues { get; set; }
    }
}
