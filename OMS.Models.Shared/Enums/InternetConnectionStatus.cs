/*
 * Connectivity states. Values 0 to 6 are implicit, and 7 to 10 continue them explicitly without
 * gaps.
 */
namespace OMS.Models.Shared.Enums;

public enum InternetConnectionStatus
{
    Connected,
    Disconnected,
    Limited,
    Reconnecting,
    Unknown,
    Undefined,
    NoInternetConnection,

    DatabaseOffline = 7,
    NoConnection = 8,
    NoInternet = 9,
    NoServerConnection = 10,
}
