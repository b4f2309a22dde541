/*
 * Declares an async close of an order in a child control; handleEscape defaults to true.
 */
using System.Threading.Tasks;
using OMS.View.Core;

namespace OMS.ViewModels.Core.Base.Interfaces.Order
{
    public interface IHandleEscOrder
    {
        Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape = true);
    }
}
