/*
 * Holds one customer row of the AR dashboard: contact and terms details, balance, and open,
 * skipped, partial and unapplied items split into age buckets. The buckets are current, 1-30,
 * 31-60, 61-90, 91-120 and over 120. The row also carries trend points, risk and component scores,
 * financing figures, work-schedule settings, collection counts and dates, and assignee data. Apart
 * from the MonthlyTrend initializer, the type has no logic, so nothing here keeps bucket fields in
 * step with totals or Balance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.CollectionActivities;
using OMS.Shared.Common.Enums.CollectionSettings;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Models.Shared.Reports.ARDashboard {
    public class ARDashboardCustomerDto : BaseDto {
        public string CustomerName { get; set; }

        public string CompanyName { get; set; }

        public string DisplayName { get; set; }

        public bool OnHold { get; set; }

        public string SalesRepName { get; set; }

        public string TermsName { get; set; }

        public string MainPhone { get; set; }

        public string ContactName { get; set; }

        public string ContactPhone { get; set; }

        public string ContactEmail { get; set; }

        public long? CustomerTypeId { get; set; }

        public string CustomerTypeName { get; set; }

        public decimal Balance { get; set; }

        /// <summary>
        /// Open items use a Qty/Amt pair for each age bucket, with long counts and decimal amounts.
        /// OpenFullTotal* is stored, not computed from the buckets.
        /// </summary>
        public long OpenFullCurrentQty { get; set; }

        public decimal OpenFullCurrentAmt { get; set; }

        public long OpenFull1To30Qty { get; set; }

        public decimal OpenFull1To30Amt { get; set; }

        public long OpenFull31To60Qty { get; set; }

        public decimal OpenFull31To60Amt { get; set; }

        public long OpenFull61To90Qty { get; set; }

        public decimal OpenFull61To90Amt { get; set; }

        public long OpenFull91To120Qty { get; set; }

        public decimal OpenFull91To120Amt { get; set; }

        public long OpenFullOver120Qty { get; set; }

        public decimal OpenFullOver120Amt { get; set; }

        public long OpenFullTotalQty { get; set; }

        public decimal OpenFullTotalAmt { get; set; }

        /// <summary>
        /// Skipped and partial items first get a total Qty/Amt pair, then an amount for each
        /// bucket, with no per-bucket counts.
        /// </summary>
        public long SkippedQty { get; set; }

        public decimal SkippedAmt { get; set; }

        public long PartialQty { get; set; }

        public decimal PartialAmt { get; set; }

        public decimal SkippedCurrentAmt { get; set; }

        public decimal Skipped1To30Amt { get; set; }

        public decimal Skipped31To60Amt { get; set; }

        public decimal Skipped61To90Amt { get; set; }

        public decimal Skipped91To120Amt { get; set; }

        public decimal SkippedOver120Amt { get; set; }

        public decimal PartialCurrentAmt { get; set; }

        public decimal Partial1To30Amt { get; set; }

        public decimal Partial31To60Amt { get; set; }

        public decimal Partial61To90Amt { get; set; }

        public decimal Partial91To120Amt { get; set; }

        public decimal PartialOver120Amt { get; set; }

        /// <summary>
        /// Unapplied payments, credits and journals each get one Qty/Amt pair with no age split.
        /// </summary>
        public long UnappliedPayQty { get; set; }

        public decimal UnappliedPayAmt { get; set; }

        public long UnappliedCreditQty { get; set; }

        public decimal UnappliedCreditAmt { get; set; }

        public long UnappliedJournalQty { get; set; }

        public decimal UnappliedJournalAmt { get; set; }

        /// <summary>
        /// Nullable, unlike most amounts here, so a customer without a value can carry null rather
        /// than 0.
        /// </summary>
        public decimal? AvgDaysToPay { get; set; }

        public decimal ForecastThisWeekAmt { get; set; }

        public decimal ForecastNextWeekAmt { get; set; }

        public decimal TermsDueNowAmt { get; set; }

        public decimal TermsAgedAmt { get; set; }

        /// <summary>
        /// Kept out of JSON by [JsonIgnore]; MonthlyTrend is the serialized trend list.
        /// </summary>
        [JsonIgnore]
        public string MonthlyTrendJson { get; set; }

        /// <summary>
        /// Starts as an empty list, so it serializes as [] rather than null unless it is replaced.
        /// </summary>
        public IList<MonthlyTrendPointDto> MonthlyTrend { get; set; } = new List<MonthlyTrendPointDto>();

        /// <summary>
        /// RiskScore, RiskTier and the four component scores are independent settable values; this
        /// type does not derive one from another.
        /// </summary>
        public int RiskScore { get; set; }

        public ARDashboardRiskTier RiskTier { get; set; }

        public int SizeScore { get; set; }

        public int AgingSeverityScore { get; set; }

        public int CoverageScore { get; set; }

        public int FinancingScore { get; set; }

        /// <summary>
        /// A second set of balance buckets, amounts only, separate from the OpenFull amounts; this
        /// type does not relate the two sets.
        /// </summary>
        public decimal BalCurrent { get; set; }

        public decimal Bal1To30 { get; set; }

        public decimal Bal31To60 { get; set; }

        public decimal Bal61To90 { get; set; }

        public decimal Bal91To120 { get; set; }

        public decimal BalOver120 { get; set; }

        public decimal Payments30d { get; set; }

        public decimal Invoices30d { get; set; }

        /// <summary>
        /// Nullable, so coverage can be absent while the surrounding figures are 0.
        /// </summary>
        public decimal? Coverage { get; set; }

        public decimal AgingSeverity { get; set; }

        /// <summary>
        /// The financing figures are plain stored decimals; BorrowSharePct is not computed here
        /// from AmountToBorrow or the balance.
        /// </summary>
        public decimal CashAtRisk { get; set; }

        public decimal AmountToBorrow { get; set; }

        public decimal InterestCost { get; set; }

        public decimal TotalGrossProfit { get; set; }

        public decimal NetProfitAfterInterest { get; set; }

        public decimal BorrowSharePct { get; set; }

        /// <summary>
        /// Shares the CollectionCallSchedule type with ARDashboardCustomerScheduleUpdateDto.
        /// </summary>
        public CollectionCallSchedule WorkSchedule { get; set; }

        public CollectionStartingMethod StartingMethod { get; set; }

        public bool WorkToday { get; set; }

        public bool WorkThisWeek { get; set; }

        public decimal PaymentsTodayAmt { get; set; }

        public long PaymentsTodayQty { get; set; }

        /// <summary>
        /// Parked, promised and follow-up items each have a count, an amount and a due-for-review
        /// count.
        /// </summary>
        public long ParkedQty { get; set; }

        public decimal ParkedAmt { get; set; }

        public long ParkedDueForReviewQty { get; set; }

        public long PromisedQty { get; set; }

        public decimal PromisedAmt { get; set; }

        public long PromisedDueForReviewQty { get; set; }

        public long FollowUpQty { get; set; }

        public decimal FollowUpAmt { get; set; }

        public long FollowUpDueForReviewQty { get; set; }

        public long PaymentRequestReviewQty { get; set; }

        public long StatementDueForReviewQty { get; set; }

        public long ActiveArrangementQty { get; set; }

        public decimal ActiveArrangementAmt { get; set; }

        /// <summary>
        /// These dates are nullable, so a customer without them carries null.
        /// </summary>
        public DateTime? NextInstallmentDate { get; set; }

        public DateTime? ArInboxWorkDate { get; set; }

        public DateTime? OldestOverdueDate { get; set; }

        public DateTime? LastContactDate { get; set; }

        public long BrokenPromiseQty { get; set; }

        public long MissedInstallmentQty { get; set; }

        /// <summary>
        /// AssigneeUserId and AssignedToMe are separate fields; this type does not derive the flag
        /// from the id.
        /// </summary>
        public long? AssigneeUserId { get; set; }

        public bool AssignedToMe { get; set; }
    }
}
