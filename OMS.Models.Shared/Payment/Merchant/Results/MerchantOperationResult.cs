/*
 * Outcome of a merchant payment operation: success and error flags, messages and the original
 * exception, transaction and card details, amounts, provider and payment type, and linked payment
 * entities. The generic subclass adds a typed Model for data specific to the operation.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant.Results;

public class MerchantOperationResult
{
    public string ExternalMessage { get; set; }
    public Exception OriginalException { get; set; }
    public bool IsSuccess { get; set; }
    public bool ProcessingError { get; set; }
    public bool Unhandled { get; set; }
    public string TransactionId { get; set; }
    public MerchantTransactionStatus TransactionStatus { get; set; }
    public string AuthCode { get; set; }
    public string MaskedCardNumber { get; set; }
    public string CardType { get; set; }
    public string Name { get; set; }
    public decimal Amount { get; set; }
    public decimal? CChargeFeeAmount { get; set; }
    public bool UserCanceled { get; set; }
    public string AccessSettingId { get; set; }
    public PaymentProviderType ProviderType { get; set; }
    public MerchantOperationPaymentInfo MerchantPaymentInfo { get; set; }
    public MerchantPaymentType Type { get; set; }
    /// <summary>
    /// Newtonsoft.Json skips this flag and Token, so neither appears in serialized results.
    /// </summary>
    [JsonIgnore] public bool OpenChargePayment { get; set; }
    public string CheckNumber { get; set; }
    [JsonIgnore] public string Token { get; set; }
}

public class MerchantOperationResult<T> : MerchantOperationResult
{
    public T Model { get; set; }
}
