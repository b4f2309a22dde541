/*
 * Contract for checking a model for changes and quick-saving it, optionally with a message and a
 * flag for printing or e-mailing.
 */
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Base.Interfaces.Order
{
    public interface IAskAndQuickSaveViewModel<T>
    {
        T Model { get; set; }

        Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false);
    }
}
