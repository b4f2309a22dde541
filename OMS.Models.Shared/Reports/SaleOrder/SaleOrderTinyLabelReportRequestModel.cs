/*
 * Carries what a small sales order label needs: barcode, number, order date, shipment date model
 * and optional customer.
 */
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Reports.SaleOrder;

public class SaleOrderTinyLabelReportRequestModel
{
    public string Barcode { get; set; }
    public string Number { get; set; }
    public DateTime? SalesOrderDate { get; set; }
    public OrderDateModel ShipmentDate { get; set; }
    public long? CustomerId { get; set; }
}
