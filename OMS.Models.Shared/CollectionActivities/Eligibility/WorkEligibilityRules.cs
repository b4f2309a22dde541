/*
 * Pure static rules that sort a customer's open invoices into a work route, test whether a date
 * matches a call schedule, and pick the AR work lane for an item. Classify takes every fact it
 * needs from CustomerEligibilityInput, including the set of invoices already in manual activities,
 * so it runs no queries, and ClassifyMany maps it over a sequence in input order.
 * IsCallScheduledOn and the current-invoice window share private calendar helpers that work on
 * date parts only. ResolveWorkLane is a fixed precedence chain in which the first matching test
 * decides the lane.
 */
using OMS.Models.Shared.Reports.ARDashboard;
using OMS.Shared.Common.Enums.CollectionActivities;
using OMS.Shared.Common.Enums.CollectionSettings;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.PaymentArrangements;

namespace OMS.Models.Shared.CollectionActivities.Eligibility;

/// <summary>
/// Pure eligibility, lane and call-schedule rules — kept
/// separate from any DB/config read so they stay directly
/// unit-testable.
/// </summary>
public static class WorkEligibilityRules
{
    /// <summary>
    /// Classifies one customer's open invoices (see EligibilityInvoiceInput) into
    /// CustomerEligibilityResult using only WorkDate and this customer's own
    /// CurrentInvoiceRule. An invoice with no DueDate is not counted toward
    /// eligibility.
    /// </summary>
    public static CustomerEligibilityResult Classify(CustomerEligibilityInput input)
    {
        // A null input throws, while null collections inside the input are treated as empty
        // further down.
        if (input == null)
        {
            throw new ArgumentNullException(nameof(input));
        }

        // Time of day is dropped so that the work date and the due dates, which are also truncated
        // below, compare as whole days.
        DateTime workDate = input.WorkDate.Date;

        // A null manual set or a null invoice list acts as empty, so such input ends on the None
        // route instead of throwing.
        ISet<long> manual = input.InvoiceIdsInActiveManualActivity ?? new HashSet<long>();
        // Invoices with zero or negative open balance are dropped first, so they count toward
        // neither eligibility nor manual coverage.
        var nonZeroInvoices = (input.OpenInvoices ?? new List<EligibilityInvoiceInput>())
            .Where(i => i.OpenBalance > 0m)
            .ToList();

        // Positive-balance invoices are split by manual coverage; covered ones are reported back
        // but can never become eligible.
        var manualCoveredInvoiceIds = nonZeroInvoices.Where(i => manual.Contains(i.InvoiceId)).Select(i => i.InvoiceId).ToList();
        var unclaimedInvoices = nonZeroInvoices.Where(i => !manual.Contains(i.InvoiceId)).ToList();

        // Overdue and Current evaluate only the unclaimed remainder.
        List<long> dueInvoiceIds = unclaimedInvoices
            .Where(i => i.DueDate.HasValue && i.DueDate.Value.Date < workDate)
            .Select(i => i.InvoiceId)
            .ToList();

        // A null window, for any rule other than WeekOnly or MonthOnly, means no invoice qualifies
        // as current. Example: on a Wednesday with WeekOnly the window ends on the coming Sunday,
        // so unclaimed invoices due Wednesday through Sunday count as current.
        DateTime? currentWindowEnd = CurrentInvoiceRuleWindowEnd(input.CurrentInvoiceRule, workDate);
        List<long> currentInvoiceIds = currentWindowEnd.HasValue
            ? unclaimedInvoices
                .Where(i => i.DueDate.HasValue && i.DueDate.Value.Date >= workDate && i.DueDate.Value.Date <= currentWindowEnd.Value)
                .Select(i => i.InvoiceId)
                .ToList()
            : new List<long>();

        // One invoice cannot be both overdue (before the work date) and current (on or after it),
        // so Distinct only removes invoice ids repeated in the input.
        var eligibleInvoiceIds = dueInvoiceIds.Concat(currentInvoiceIds).Distinct().ToList();

        var result = new CustomerEligibilityResult
        {
            CustomerId = input.CustomerId,
            ManualCoveredInvoiceIds = manualCoveredInvoiceIds,
        };

        // Any eligible invoice routes to Overdue with a Start activity, even when only current
        // invoices qualified; in the result, only the Reason text keeps that difference.
        if (eligibleInvoiceIds.Count > 0)
        {
            result.Route = WorkEligibilityRoute.Overdue;
            result.TargetActivityType = CollectionActivityType.Start;
            result.EligibleInvoiceIds = eligibleInvoiceIds;
            // The current-invoice reason needs current invoices and no overdue ones; a mix of both
            // reports the overdue reason.
            result.Reason = currentInvoiceIds.Count > 0 && dueInvoiceIds.Count == 0
                ? "Current invoice qualifies under the customer's current-invoice rule."
                : "Overdue invoices not covered by a manual activity or a schedule.";
        }
        else
        {
            // ManualActivity needs at least one positive-balance invoice and every one of them
            // covered; no open invoices, or unclaimed ones that are neither overdue nor in the
            // window, give None.
            bool allManualCovered = nonZeroInvoices.Count > 0 && unclaimedInvoices.Count == 0;
            result.Route = allManualCovered ? WorkEligibilityRoute.ManualActivity : WorkEligibilityRoute.None;
            result.TargetActivityType = null;
            result.EligibleInvoiceIds = new List<long>();
            result.Reason = allManualCovered
                ? "All open invoices are already in an active manual activity."
                : "No scheduled or overdue work due as of the work date.";
        }

        return result;
    }

