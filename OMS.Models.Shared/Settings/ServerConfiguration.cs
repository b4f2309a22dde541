namespace OMS.Models.Shared.Settings;

/// <summary>
/// Configuration the server hands to the client. SkuPrefix is the prefix the barcode lookup
/// puts before a SKU it searches for.
/// </summary>
public class ServerConfiguration
{
    public string SkuPrefix { get; set; }
}
