/*
 * One flat vendor payment receipt row. It combines the receive payment id, bill fields, check and
 * card data, and merchant transaction columns.
 */
using System;

namespace OMS.Models.Shared.Reports.Payment.Vendor;

public class VendorPaymentReceiptRowDto
{
    public long ReceivePaymentId { get; set; }
    /// <summary>
    /// PaymentMethod, CardType and MerchantType are plain ints rather than enum types, so no enum
    /// name travels with them.
    /// </summary>
    public int PaymentMethod { get; set; }
    public long BillId { get; set; }
    public string BillNumber { get; set; }
    public DateTime BillDate { get; set; }
    public string BillReferenceNumber { get; set; }
    public decimal TransactionAmount { get; set; }
    public string CheckNumber { get; set; }
    public int CardType { get; set; }
    /// <summary>
    /// PaymentMethodTotal and MerchantAmount are nullable. HasMerchant is a separate flag, and
    /// nothing here ties it to the merchant fields being filled.
    /// </summary>
    public decimal? PaymentMethodTotal { get; set; }
    public bool HasMerchant { get; set; }
    public decimal? MerchantAmount { get; set; }
    public string MerchantAuthCode { get; set; }
    public string MerchantMaskedCardNumber { get; set; }
    public string MerchantName { get; set; }
    public string MerchantTransactionId { get; set; }
    public int MerchantType { get; set; }
    public string MerchantCheckNumber { get; set; }
}
