/*
 * Flattens a customer's domain payment settings into the shared settings object sent to the remote
 * side. Referenced entities such as payment terms, delivery and payment methods, price level and
 * freight payment terms are reduced to their ids, and scalar settings are copied unchanged.
 */
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer;


namespace OMS.Remote.Mappers;

public class CustomerPaymentSettingMapper
{
    public CustomerPaymentSettingDto Map(CustomerPaymentSettingModel model)
    {
        // A missing settings object maps to null instead of throwing, so callers can pass a
        // customer that has no settings yet.
        if (model == null)
            return null;

        // Each nested reference uses ?. so that a setting left unset becomes a null id instead of
        // a NullReferenceException. For example, a model with no PriceLevel gives PriceLevelId =
        // null.
        return new CustomerPaymentSettingDto
        {
            Id = model.Id,
            PaymentTermId = model.PaymentTerm?.Id,
            PreferredDeliveryMethodId = model.PreferredDeliveryMethod?.Id,
            PreferredPaymentMethodId = model.PreferredPaymentMethod?.Id,
            PriceLevelId = model.PriceLevel?.Id,
            AccountNo = model.AccountNo,
            CreditLimit = model.CreditLimit,
            Consignment = model.Consignment,
            AcknowledgementType = model.AcknowledgementType,
            GracePeriodInDays = model.GracePeriodInDays,
            UpdateCustomerPriceType = model.UpdateCustomerPriceType,
            TaxId = model.TaxId,
            ChargeCC = model.ChargeCC,
            DiscountPrice = model.DiscountPrice,
            DiscountPriceType = model.DiscountPriceType,
            UPSPaymentAccount = model.UPSPaymentAccount,
            FedexPaymentAccount = model.FedexPaymentAccount,
            UPSThirdPartyAccountZipCode = model.UPSThirdPartyAccountZipCode,
            UPSThirdPartyAccountCountryCode = model.UPSThirdPartyAccountCountryCode,
            LtlPaymentTermId = model.LtlPaymentTerm?.Id,
            COName = model.COName,
            DoNotAddShippingChargeToSO = model.DoNotAddShippingChargeToSO,
            IgnoreCompanyDepositTerms = model.IgnoreCompanyDepositTerms,
        };
    }
}
