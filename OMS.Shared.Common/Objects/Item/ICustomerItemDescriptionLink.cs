/*
 * Customer-specific item description with flags for showing it as default and for whether it has
 * been set.
 */
namespace OMS.Shared.Common.Objects.Item;

public interface ICustomerItemDescriptionLink
{
    long? ItemId { get; set; }

    long? CustomerId { get; set; }

    string Description { get; set; }

    bool ShowAsDefault { get; set; }

    bool IsCustomerDescriptionSet { get; set; }
}
