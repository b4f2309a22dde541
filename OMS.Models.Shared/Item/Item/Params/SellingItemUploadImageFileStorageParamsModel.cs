namespace OMS.Models.Shared.Item.Item.Params;

/// <summary>
/// Links a stored file to an item as its image.
/// </summary>
public class SellingItemUploadImageFileStorageParamsModel
{
    public long? FileId { get; set; }

    public long ItemId { get; set; }
}
