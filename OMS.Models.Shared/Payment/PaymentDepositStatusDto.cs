/*
 * Pairs an optional payment id with its deposit status and exposes the id through IIdModel.
 */
using OMS.Shared.Common.Enums.Payment;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Payment;

public class PaymentDepositStatusDto : IIdModel
{
    public long? Id { get; set; }

    public ReceivePaymentDepositStatus DepositStatus { get; set; }
}
