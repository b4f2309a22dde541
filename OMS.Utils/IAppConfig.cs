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
    /// The product tier of this installation; Standard when not configured.
    /// </summary>
    ClientTier ClientTier { get; }
    /// <summary>
    /// True for the EvmeTo installations, where the point of sale clears an order without asking
    /// and leaves the next order to be started by the user.
    /// </summary>
    bool EvmeTo { get; }

    /// <summary>
    /// True when the client ignores the user's own set-up (regional settings, menu side) and keeps
    /// its defaults; false unless the configuration says otherwise.
    /// </summary>
    bool IgnoreClientSetting => false;

    /// <summary>
    /// True when the user's set-up is not saved on this machine; false unless the configuration
    /// says otherwise.
    /// </summary>
    bool DoNotSaveSetupSetting => false;

    /// <summary>
    /// True when the client works with the OMS cloud services (viewer presence, attachments);
    /// false unless the configuration says otherwise.
    /// </summary>
    bool UseOMSCloudServices => false;

    /// <summary>
    /// The address of the internal template-editor service (the e-mail template editor); where the
    /// configuration names none, the server's address.
    /// </summary>
    string InternalMeadowApiUrl => BaseUrl;
}
