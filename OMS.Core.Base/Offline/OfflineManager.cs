/*
 * Holds the offline flag and sends a messenger notice only when its value actually changes, so
 * listeners are not told about repeated sets.
 */
using OMS.Utils.Helpers.Messenger;

namespace OMS.Core.Base.Offline;

public class OfflineManager : IOfflineManager
{
    private bool _isOffline;

    private readonly Messenger _messenger;
    public OfflineManager(Messenger messenger)
    {
        _messenger = messenger;
    }

    public bool IsOffline
    {
        get => _isOffline;
        set
        {
            if (_isOffline == value)
            {
                return;
            }

            _isOffline = value;
            // The message carries the new flag value.
            _messenger.Send(EventMessageTypes.OfflineStatusChanged, value);
        }
    }
}
