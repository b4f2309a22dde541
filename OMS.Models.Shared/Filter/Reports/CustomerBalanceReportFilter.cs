/*
 * Holds the settings for the customer balance report and turns them into a CustomerFilter, so the
 * customer query does the work. ToCustomerFilter carries over this filter's ids, rep lists,
 * invoice switches, warehouses and paging, and adds the settings the balance report always needs.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Customer;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports;

public class CustomerBalanceReportFilter : BaseReportFilter
{
    public IList<long> SalesRepIds { get; set; }
    public IList<long> AltSalesRepIds { get; set; }
    
    public bool OnlyOpenBalance { get; set; }
    public bool ExcludeInReviewInvoicesFromPaymentTransactions { get; set; }
    public bool IncludeProformaInvoices { get; set; }
    public bool IncludeInReviewInvoices { get; set; }
    public bool ExcludeChildren { get; set; }
    public bool ShowParentsColumn { get; set; }
    /// <summary>
    /// Number becomes the customer Name filter. CalculateCustomerBalance, LoadAltReps and
    /// ExcludeFromReportsAndDashboard are always true, and ActiveState is always Active, whatever
    /// this filter holds. Lists are passed by reference, so both filters share them.
    /// </summary>
    public CustomerFilter ToCustomerFilter()
    {
        return new CustomerFilter
        {
            Name = Number,
            Ids = Ids,
            SalesRepIds = SalesRepIds,
            AltSalesRepIds = AltSalesRepIds,
            OnlyOpenBalance = OnlyOpenBalance,
            CalculateCustomerBalance = true,
            ExcludeInReviewInvoicesFromPaymentTransactions = ExcludeInReviewInvoicesFromPaymentTransactions,
            IncludeInReviewInvoices = IncludeInReviewInvoices,
            IncludeProformaInvoices = IncludeProformaInvoices,
            ActiveState = ActiveState.Active,
            ExcludeFromReportsAndDashboard = true,
            WarehouseIds = WarehouseIds,
            LoadAltReps = true,
            ExcludeChildren = ExcludeChildren,
            Skip = Skip,
            Take = Take
        };
    }
}
