/*
 * Holds a sales rep's commission dashboard figures: earned year to date, draws, commission paid,
 * total due, shipping paid by the customer against actual shipping cost, and potential commission
 * split by paid and open invoices. It also carries an expense list with its total and the rep id.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard.BlockModels;

public class DashboardCommissionInfoModel
{
    public decimal CommissionEarnedYearToDateAmount { get; set; }
    public decimal DrawsAgainstCommissionAmount { get; set; }
    public decimal CommissionPaid { get; set; }
    public decimal TotalDue { get; set; }
    public decimal ShippingPaidByCustomer { get; set; }
    public decimal ActualShippingCost { get; set; }
    public decimal PotentialCommissionAmount { get; set; }
    public decimal PotentialCommissionPaidInvoicesAmount { get; set; }
    public decimal PotentialCommissionOpenInvoicesAmount { get; set; }
    public IList<DashboardCommissionExpensesModel> Expenses { get; set; }
    public decimal TotalExpenses { get; set; }
    public long SalesRepId { get; set; }

    /// <summary>
    /// Adds the draws to the commission paid. For example, draws of 200 and payments of 800 give
    /// 1000. TotalDue is a separate stored value and is not computed from this.
    /// </summary>
    public decimal PaidCommission => DrawsAgainstCommissionAmount + CommissionPaid;
}
