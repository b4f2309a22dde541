/*
 * Tests that SendNotificationManager turns each Error, Warning, Info and Success call into a
 * NotificationContent shown through an INotificationManager. A recording double stands in for the
 * real manager. It logs every call it receives as text in Calls, and each shown content with its
 * identifier and expiration in Shown. That lets a test check both what was shown and the order of
 * close and show calls. Only the two content overloads and CloseAsync record anything; the text
 * and view-model overloads throw, so a call through them fails the test.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OMS.View.Core.Controls.Notification;
using OMS.ViewModels.Core.Helpers;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Notices the view models post to the user: each kind carries its type and lifetime, and an info notice with an
/// identifier replaces the earlier notice under that identifier.
/// </summary>
public class SendNotificationManagerTests
{
    private sealed class RecordingNotificationManager : INotificationManager
    {
        /// <summary>
        /// Ordered log in the forms "show", "show &lt;id&gt;" and "close &lt;id&gt;"; a test
        /// compares it whole to prove a close came before its show.
        /// </summary>
        public readonly List<string> Calls = new();
        /// <summary>
        /// Id stays null for notices shown through the overload without an identifier.
        /// </summary>
        public readonly List<(Guid? Id, NotificationContent Content, TimeSpan? Expiration)> Shown = new();

        /// <summary>
        /// Clear and CloseAllAsync do nothing and leave both logs untouched.
        /// </summary>
        public void Clear() { }

        /// <summary>
        /// Throws NotSupportedException, so a test fails if the manager under test reaches this
        /// overload instead of a content one.
        /// </summary>
        public Task ShowAsync(string text, string areaName = null, TimeSpan? expirationTime = null, Action onClick = null, Action onClose = null, CancellationToken token = default)
            => throw new NotSupportedException();

        public Task ShowAsync(Guid identifier, string text, string areaName = null, TimeSpan? expirationTime = null, Action<Guid> onClick = null, Action<Guid> onClose = null, CancellationToken token = default)
            => throw new NotSupportedException();

        public Task ShowAsync(NotificationContent content, string areaName = null, TimeSpan? expirationTime = null, Action onClick = null, Action onClose = null, CancellationToken token = default)
        {
            Calls.Add("show");
            Shown.Add((null, content, expirationTime));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records the identifier both in the text log and in Shown, so a test can match the show
        /// to the close that came before it.
        /// </summary>
        public Task ShowAsync(Guid identifier, NotificationContent content, string areaName = null, TimeSpan? expirationTime = null, Action<Guid> onClick = null, Action<Guid> onClose = null, CancellationToken token = default)
        {
            Calls.Add("show " + identifier);
            Shown.Add((identifier, content, expirationTime));
            return Task.CompletedTask;
        }

        public Task ShowAsync<TViewModel>(TViewModel viewModel, string areaName = null, TimeSpan? expirationTime = null, Action onClick = null, Action onClose = null, CancellationToken token = default) where TViewModel : INotificationViewModel
            => throw new NotSupportedException();

        public Task ShowAsync<TViewModel>(Guid identifier, TViewModel viewModel, string areaName = null, TimeSpan? expirationTime = null, Action<Guid> onClick = null, Action<Guid> onClose = null, CancellationToken token = default) where TViewModel : INotificationViewModel
            => throw new NotSupportedException();

        /// <summary>
        /// Adds only to Calls, never to Shown, so Shown holds shows alone.
        /// </summary>
        public Task CloseAsync(Guid identifier)
        {
            Calls.Add("close " + identifier);
            return Task.CompletedTask;
        }

        public Task CloseAllAsync() => Task.CompletedTask;
    }

    /// <summary>
    /// Expected expirations: Error, Warning and Info each pass 10 seconds, and Success passes null,
    /// so it stays until closed.
    /// </summary>
    [Fact]
    public void EachKindIsShownWithItsTypeAndOnlySuccessStaysUntilClosed()
    {
        var manager = new RecordingNotificationManager();
        var notices = new SendNotificationManager(manager);

        notices.Error("Save failed");
        notices.Warning("Low stock");
        notices.Info("Order sent");
        notices.Success("Saved");

        Assert.Equal(
            new[] { NotificationType.Error, NotificationType.Warning, NotificationType.Info, NotificationType.Success },
            manager.Shown.ConvertAll(x => x.Content.Type.Value));
        // The message reaches the content unchanged.
        Assert.Equal("Save failed", manager.Shown[0].Content.Message);
        Assert.Equal(new TimeSpan?[] { TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10), null },
            manager.Shown.ConvertAll(x => x.Expiration));
    }

    /// <summary>
    /// Expected order for one call with an identifier: "close &lt;id&gt;" and then "show
    /// &lt;id&gt;", both under the same id.
    /// </summary>
    [Fact]
    public void InfoWithAnIdentifierClosesTheEarlierNoticeBeforeShowingTheNewOne()
    {
        var manager = new RecordingNotificationManager();
        var id = Guid.NewGuid();

        new SendNotificationManager(manager).Info("Syncing 3 of 10", id);

        Assert.Equal(new[] { "close " + id, "show " + id }, manager.Calls);
        // Index 0 is the show, because the close adds nothing to Shown; an info notice with an
        // identifier still expires after 10 seconds.
        Assert.Equal(TimeSpan.FromSeconds(10), manager.Shown[0].Expiration);
    }
}
