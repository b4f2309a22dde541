/*
 * Row numbering for an order line: its number, the number that ends its group, and empty and
 * header flags.
 */
namespace OMS.Shared.Common.Models.Order;

public interface IOrderItemRowNumber
{
    int? RowOrderNumber { get; set; }

    int? RowOrderNumberGroupEndNumber { get; set; }

    bool IsEmptyItem { get; set; }

    bool IsHeader { get; set; }
}
