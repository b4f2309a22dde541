/*
 * Debounces connection status reports before they are published through the messenger. A
 * NoConnection report counts as success: it clears the failure count and publishes NoConnection if
 * another status is showing. Any other report counts as a failure, and only from the third one in
 * a row is the most severe status since the last success published. From then on, each failure
 * re-arms a 15-second timer that acts as a success if it fires. All state is guarded by one lock
 * that the timer callback also takes.
 */
using OMS.Core.Base.Helpers;
using OMS.Models.Shared.Enums;
using OMS.Utils.Helpers.Messenger;

namespace OMS.Helpers;

public class LostServerConnectionHelper : ILostServerConnectionHelper
{
    private static readonly TimeSpan AutoRecoveryDelay = TimeSpan.FromSeconds(15);
    private static readonly TimeSpan MinBroadcastInterval = TimeSpan.FromSeconds(3);

    private const int FailureThreshold = 3;

    private readonly Messenger _messenger;
    private readonly object _gate = new();

    private InternetConnectionStatus _publishedStatus = InternetConnectionStatus.NoConnection;
    private InternetConnectionStatus _pendingFailureStatus = InternetConnectionStatus.NoConnection;
    private int _consecutiveFailures;
    private DateTime _lastBroadcastTime = DateTime.MinValue;

    private Timer? _autoRecoveryTimer;

    public LostServerConnectionHelper(Messenger messenger)
    {
        _messenger = messenger;
    }

    public bool RetryHttpCallOnSocketException { get; set; }

    public void ServerConnectionLost(InternetConnectionStatus status)
    {
        lock (_gate)
        {
            if (status == InternetConnectionStatus.NoConnection)
            {
                HandleSuccess();
                return;
            }

            HandleFailure(status);
        }
    }

    private void HandleSuccess()
    {
        _consecutiveFailures = 0;
        _pendingFailureStatus = InternetConnectionStatus.NoConnection;
        StopAutoRecoveryTimer();

        if (_publishedStatus != InternetConnectionStatus.NoConnection)
        {
            Broadcast(InternetConnectionStatus.NoConnection);
        }
    }

    private void HandleFailure(InternetConnectionStatus status)
    {
        _consecutiveFailures++;

        // Keeps the most severe status seen since the last success as the one to publish.
        if (Severity(status) >= Severity(_pendingFailureStatus))
        {
            _pendingFailureStatus = status;
        }

        if (_consecutiveFailures < FailureThreshold)
        {
            return;
        }

        if (_publishedStatus != _pendingFailureStatus)
        {
            Broadcast(_pendingFailureStatus);
        }

        // Each failure at or past the threshold restarts the timer, so recovery is assumed 15
        // seconds after the last failure.
        RestartAutoRecoveryTimer();
    }

    private void Broadcast(InternetConnectionStatus status)
    {
        var now = DateTime.UtcNow;

        // A repeat of the published status within 3 seconds is dropped, while a different status
        // is sent at once.
        if (status == _publishedStatus && now - _lastBroadcastTime < MinBroadcastInterval)
        {
            return;
        }

        _publishedStatus = status;
        _lastBroadcastTime = now;
        _messenger.Send(EventMessageTypes.InternetConnectionStatus, status);
    }

    private void RestartAutoRecoveryTimer()
    {
        StopAutoRecoveryTimer();

        _autoRecoveryTimer = new Timer(_ =>
        {
            lock (_gate)
            {
                HandleSuccess();
            }
        }, null, AutoRecoveryDelay, Timeout.InfiniteTimeSpan);
    }

    private void StopAutoRecoveryTimer()
    {
        _autoRecoveryTimer?.Dispose();
        _autoRecoveryTimer = null;
    }

    /// <summary>
    /// Unknown values rank with NoConnection at 0.
    /// </summary>
    private static int Severity(InternetConnectionStatus status) => status switch
    {
        InternetConnectionStatus.NoConnection => 0,
        InternetConnectionStatus.NoServerConnection => 1,
        InternetConnectionStatus.DatabaseOffline => 2,
        InternetConnectionStatus.NoInternet => 3,
        _ => 0
    };
}
