using OMS.Shared.Common.Enums.Files;
using OMS.Domain.Enums;

namespace OMS.Utils;

/// <summary>
/// Read-only runtime configuration used by the client.
/// </summary>
public interface IAppConfig
{
    string BaseUrl { get; }
    short ThermalPrintSpeed { get; }
    string ApiKey { get; }
    string PlaceApiKey { get; }
    string BarcodeLookupApiKey { get; }
    string AppName { get; }
    string DataFolderName { get; }
    string BaseWebPortalUrl { get; }
    /// <summary>
    /// Takes a nullable id; what is returned when it is null is up to the implementation.
    /// </summary>
    string GetFileUrl(long? itemImageId);

    string GetImageUrl(long itemImageId, ImageSize imageSize);

    /// <summary>
    /// These interval values are doubles; their unit is set by the implementation.
    /// </summary>
    double UserTaskPoolInterval { get; }
    double CheckOpenTransferOrdersInterval { get; }
    double CheckVersionInterval { get; }
    int PosPrinterCharacterSet { get; }
    bool AutoLogin { get; }
    ApplicationMode AppMode { get; }

    /// <summary>
    /// The address of the internal template-editor service (the e-mail template editor); where the
    /// configuration names none, the server's address.
    /// </summary>
    string InternalMeadowApiUrl => BaseUrl;
}
