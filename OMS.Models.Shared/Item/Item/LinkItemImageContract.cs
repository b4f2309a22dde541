/*
 * Links one image to one item by their ids.
 */
namespace OMS.Models.Shared.Item.Item;

public class LinkItemImageContract
{
    public long ItemId { get; set; }

    public long ImageId { get; set; }
}
