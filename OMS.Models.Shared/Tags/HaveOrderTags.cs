/*
 * A plain IHaveOrderTags that pairs an optional id with its list of order tags.
 */
namespace OMS.Models.Shared.Tags;

public class HaveOrderTags : IHaveOrderTags
{
    public long? Id { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
}
