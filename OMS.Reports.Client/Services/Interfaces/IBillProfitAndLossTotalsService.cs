/*
 * Declares one asynchronous operation that loads profit-and-loss totals for bills matching a
 * filter.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Bill.ProfitAndLoss;

namespace OMS.Reports.Client.Services.Interfaces
{
    public interface IBillProfitAndLossTotalsService
    {
        Task<BillProfitAndLossTotalDto> LoadBillProfitAndLossTotalsAsync(BillProfitAndLossFilter filter);
    }
}
