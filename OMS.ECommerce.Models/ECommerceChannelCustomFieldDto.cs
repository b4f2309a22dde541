/*
 * Describes one custom field of an e-commerce channel: its identity, type and system key, what its
 * requirement is based on, and its inactive and required flags.
 */
using OMS.Shared.Common.Enums.CustomField;

namespace OMS.ECommerce.Models;

public class ECommerceChannelCustomFieldDto
{
    public long? Id { get; set; }
    public string? Name { get; set; }
    public CustomFieldType Type { get; set; }
    public string? SystemKey { get; set; }

    public CustomFieldRequirementBasedOf RequirementBasedOf { get; set; }
    public bool IsInactive { get; set; }
    public bool IsRequired { get; set; }
}
