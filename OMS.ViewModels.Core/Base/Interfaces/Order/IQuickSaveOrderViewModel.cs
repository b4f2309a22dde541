/*
 * Contract for an asynchronous quick save that returns a bool.
 */
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Base.Interfaces.Order
{
    public interface IQuickSaveOrderViewModel
    {
        Task<bool> QuickSave();
    }
}
