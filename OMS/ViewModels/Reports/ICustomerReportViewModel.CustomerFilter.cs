/*
 * Adds a customer filter to the report view model contract: one selected customer plus a list of
 * customer ids.
 */
using OMS.Models.Shared.Customer;
using System.Collections.Generic;

namespace OMS.ViewModels.Reports
{
    public partial interface ICustomerReportViewModel
    {
        CustomerShortDto SelectedCustomer { get; set; }
        IList<long> CustomerIds { get; set; }
    }
}
