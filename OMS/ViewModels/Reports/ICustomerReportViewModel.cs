using OMS.Models.Shared.Customer;
using System.Collections.Generic;

namespace OMS.ViewModels.Reports;

/// <summary>
/// Customer filter for reports. It holds one selected customer or a list of customer ids.
/// </summary>
public partial interface ICustomerReportViewModel
{
}
