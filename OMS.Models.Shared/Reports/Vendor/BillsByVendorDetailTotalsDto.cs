/*
 * Detail report totals for bills by vendor: overall sum and open balance.
 */
namespace OMS.Models.Shared.Reports.Vendor;

public class BillsByVendorDetailTotalsDto
{
    public decimal Total { get; set; }
    public decimal TotalOpenBalance { get; set; }
}
