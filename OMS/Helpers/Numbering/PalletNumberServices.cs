using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Managers;
using OMS.Shared.Common.Managers.OutboundHandlingUnit;

namespace OMS.Helpers.Numbering
{
    /// <summary>
    /// The system numbering of pallets: the server's next pallet numbers.
    /// </summary>
    public class PalletScheduleNumberService : IScheduleNumberService
    {
        private readonly PalletService _palletService;

        public PalletScheduleNumberService(PalletService palletService)
        {
            _palletService = palletService;
        }

        public Task<IList<string>> Next(int count) => _palletService.GenerateNumbersAsync(count);
    }

    /// <summary>
    /// The shared numberer of outbound handling units: the server's next pallet numbers of the
    /// subtype.
    /// </summary>
    public class OutboundHandlingUnitNumberService : IOutboundHandlingUnitNumberService
    {
        private readonly PalletService _palletService;

        public OutboundHandlingUnitNumberService(PalletService palletService)
        {
            _palletService = palletService;
        }

        public Task<IList<string>> Next(int count, int subType) => _palletService.GenerateNumbersAsync(count, subType);
    }
}
