namespace OMS.Shared.Common.Models;

/// <summary>
/// Row of a list whose edit dialog opens by the row's Guid Id.
/// </summary>
public interface IBaseUListItemModel : IUIdModel
{
}