    /// <summary>
    /// Classifies many customers at once (one result per input, in
    /// input order). A convenience wrapper over Classify.
    /// </summary>
    public static IList<CustomerEligibilityResult> ClassifyMany(IEnumerable<CustomerEligibilityInput> inputs)
    {
        // A null sequence gives an empty list; a null element inside it throws from Classify.
        return (inputs ?? Enumerable.Empty<CustomerEligibilityInput>()).Select(Classify).ToList();
    }

    /// <summary>
    /// True when date matches schedule's own rule.
    /// </summary>
    public static bool IsCallScheduledOn(CollectionCallSchedule schedule, DateTime date)
    {
        // Only the calendar day is tested, with no time-zone conversion, so the caller's DateTime
        // decides which day that is.
        DateTime localDay = date.Date;
        switch (schedule)
        {
            case CollectionCallSchedule.EveryMonday:
                return localDay.DayOfWeek == DayOfWeek.Monday;
            case CollectionCallSchedule.EveryTuesday:
                return localDay.DayOfWeek == DayOfWeek.Tuesday;
            case CollectionCallSchedule.EveryWednesday:
                return localDay.DayOfWeek == DayOfWeek.Wednesday;
            case CollectionCallSchedule.EveryThursday:
                return localDay.DayOfWeek == DayOfWeek.Thursday;
            case CollectionCallSchedule.EveryFriday:
                return localDay.DayOfWeek == DayOfWeek.Friday;
            case CollectionCallSchedule.FirstMondayOfMonth:
                return localDay == FirstWeekdayOfMonth(localDay, DayOfWeek.Monday);
            case CollectionCallSchedule.LastMondayOfMonth:
                return localDay == LastWeekdayOfMonth(localDay, DayOfWeek.Monday);
            case CollectionCallSchedule.FirstBusinessDayOfMonth:
                return localDay == FirstBusinessDayOfMonth(localDay);
            // Schedule values not listed above never match any date.
            default:
                return false;
        }
    }

    /// <summary>
    /// The CurrentInvoiceRule's calendar window:
    /// WeekOnly = the coming Sunday (end of the calendar week);
    /// MonthOnly = the end of the work date's calendar month.
    /// </summary>
    private static DateTime? CurrentInvoiceRuleWindowEnd(CurrentInvoiceRule rule, DateTime workDate)
    {
        switch (rule)
        {
            case CurrentInvoiceRule.WeekOnly:
                return EndOfWeekSunday(workDate);

            case CurrentInvoiceRule.MonthOnly:
                // Last day of the work date's month; DaysInMonth gives 29 for February in a leap
                // year.
                return new DateTime(workDate.Year, workDate.Month, DateTime.DaysInMonth(workDate.Year, workDate.Month));

            default:
                return null;
        }
    }

    private static DateTime EndOfWeekSunday(DateTime d)
    {
        // Adding 7 before the modulo keeps the result in 0..6. Example: Wednesday (3) gives (0 - 3
        // + 7) % 7 = 4 days ahead, and a Sunday gives 0, so the window ends that same day.
        int daysUntilSunday = ((int)DayOfWeek.Sunday - (int)d.DayOfWeek + 7) % 7;
        return d.AddDays(daysUntilSunday);
    }

