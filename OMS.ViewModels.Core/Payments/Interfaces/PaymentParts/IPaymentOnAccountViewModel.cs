/*
 * On-account payment part, exposing only its model as a plain PaymentBaseModel.
 */
using OMS.Domain.Models.Payment;

namespace OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

public interface IPaymentOnAccountViewModel : IBasePaymentElementViewModel
{
    PaymentBaseModel Model { get; set; }
}
