/*
 * Contract for an asynchronous check of whether the customer is on hold, returning a bool.
 */
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface ICustomerHoldOrder
    {
        Task<bool> CheckCustomerOnHold();
    }
}
