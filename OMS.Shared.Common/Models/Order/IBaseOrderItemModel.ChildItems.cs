/*
 * Generic companion to IBaseOrderItemModel that adds a settable list of child items of type
 * TModel.
 */
namespace OMS.Shared.Common.Models.Order;

public interface IBaseOrderItemModel<TModel> : IIdModel where TModel : IBaseOrderItemModel
{
    IList<TModel> ChildItems { get; set; }
}
