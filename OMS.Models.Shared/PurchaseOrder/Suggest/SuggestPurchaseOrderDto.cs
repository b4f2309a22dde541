/*
 * Holds one item's stock and demand totals in one warehouse for a purchase suggestion, along with
 * comma-separated series strings, one value per period, that stay out of JSON. CheckBreakdowns
 * turns those strings into the serialized Breakdowns list: it parses each series, requires the
 * required ones to have equal length, builds one period per index with start and end dates set by
 * the chosen split range, and then counts each period's days. It must run after the strings are
 * filled and before Breakdowns is read, and it replaces any earlier Breakdowns value each time.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PurchaseOrder.Suggest
{
    public class SuggestPurchaseOrderDto : IUnitOfMeasured
    {
        public long ItemId { get; set; }

        public decimal? SafetyStock { get; set; }

        public decimal ActualSold { get; set; }

        public decimal AvailableInStock { get; set; }
        
        public decimal AllocatedQty { get; set; }

        public decimal Income { get; set; }

        public decimal SltQty { get; set; }

        public decimal Requested { get; set; }

        public decimal PoRequestQty { get; set; }

        public decimal PoDraftQty { get; set; }

        public decimal Forecast { get; set; }

        public decimal SuggestQty { get; set; }

        public decimal InTransitQty { get; set; }
        
        
        public decimal NotReservedQty { get; set; }
        
        public decimal DraftSaleOrderQty { get; set; }

        public long WarehouseId { get; set; }

        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        /// Comma-separated period start dates; the value at each index starts the period whose
        /// figures sit at the same index of the other series.
        /// </summary>
        [JsonIgnore]
        public string BreakDownDateArray { get; set; }
        [JsonIgnore]
        public string InStockArray { get; set; }
        [JsonIgnore]
        public string ForecastArray { get; set; }
        [JsonIgnore]
        public string IncomeArray { get; set; }
        /// <summary>
        /// SltQtyArray and ExtraDemandArray are optional: when empty or shorter than the others,
        /// the missing periods get zero.
        /// </summary>
        [JsonIgnore]
        public string SltQtyArray { get; set; }
        [JsonIgnore]
        public string RequestedArray { get; set; }
        [JsonIgnore]
        public string SuggestQtyArray { get; set; }

        [JsonIgnore] 
        public string ExtraDemandArray { get; set; }

        public decimal? AvgPerDay { get; set; }

        /// <summary>
        /// Null when a required series is empty or the series lengths differ.
        /// </summary>
        public IList<SuggestPurchaseOrderBreakdownDto> Breakdowns { get; set; }

        /// <summary>
        ///     Not mapped order item. Check Query for implementation
        /// </summary>
        /// <param name="dateToRequest"></param>
        /// <param name="splitDateRange"></param>
        public void CheckBreakdowns(DateTime? dateToRequest, SuggestPurchaseOrderSplitDateRanges splitDateRange)
        {
            // Cleared first so an early return never leaves a result from an earlier call.
            Breakdowns = null;
            if (String.IsNullOrEmpty(BreakDownDateArray) || String.IsNullOrEmpty(InStockArray) || String.IsNullOrEmpty(ForecastArray) ||
                String.IsNullOrEmpty(IncomeArray) || String.IsNullOrEmpty(RequestedArray) || String.IsNullOrEmpty(SuggestQtyArray))
            {
                Breakdowns = null;
                return;
            }

            // DateTime.Parse and decimal.Parse use the current culture, and an entry that doesn't
            // parse throws out of this method instead of leaving Breakdowns null.
            var breakDownDateArray = BreakDownDateArray.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !String.IsNullOrEmpty(x))
                .Select(DateTime.Parse).ToList();

            var inStockArray = InStockArray.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !String.IsNullOrEmpty(x))
                .Select(decimal.Parse).ToList();

            var forecastArray = ForecastArray.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !String.IsNullOrEmpty(x))
                .Select(decimal.Parse).ToList();

            var incomeArray = IncomeArray.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !String.IsNullOrEmpty(x))
                .Select(decimal.Parse).ToList();

            var sltQtyArray = !String.IsNullOrEmpty(SltQtyArray) ? 
                SltQtyArray.Split(',', StringSplitOptions.RemoveEmptyEntries).Where(x => !String.IsNullOrEmpty(x)).Select(decimal.Parse).ToList()
                : new List<decimal>();

            var requestedArray = RequestedArray.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !String.IsNullOrEmpty(x))
                .Select(decimal.Parse).ToList();
            
            var suggestQtyArray = SuggestQtyArray.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !String.IsNullOrEmpty(x))
                .Select(decimal.Parse).ToList();
            
            var extraDemandArray = !String.IsNullOrEmpty(ExtraDemandArray) ?
                ExtraDemandArray.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !String.IsNullOrEmpty(x))
                .Select(decimal.Parse).ToList() : new List<decimal>();

            // Lengths are rejected when any required series differs from suggestQtyArray. After
            // that, the other series are indexed by suggestQtyArray's position.
            if (suggestQtyArray.Count != breakDownDateArray.Count || suggestQtyArray.Count != incomeArray.Count ||
                suggestQtyArray.Count != requestedArray.Count || suggestQtyArray.Count != inStockArray.Count ||
                suggestQtyArray.Count != forecastArray.Count)
            {
                Breakdowns = null;
                return;
            }

            // Capacity is the period count, but a period is added only once it has an end date, so
            // the list can be one shorter.
            Breakdowns = new List<SuggestPurchaseOrderBreakdownDto>(suggestQtyArray.Count);

            // Holds the end date worked out for the previous period, whether or not that period
            // was added.
            DateTime? prevDate = null;

            for (int i = 0; i < suggestQtyArray.Count; i++)
            {
                var date = breakDownDateArray[i];
                // In Month mode the previous period ends on this listed start, so this period
                // starts a day later to avoid a shared day: a listed start of day 10 after a
                // period ending on day 10 becomes day 11.
                if (date == prevDate && splitDateRange == SuggestPurchaseOrderSplitDateRanges.Month)
                {
                    date = date.AddDays(1);
                }
                var breakdown = new SuggestPurchaseOrderBreakdownDto
                {
                    DateFrom = date,
                    DateTo = i >= suggestQtyArray.Count - 1 ? null : breakDownDateArray.Skip(i + 1).FirstOrDefault(),
                    InStock = inStockArray[i],
                    Forecast = forecastArray[i],
                    Income = incomeArray[i],
                    SltQty = i < sltQtyArray.Count ? sltQtyArray[i] : decimal.Zero,
                    Requested = requestedArray[i],
                    ExtraDemand = i < extraDemandArray.Count ? extraDemandArray[i] : decimal.Zero,
                    SuggestQty = suggestQtyArray[i],
                    AvgPerDay = AvgPerDay,
                    UnitOfMeasureAbbreviation = UnitOfMeasure?.Abbreviation
                };

                // Day mode makes every period, the last included, end one day after its start; in
                // the other modes only the last period takes dateToRequest, and if that is null
                // the last period is dropped below.
                if (splitDateRange == SuggestPurchaseOrderSplitDateRanges.Day)
                {
                    breakdown.DateTo = date.AddDays(1);
                }
                else if (i == suggestQtyArray.Count - 1)
                {
                    breakdown.DateTo = dateToRequest;
                }

                if (breakdown.DateTo != null)
                {
                    // Week and Days30 pull each end but the last back one day so neighbouring
                    // periods don't overlap: starts on day 1 and day 8 give a first period of day
                    // 1 to day 7.
                    if (i < suggestQtyArray.Count - 1 && splitDateRange == SuggestPurchaseOrderSplitDateRanges.Week)
                    {
                        breakdown.DateTo = breakdown.DateTo.Value.AddDays(-1);
                    }
                    if (i < suggestQtyArray.Count - 1 && splitDateRange == SuggestPurchaseOrderSplitDateRanges.Days30)
                    {
                        breakdown.DateTo = breakdown.DateTo.Value.AddDays(-1);
                    }

                    Breakdowns.Add(breakdown);
                }

                prevDate = breakdown.DateTo;
            }

            for (int i = 0; i < Breakdowns.Count; i++)
            {
                var breakdown = Breakdowns[i];
                // Days counts calendar days between the two dates with times ignored, so day 1 to
                // day 7 gives 6.
                breakdown.Days = breakdown.DateTo != null && breakdown.DateFrom != null
                    ? (int?)(breakdown.DateTo.Value.Date - breakdown.DateFrom.Value.Date).TotalDays
                    : (int?)null;

                // Month and Days45 count both ends when the span is over one day: day 1 to day 30
                // gives 29, then 30.
                if (splitDateRange == SuggestPurchaseOrderSplitDateRanges.Month || 
                    splitDateRange == SuggestPurchaseOrderSplitDateRanges.Days45)
                {
                    if (breakdown.Days != null && breakdown.Days > 1)
                    {
                        breakdown.Days = breakdown.Days + 1;
                    }
                }

                if (splitDateRange == SuggestPurchaseOrderSplitDateRanges.Day)
                {
                    if (breakdown.Days == 0)
                    {
                        breakdown.Days = 1;
                    }
                }

                if (breakdown.Days == null && i == 0)
                {
                    if (Breakdowns.Skip(1).FirstOrDefault(x => x.DateFrom != null) != null)
                    {
                        breakdown.Days = (int?)(breakdown.DateTo - breakdown.DateFrom)?.TotalDays + 1;
                    }
                }
            }
        }
    }
}
