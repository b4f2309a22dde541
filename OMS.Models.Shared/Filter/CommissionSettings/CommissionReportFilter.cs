/*
 * Query criteria for the commission report, built on BaseReportFilter. It holds sales rep, bill,
 * category, customer and approver ids, order and commission statuses, and payment, bill and
 * approval date bounds. Flags such as GroupByBill, CalculateCounts and CalculateTotal shape the
 * result. Every member is a settable property with no logic.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Reports.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter.CommissionSettings;

public class CommissionReportFilter : BaseReportFilter
{
    public bool CalculateCounts { get; set; }

    public IList<long> SalesRepIds { get; set; }

    public IList<CommissionOrderKey> IdTypes { get; set; }

    /// <summary>
    /// The date bounds here and below are nullable, so either end of a range can be left unset.
    /// </summary>
    public DateTime? PaymentDateFrom { get; set; }

    public DateTime? PaymentDateTo { get; set; }

    public DateTime? BillDateFrom { get; set; }

    public DateTime? BillDateTo { get; set; }

    public bool ShowBilledCommission { get; set; }

    public bool ShowPaidOnly { get; set; }

    public bool ShowUnpaidOnly { get; set; }

    public string BillNumber { get; set; }

    public IList<long> BillIds { get; set; }
        
    public IList<long> CategoryIds { get; set; }

    public IList<SaleOrderStatus> OrderStatuses { get; set; }

    public bool GroupByBill { get; set; }

    public long? CustomerId { get; set; }

    public PaymentType? PaymentType { get; set; }

    /// <summary>
    /// DaysToPay and Age each take a list of FromToFilter ranges with nullable int ends rather than
    /// a single from/to pair.
    /// </summary>
    public IList<FromToFilter<int?>> DaysToPay { get; set; }

    public IList<FromToFilter<int?>> Age { get; set; }

    public bool AttentionOnly { get; set; }

    public bool NoAttentionOnly { get; set; }

    public bool CalculateTotal { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips CustomerNameType when serializing and deserializing, so it cannot
    /// arrive in a JSON body and has to be set in code.
    /// </summary>
    [JsonIgnore]
    public CustomerNameType CustomerNameType { get; set; }

    public CommissionSubTab? SubTab { get; set; }

    public IList<CommissionStatus> CommissionStatuses { get; set; }

    public DateTime? ApprovedDateFrom { get; set; }

    public DateTime? ApprovedDateTo { get; set; }

    public IList<long> ApprovedByIds { get; set; }
}
