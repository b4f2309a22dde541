/*
 * A business object, identified by an optional id and its type, together with the labels attached
 * to it.
 */
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.Label;

public class TargetLabelObjectDto : ILabelRelation
{
    public TargetLabelObjectDto(long? id, BusinessObjectType businessObjectType)
    {
        this.Id = id;
        this.BusinessObjectType = businessObjectType;
        
        // Labels starts empty, so callers can add without a null check.
        this.Labels = new List<LabelDto>();
    }
    
    public long? Id { get; set; }
    public BusinessObjectType BusinessObjectType { get; set; }
    
    public List<LabelDto> Labels { get; set; }
}
