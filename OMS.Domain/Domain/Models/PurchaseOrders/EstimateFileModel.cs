using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.PurchaseOrders;

/// <summary>
/// An estimate file kept with a purchase order: its stored file and name.
/// </summary>
public class EstimateFileModel : IdModel
{
    public string? Name { get; set; }

    /// <summary>
    /// The file in the file storage.
    /// </summary>
    public long? FileStorageId { get; set; }
}
