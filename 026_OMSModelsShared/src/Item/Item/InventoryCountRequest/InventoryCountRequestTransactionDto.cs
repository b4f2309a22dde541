namespace OMS.Models.Shared.Item.Item.InventoryCountRequest;

/// <summary>
/// The transaction made from count requests: the inventory count or adjustment record the
/// server created for them.
/// </summary>
public class InventoryCountRequestTransactionDto
{
    public long? InventoryRecordId { get; set; }
}
