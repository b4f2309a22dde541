/*
 * Turns per-phase outcome reports from a catalog save into a user message and flags for retrying
 * the MSRP and price-A phases. Build keeps the reports that need attention, meaning Failed or
 * Unknown. With none, the plan has no message and no retries. Otherwise the message names the
 * written, failed and unknown phases, and the flags come from matching the two phase names passed
 * in. Plans are created only through Build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Resources;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.CrmInventoryOverview.Enums;
using OMS.ViewModels.CrmInventoryOverview.Models;

namespace OMS.ViewModels.CrmInventoryOverview;

// Decides what a damaged catalog save needs and says it plainly, so the
// rep knows exactly which pieces did not make it and how to get them back.
public class SaveRecoveryPlan
{
    private SaveRecoveryPlan(string message, bool retryMsrp, bool retryPriceA)
    {
        this.Message = message;
        this.RetryMsrp = retryMsrp;
        this.RetryPriceA = retryPriceA;
    }

    public string Message { get; }

    public bool RetryMsrp { get; }

    public bool RetryPriceA { get; }

    public bool HasOutstandingWork => this.RetryMsrp || this.RetryPriceA;

    public static SaveRecoveryPlan Build(IList<ItemMasterPhaseReport> outcomes, string msrpPhaseName, string priceAPhaseName)
    {
        // A null list is treated as empty and so yields the no-trouble plan.
        outcomes ??= new List<ItemMasterPhaseReport>();

        var trouble = outcomes.Where(o => o != null && o.NeedsAttention).ToList();

        if (trouble.Count == 0)
        {
            // A null message with both flags false means there is nothing to tell the rep.
            return new SaveRecoveryPlan(null, false, false);
        }

        // Matches phase names by exact string equality. A troubled phase named neither argument,
        // such as cost, yields a message but leaves HasOutstandingWork false.
        var retryMsrp = trouble.Any(o => o.Name == msrpPhaseName);
        var retryPriceA = trouble.Any(o => o.Name == priceAPhaseName);

        // The message is built from every report, not just the troubled ones, so successfully
        // written phases are listed too.
        return new SaveRecoveryPlan(BuildMessage(outcomes), retryMsrp, retryPriceA);
    }

    /// <summary>
    /// Paragraphs are separated by blank lines: the base saved text first, then the optional
    /// written, failed and unknown sections, and the retry hint always last. NotRequested phases
    /// are never named.
    /// </summary>
    private static string BuildMessage(IList<ItemMasterPhaseReport> outcomes)
    {
        var updated = Names(outcomes, ItemMasterPhaseOutcome.Written);
        var failed = Names(outcomes, ItemMasterPhaseOutcome.Failed);
        var unknown = Names(outcomes, ItemMasterPhaseOutcome.Unknown);

        var message = OMS.Resources.Dictionary.m_CrmCatalogSaved;

        if (updated.Count > 0)
        {
            message += Environment.NewLine + Environment.NewLine +
                       string.Format(OMS.Resources.Dictionary.m_CrmCatalogSavedAlsoUpdated, StringHelper.JoinWithAnd(updated));
        }

        if (failed.Count > 0)
        {
            message += Environment.NewLine + Environment.NewLine +
                       string.Format(OMS.Resources.Dictionary.m_CrmCatalogSaveItemUpdatesFailed, StringHelper.JoinWithAnd(failed)) +
                       Environment.NewLine + OMS.Resources.Dictionary.m_CrmCatalogSaveItemUpdatesFailedHint;
        }

        if (unknown.Count > 0)
        {
            message += Environment.NewLine + Environment.NewLine +
                       string.Format(OMS.Resources.Dictionary.m_CrmCatalogSaveItemUpdatesUnknown, StringHelper.JoinWithAnd(unknown)) +
                       Environment.NewLine + OMS.Resources.Dictionary.m_CrmCatalogSaveItemUpdatesUnknownHint;
        }

        message += Environment.NewLine + Environment.NewLine + OMS.Resources.Dictionary.m_CrmCatalogSaveRetryHint;

        return message;
    }

    private static List<string> Names(IList<ItemMasterPhaseReport> outcomes, ItemMasterPhaseOutcome outcome)
    {
        // Keeps the reports in their original order and skips null entries.
        return outcomes.Where(o => o != null && o.Outcome == outcome).Select(o => o.Name).ToList();
    }
}
