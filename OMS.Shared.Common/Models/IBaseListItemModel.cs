namespace OMS.Shared.Common.Models;

/// <summary>
/// Row of a list whose edit dialog opens by the row's long Id.
/// </summary>
public interface IBaseListItemModel : IIdModel
{
}
