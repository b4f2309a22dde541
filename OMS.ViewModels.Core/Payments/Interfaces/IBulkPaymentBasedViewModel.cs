/*
 * Payment view model contract that also reports the unapplied credit amount, which may be null.
 */
using MireDex.Client.Commands;
using OMS.Utils;

namespace OMS.ViewModels.Core.Payments.Interfaces
{
    public interface IBulkPaymentBasedViewModel : IPaymentBasedViewModel
    {
        decimal? GetUnAppliedCreditAmount();
    }
}
