/*
 * Paging filter for vendor transactions by single or multiple types, number, date range, vendor,
 * amount range, tab and id pairs, with flags for open POs, in-review and proforma bills, open
 * balance and skipping bills.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Vendor;
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Vendor;

public class VendorTransactionFilter : BaseFilter
{
    /// <summary>
    /// Type is a single non-nullable value that defaults to the enum's zero value, while Types is a
    /// separate list.
    /// </summary>
    public VendorTransactionType Type { get; set; }
    public List<VendorTransactionType> Types { get; set; }
    public string Number { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public long? VendorId { get; set; }
    public bool IncludeOpenPo { get; set; }
    public bool IncludeInReviewBills { get; set; }
    public bool IncludeProformaBills { get; set; }
    public VendorTransactionTabs TransactionTab { get; set; }
    public decimal? AmountFrom { get; set; }
    public decimal? AmountTo { get; set; }
    /// <summary>
    /// Unlike the id pairs in AvgDaysToPayReportFilter, each id here is a non-nullable long paired
    /// with its BusinessObjectType.
    /// </summary>
    public IList<KeyValuePair<long, BusinessObjectType>> Ids { get; set; }
    public bool OpenBalanceOnly { get; set; }
    public BusinessObjectType? BusinessObjectType { get; set; }
    public bool SkipBills { get; set; }
}
