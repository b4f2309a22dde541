/*
 * Carries one expense line of a bill: the chart-of-account entry, amount and memo, an optional
 * customer with a billable flag, links to expenses and orders, and a landed-cost switch. The
 * constructor starts LinkedOrders as an empty list so it can be added to at once, while
 * LinkedExpenses gets no default and stays null until assigned. The two raw ids are kept out of
 * JSON, so only the ChartOfAccount and Customer objects are serialized.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using System.Collections.Generic;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.LandedCost;

namespace OMS.Models.Shared.Bill
{
    public class BillExpenseDto : BaseDto, IDynamicDictionaryClassSingleRelation
    {
        public BillExpenseDto()
        {
            LinkedOrders = new List<NameDto>();
        }
        [JsonIgnore]
        public long? ChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
        public decimal? Amount { get; set; }
        public string Memo { get; set; }

        [JsonIgnore]
        public long? CustomerId { get; set; }
        public CustomerShortDto Customer { get; set; }
        public bool Billable { get; set; }
        public long? QuoteRequestId { get; set; }
        public IList<string> LinkedExpenses { get; set; }
        public IList<NameDto> LinkedOrders { get; set; }
        public long? CltExpenseId { get; set; }
        public bool AutoApplyLandedCost { get; set; }
        public NameDescriptionDto DynamicDictionaryClass { get; set; }
    }
}
