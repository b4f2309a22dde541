/*
 * Base order with a number, subtotal, total and a settable list of order lines of type
 * TChildModel.
 */
namespace OMS.Shared.Common.Models.Order;

public interface IBaseOrderModel<TChildModel> : IIdModel where TChildModel : IBaseOrderItemModel
{
    string Number { get; set; }

    decimal SubTotal { get; set; }

    decimal Total { get; set; }

    IList<TChildModel> OrderItems { get; set; }
}
