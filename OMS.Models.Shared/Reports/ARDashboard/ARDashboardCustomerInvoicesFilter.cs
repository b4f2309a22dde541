/*
 * Filters one customer's AR dashboard invoices, with statuses, agings and collection passed as
 * plain strings.
 */
namespace OMS.Models.Shared.Reports.ARDashboard {
    public class ARDashboardCustomerInvoicesFilter {
        public long CustomerId { get; set; }

        public string Statuses { get; set; }

        public string Agings { get; set; }

        public string Collection { get; set; }
    }
}
