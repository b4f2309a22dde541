/*
 * Contract for objects carrying a nullable id and a list of order tags.
 */
namespace OMS.Models.Shared.Tags;

public interface IHaveOrderTags
{
    public long? Id { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
}
