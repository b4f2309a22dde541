/*
 * Adds a non-nullable sales order date to IdModel. An unset date holds the default
 * DateTime.MinValue.
 */
namespace OMS.Models.Shared.SaleOrder.Save;

public class SaveSalesOrderDateContract : OMS.Models.Shared.Base.IdModel
{
    public DateTime SalesOrderDate { get; set; }
}
