/*
 * Holds the counts from a bill creation run and turns them into a localized summary text. It also
 * maps day-range enum choices to from/to integer filters for commission reports. For each enum
 * value it recognizes, a filter is returned with null leaving a side open. Any value it does not
 * recognize yields null.
 */
using System.Text;
using OMS.Domain.Enums;
using OMS.Models.Shared.Filter;
using OMS.Resources;

namespace OMS.ViewModels.Commission.Helpers;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// Plain counters that feed BuildBillCreationSummaryMessage. Nothing here ties TotalCount to the
/// other counts.
/// </summary>
public class BillCreationSummaryModel
{
    public int TotalCount { get; set; }
    public int BillsCreated { get; set; }
    public int ApprovedCount { get; set; }
    public int InReviewCount { get; set; }
    public int AttentionNeededCount { get; set; }
    public int SkippedNotConfiguredCount { get; set; }
    public bool RequireApproval { get; set; }
}

public static class CommissionReportHelper
{
    /// <summary>
    /// Active gives a filter with both sides open. LessThan30 has only an upper bound and
    /// MoreThan90 only a lower one. Whether a bound is inclusive is decided by FromToFilter.
    /// </summary>
    public static FromToFilter<int?> GetDaysToPayFilter(CommissionDaysToPay value)
    {
        switch (value)
        {
            case CommissionDaysToPay.Active:
                return new FromToFilter<int?>();
            case CommissionDaysToPay.LessThan30:
                return new FromToFilter<int?>(null, 30);
            case CommissionDaysToPay.From31To50:
                return new FromToFilter<int?>(31, 50);
            case CommissionDaysToPay.From51To60:
                return new FromToFilter<int?>(51, 60);
            case CommissionDaysToPay.From61To80:
                return new FromToFilter<int?>(61, 80);
            case CommissionDaysToPay.From81To90:
                return new FromToFilter<int?>(81, 90);
            case CommissionDaysToPay.MoreThan90:
                return new FromToFilter<int?>(90, null);
            default:
                return null;
        }
    }

    /// <summary>
    /// Same shape as GetDaysToPayFilter, except the first bucket starts at 0 rather than being open
    /// below.
    /// </summary>
    public static FromToFilter<int?> GetAgeFilter(AgeDaysToPay value)
    {
        switch (value)
        {
            case AgeDaysToPay.Active:
                return new FromToFilter<int?>();
            case AgeDaysToPay.From1To30:
                return new FromToFilter<int?>(0, 30);
            case AgeDaysToPay.From31To50:
                return new FromToFilter<int?>(31, 50);
            case AgeDaysToPay.From51To60:
                return new FromToFilter<int?>(51, 60);
            case AgeDaysToPay.From61To80:
                return new FromToFilter<int?>(61, 80);
            case AgeDaysToPay.From81To90:
                return new FromToFilter<int?>(81, 90);
            case AgeDaysToPay.MoreThan90:
                return new FromToFilter<int?>(90, null);
            default:
                return null;
        }
    }

    public static string BuildBillCreationSummaryMessage(BillCreationSummaryModel model)
    {
        var sb = new StringBuilder();
        // Every message starts with the total and created lines followed by a blank line. The
        // branch below then differs by RequireApproval.
        sb.AppendLine(string.Format(Dictionary.m_CommissionBillCreationSummary, model.TotalCount));
        sb.AppendLine(string.Format(Dictionary.m_CommissionBillsCreated, model.BillsCreated));
        sb.AppendLine("");

        // Example: approval required, Approved 3, InReview 0, AttentionNeeded 2. This gives the
        // creating-for header, the approved line with 3, a blank line, the skipped-due-to-setting
        // header and the attention line with 2.
        if (model.RequireApproval)
        {
            if (model.ApprovedCount > 0)
            {
                sb.AppendLine(Dictionary.m_CommissionBillCreatingFor);
                sb.AppendLine(string.Format(Dictionary.m_CommissionBillApprovedCount, model.ApprovedCount));
            }

            // The skipped header appears only when at least one of the two counts is positive, so
            // no empty section is written.
            if (model.InReviewCount > 0 || model.AttentionNeededCount > 0)
            {
                sb.AppendLine("");
                sb.AppendLine(Dictionary.m_CommissionBillSkippedDueToSetting);
                if (model.InReviewCount > 0)
                {
                    sb.AppendLine(string.Format(Dictionary.m_CommissionBillInReviewCount, model.InReviewCount));
                }
                if (model.AttentionNeededCount > 0)
                {
                    sb.AppendLine(string.Format(Dictionary.m_CommissionBillAttentionNeededCount, model.AttentionNeededCount));
                }
            }
        }
        else
        {
            // Without approval, each positive count gets its own line and the completion line
            // always follows.
            if (model.ApprovedCount > 0)
            {
                sb.AppendLine(string.Format(Dictionary.m_CommissionBillApprovedCount, model.ApprovedCount));
            }
            if (model.InReviewCount > 0)
            {
                sb.AppendLine(string.Format(Dictionary.m_CommissionBillInReviewCount, model.InReviewCount));
            }
            if (model.AttentionNeededCount > 0)
            {
                sb.AppendLine(string.Format(Dictionary.m_CommissionBillAttentionNeededCount, model.AttentionNeededCount));
            }
            sb.AppendLine("");
            sb.AppendLine(Dictionary.m_CommissionBillOperationCompleted);
        }

        // This is added in both branches, after the other lines, whenever any row was skipped as
        // not configured.
        if (model.SkippedNotConfiguredCount > 0)
        {
            sb.AppendLine("");
            sb.AppendLine(string.Format(Dictionary.m_CommissionBillSkippedNotConfigured, model.SkippedNotConfiguredCount));
        }

        // TrimEnd drops the newline left by the last AppendLine, plus any trailing blank line.
        return sb.ToString().TrimEnd();
    }
}
