namespace OMS.Models.Shared.Reports;

/// <summary>
/// One merchant log whose payment gets its card type back from the merchant transaction.
/// </summary>
public class MerchantLogReportRestoreCardTypeModel
{
    public MerchantLogReportRestoreCardTypeModel()
    {
    }

    public MerchantLogReportRestoreCardTypeModel(long merchantLogId, string merchantTransactionId)
    {
        MerchantLogId = merchantLogId;
        MerchantTransactionId = merchantTransactionId;
    }

    public long MerchantLogId { get; set; }
    public string MerchantTransactionId { get; set; }
}
