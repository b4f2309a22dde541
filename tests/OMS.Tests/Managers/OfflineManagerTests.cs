using OMS.Core.Base.Offline;
using OMS.Utils.Helpers.Messenger;
using Xunit;

namespace OMS.Tests.Managers;

/// <summary>
/// Going offline or online through the shared offline flag reaches the screens that follow it (the main window,
/// the work order and point of sale screens listen for OfflineModeChanged).
/// </summary>
public class OfflineManagerTests
{
    [Fact]
    public void Each_change_of_the_offline_flag_is_sent_as_the_offline_mode_message()
    {
        var messenger = new Messenger();
        var heard = new List<bool>();
        Action<bool> handler = heard.Add;
        messenger.Register(EventMessageTypes.OfflineStatusChanged, handler, this);

        var manager = new OfflineManager(messenger) { IsOffline = true };
        manager.IsOffline = true;
        manager.IsOffline = false;

        Assert.Equal([true, false], heard);
        GC.KeepAlive(handler);
    }
}
