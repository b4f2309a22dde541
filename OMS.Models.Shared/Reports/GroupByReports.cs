/*
 * Report grouping keys. None through Color take implicit values 0 to 13, while Receipt is fixed at
 * 23.
 */
namespace OMS.Models.Shared.Reports
{
    public enum GroupByReports
    {
        None,
        SalesRep,
        Customer,
        ItemClass,
        Brand,
        Department,
        Category,
        CustomerType,
        Vendor,
        Order,
        Date,
        Item,
        Size,
        Color,

        Receipt = 23,
    }
}
