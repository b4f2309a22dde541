namespace OMS.Models.Shared.Item.Item;

/// <summary>
/// The item name to check on the server before save; Id is null for a new item.
/// </summary>
public class ItemValidateModel
{
    public long? Id { get; set; }

    public string Name { get; set; }
}
