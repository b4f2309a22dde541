/*
 * Loads order allocation info as grouped DTOs for the given parameters.
 */
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.OrderAllocationInfo.Params;

namespace OMS.Remote.Services.Interfaces
{
    public  interface IOrderAllocationService
    {
        Task<IList<OrderAllocationInfoGroupDto>> LoadOrderAllocationInfo(LoadOrderAllocationInfoParam param);
    }
}
