using Microsoft.Web.WebView2.Core;
using Oms.Infrastructure;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Threading;
using Oms.Application;
using WpfLabelPage = System.Windows.Controls.Page;
using WpfButton = System.Windows.Controls.Button;
using DomainLabelPage = Oms.Domain.LabelPage;
using Size = System.Windows.Size;
using WpfBrushes = System.Windows.Media.Brushes;
using WpfColor = System.Windows.Media.Color;
using System.Drawing.Printing;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Oms.Domain;

namespace Oms.Desktop;


/// <summary>Outcome requested by the caller after the acceptance waiter stops.</summary>
public enum MeeshoAcceptanceOutcome
{
    /// <summary>The portal reported the requested count; refresh and resume.</summary>
    Accepted,
    /// <summary>The portal stayed idle before processing; do not reload.</summary>
    Cancelled,
    /// <summary>The operator-approved polling window expired.</summary>
    TimedOut
}

/// <summary>One observation of the portal's acceptance count and state.</summary>
public sealed record MeeshoAcceptanceStatus(int? Accepted, string Status);

/// <summary>
/// Owns confirmation-aware polling.  It intentionally does not persist
/// "accepted" because the portal state is only a fresh observation.
/// </summary>
public static class MeeshoAcceptanceWaiter
{
    /// <summary>
    /// Polls until the exact count appears or until three minutes have
    /// passed on the supplied clock.
    /// </summary>
    public static async Task<MeeshoAcceptanceOutcome> WaitAsync(
        int expected,
        Func<CancellationToken, Task<MeeshoAcceptanceStatus>> observe,
        Func<CancellationToken, Task> reload,
        Func<CancellationToken, Task<bool>> recoverReady,
        Action<string> progress,
        CancellationToken token,
        Func<DateTimeOffset>? clock = null,
        Func<TimeSpan, CancellationToken, Task>? delay = null)
    {
        // The clock and the delay can be supplied, so the timing can be driven without real
        // waiting.
        clock ??= () => DateTimeOffset.UtcNow;
        delay ??= Task.Delay;
        var started = clock();
        // The deadline is fixed from the first clock reading. Reloads never extend it.
        var deadline = started.AddMinutes(3);
        DateTimeOffset? nextRefresh = null;
        DateTimeOffset? idleSince = null;
        var processingSeen = false;
        var recoveryPending = false;
        while (clock() < deadline)
        {
            token.ThrowIfCancellationRequested();
            var status = await observe(token);
            // A reported count that differs from the expected one throws inside Same, which ends
            // the wait with an error instead of polling on.
            if (Same(status)) return MeeshoAcceptanceOutcome.Accepted;
            var now = clock();
            if (status.Status == "Processing")
            {
                processingSeen = true;
                // The ??= sets the refresh time only at the first Processing observation, so
                // repeated Processing reads never push it later.
                nextRefresh ??= now.AddSeconds(15);
                idleSince = null;
            }
            else if (status.Status == "Idle")
            {
                idleSince ??= now;
                // If the portal is idle for more than 5 s without ever showing Processing, the
                // wait is cancelled. Once Processing has been seen, idleness alone never cancels.
                if (!processingSeen && now - started > TimeSpan.FromSeconds(5))
                    return MeeshoAcceptanceOutcome.Cancelled;
                // If the portal goes idle after a refresh, give its final
                // count/state one brief chance to publish.  A reload is never
                // repeated from this observation.
                if (recoveryPending && now - idleSince is { } idleDuration && idleDuration >= TimeSpan.FromSeconds(2))
                {
                    // The flag is cleared before the call, so recoverReady runs at most once per
                    // reload.
                    recoveryPending = false;
                    if (await recoverReady(token)) return MeeshoAcceptanceOutcome.Accepted;
                }
            }
            else
            {
                idleSince = null;
            }
            if (nextRefresh is { } scheduledRefresh && now >= scheduledRefresh)
            {
                // Never miss success between observations.  An extra cheap
                // read is allowed to end the checkpoint; only one real reload
                // is allowed per observed processing checkpoint.
                if (Same(await observe(token))) return MeeshoAcceptanceOutcome.Accepted;
                progress("Meesho is still processing. Refreshing once; success will stop further refreshes. Acceptance will not be repeated.");
                await reload(token);
                // The portal is read again right after the reload so that a success published by
                // the reload ends the wait immediately.
                if (Same(await observe(token))) return MeeshoAcceptanceOutcome.Accepted;
                nextRefresh = clock().AddSeconds(15); // one recovery refresh per processing checkpoint
                recoveryPending = true;
                // Clearing this makes the 2 s idle window count only from observations after the
                // reload.
                idleSince = null;
            }
            // Observations are about 300 ms apart, and the delay honours cancellation.
            await delay(TimeSpan.FromMilliseconds(300), token);
        }
        return MeeshoAcceptanceOutcome.TimedOut;

        bool Same(MeeshoAcceptanceStatus status)
        {
            // A null count means the portal has not reported a result yet, so polling continues.
            if (status.Accepted is not { } got) return false;
            if (got != expected) throw new InvalidOperationException($"Meesho reported {got} accepted; expected {expected}. Check the portal. Acceptance will not be retried.");
            return true;
        }
    }
}
