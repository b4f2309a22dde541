using OMS.Models.Shared.Enums;

namespace OMS.Core.Base.Helpers;

/// <summary>
/// Provide offline mode handling
/// </summary>
public interface ILostServerConnectionHelper
{
    /// <summary>
    /// Tells the HTTP layer whether a socket failure should be retried.
    /// </summary>
    bool RetryHttpCallOnSocketException { get; set; }
    void ServerConnectionLost(InternetConnectionStatus status);
}
