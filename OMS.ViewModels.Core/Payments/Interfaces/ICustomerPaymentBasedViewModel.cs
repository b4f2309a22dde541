/*
 * Extends the payment-based view model with merchant payment initialization and a warehouse id
 * lookup.
 */
using OMS.Domain.Models.MerchantPayments;

namespace OMS.ViewModels.Core.Payments.Interfaces;

public interface ICustomerPaymentBasedViewModel : IPaymentBasedViewModel
{
    Task InitMerchantPaymentModel(MerchantPaymentInitModel model);

    long? GetWarehouseId();
}
