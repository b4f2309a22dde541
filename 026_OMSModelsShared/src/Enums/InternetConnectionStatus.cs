namespace OMS.Models.Shared.Enums;

/// <summary>
/// Connection state reported for the client.
/// </summary>
public enum InternetConnectionStatus
{
    Connected,
    Disconnected,
    Limited,
    Reconnecting,
    Unknown,
    Undefined,
    NoInternetConnection
}