    private static DateTime FirstWeekdayOfMonth(DateTime d, DayOfWeek target)
    {
        DateTime first = new DateTime(d.Year, d.Month, 1);
        // Days forward from the 1st to the target weekday. Example: a month starting on Thursday
        // (4) with target Monday (1) gives (1 - 4 + 7) % 7 = 4, so the 5th.
        int delta = ((int)target - (int)first.DayOfWeek + 7) % 7;
        return first.AddDays(delta);
    }

    private static DateTime LastWeekdayOfMonth(DateTime d, DayOfWeek target)
    {
        DateTime last = new DateTime(d.Year, d.Month, DateTime.DaysInMonth(d.Year, d.Month));
        // Days back from the month's last day to the target weekday. Example: last day a Wednesday
        // (3), target Monday (1): (3 - 1 + 7) % 7 = 2, so two days earlier.
        int delta = ((int)last.DayOfWeek - (int)target + 7) % 7;
        return last.AddDays(-delta);
    }

    private static DateTime FirstBusinessDayOfMonth(DateTime d)
    {
        DateTime first = new DateTime(d.Year, d.Month, 1);
        // Steps past at most two weekend days; public holidays are not considered.
        while (first.DayOfWeek == DayOfWeek.Saturday || first.DayOfWeek == DayOfWeek.Sunday)
        {
            first = first.AddDays(1);
        }

        return first;
    }

    /// <summary>
    /// The work-type lane an item belongs on. Precedence: snooze first,
    /// then field handling, then issues, follow-ups, email, payments to
    /// process and calls, then the customer's starting method for an
    /// activity still of type Start. Null = no lane.
    /// </summary>
    public static ARActionQueue? ResolveWorkLane(WorkLaneInput input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(nameof(input));
        }

        // Snooze holds only while SnoozedUntil is strictly after AsOf; from that moment on, the
        // item falls through to the later tests.
        if (input.SnoozedUntil.HasValue && input.SnoozedUntil.Value > input.AsOf)
        {
            return ARActionQueue.Snoozed;
        }

        // A FieldVisit handling method wins over any activity type.
        if (input.HandlingMethod == PaymentHandlingMethod.Field)
        {
            return ARActionQueue.FieldVisits;
        }

        // A Task always goes to Issues, but a Call goes there only when it carries an action type;
        // otherwise the next test sends the Call to FollowUps.
        if (input.ActivityType == CollectionActivityType.Task
            || (input.ActivityType == CollectionActivityType.Call && input.HasActionType))
        {
            return ARActionQueue.Issues;
        }

        if (input.ActivityType == CollectionActivityType.FollowUp
            || input.ActivityType == CollectionActivityType.Call
            || input.IsFollowUp)
        {
            return ARActionQueue.FollowUps;
        }

        if (input.ActivityType == CollectionActivityType.Email
            || input.ActivityType == CollectionActivityType.Copy
            || input.HandlingMethod == PaymentHandlingMethod.Email)
        {
            return ARActionQueue.Email;
        }

        // Payment request and payment received activities land here only when no handling method
        // is set; with Manual handling they reach the Call lane below instead.
        if (input.HandlingMethod == PaymentHandlingMethod.Mail
            || input.HandlingMethod == PaymentHandlingMethod.Fax
            || input.ActivityType == CollectionActivityType.Fax
            || ((input.ActivityType == CollectionActivityType.PaymentRequest || input.ActivityType == CollectionActivityType.PaymentRecived)
                && !input.HandlingMethod.HasValue))
        {
            return ARActionQueue.PaymentsToProcess;
        }

        if (input.HandlingMethod == PaymentHandlingMethod.Manual
            || input.ActivityType == CollectionActivityType.Manual)
        {
            return ARActionQueue.Call;
        }

        // Start is tested last, so any handling method matched above overrides the customer's
        // starting method.
        if (input.ActivityType == CollectionActivityType.Start)
        {
            switch (input.StartingMethod)
            {
                case CollectionStartingMethod.Call:
                    return ARActionQueue.Call;
                case CollectionStartingMethod.Email:
                    return ARActionQueue.Email;
                case CollectionStartingMethod.FieldVisit:
                    return ARActionQueue.FieldVisits;
                case CollectionStartingMethod.Fax:
                    return ARActionQueue.PaymentsToProcess;
                default:
                    // A starting method with no lane mapping sends Start activities to NeedsSetup
                    // rather than to no lane.
                    return ARActionQueue.NeedsSetup;
            }
        }

        // Reached by a null activity type with no matching handling method or follow-up flag, and
        // by any type not named above.
        return null;
    }
}
