/*
 * A short customer record with a flag marking the default entry.
 */
using OMS.Models.Shared.Customer;

namespace OMS.Models.Shared.Reports.DailyTransactionReport;

public class DailyEcpSettingsCustomerDto : CustomerShortDto
{
    public bool IsDefault { get; set; }
}
