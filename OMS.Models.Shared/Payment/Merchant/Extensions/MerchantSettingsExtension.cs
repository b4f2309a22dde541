/*
 * Deserializes a stored merchant settings JSON string into the shape its payment provider uses.
 * None gives a single GeneralMerchantSettings object, while Cardknox, USAePay, SequelPay and
 * Banquest each give a list of that provider's access settings. The result is typed as object, so
 * callers cast it to the type that matches the provider they passed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Payment.Merchant.Banquest;
using OMS.Models.Shared.Payment.Merchant.Cardknox;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.SequelPay;
using OMS.Models.Shared.Payment.Merchant.USAePay;

namespace OMS.Models.Shared.Payment.Merchant.Extensions;

public static class MerchantSettingsExtension
{
    public static object DeserializeMerchantSettings(this string value, PaymentProviderType type)
    {
        Type returnType;
        switch (type)
        {
            // None maps to one settings object rather than a list, so its JSON must be an object
            // and not an array.
            case PaymentProviderType.None:
                returnType = typeof(GeneralMerchantSettings);
                break;
            case PaymentProviderType.Cardknox:
                returnType = typeof(IList<CardknoxApiAccessSettings>);
                break;
            case PaymentProviderType.USAePay:
                returnType = typeof(IList<USAePayApiAccessSettings>);
                break;
            case PaymentProviderType.SequelPay:
                returnType = typeof(IList<SequelPayApiAccessSettings>);
                break;
            case PaymentProviderType.Banquest:
                returnType = typeof(IList<BanquestApiAccessSettings>);
                break;
            // Any other enum value, including an undefined number cast to the enum, throws instead
            // of picking a type.
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        return JsonConvert.DeserializeObject(value, returnType);
    }
}
