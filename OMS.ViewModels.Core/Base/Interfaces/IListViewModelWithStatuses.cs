/*
 * List view model contract with an extra call to re-check the selection.
 */
namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface IListViewModelWithStatuses : IListViewModel
    {
        void CheckSelection();
    }
}
