/*
 * Contract for a list view model that can search, optionally forcing the loader, refresh its data
 * and re-check its commands.
 */
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface IListViewModel
    {
        Task Search(bool forceLoader = false);
        void RaiseCanExecuteChanged();
        Task RefreshData();
    }
}
