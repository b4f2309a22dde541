/*
 * Represents one text tag on a business object, identified by entity type and id, with an optional
 * index, a creation date and a NotForSave flag. CreateNotForSave builds tags flagged as not for
 * saving. InternalId is for in-memory use only.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Tags;

public class OrderTagDto : BaseDto
{
    /// <summary>
    /// Gives every instance a fresh InternalId. Since the property is JsonIgnore, a deserialized
    /// tag also gets a new one rather than keeping a sent value.
    /// </summary>
    public OrderTagDto()
    {
        InternalId = Guid.NewGuid();
    }

    public BusinessObjectType EntityType { get; set; }
    public long EntityId { get; set; }

    public string Text { get; set; }

    public int? Index { get; set; }

    public DateTime CreatedDate { get; set; }

    public bool NotForSave { get; set; }

    [JsonIgnore]
    public Guid InternalId { get; set; }

    /// <summary>
    /// Sets only Text and NotForSave; EntityType, EntityId, Index and CreatedDate keep their
    /// defaults.
    /// </summary>
    public static OrderTagDto CreateNotForSave(string text)
    {
        return new OrderTagDto
        {
            Text = text,
            NotForSave = true
        };
    }
}
